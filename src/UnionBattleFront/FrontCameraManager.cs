/*
 * Moves a camera to one of two preset transforms chosen by FrontType. DOTween moves position and
 * rotation together over 0.3 seconds, and the callback receives the type when the move finishes.
 */
using DG.Tweening;
using UnityEngine;

namespace UnionBattleFront
{
    public class FrontCameraManager : MonoBehaviour
    {
        [SerializeField] public Camera moveCamera;

        [SerializeField] public Transform point1;
        [SerializeField] public Transform point2;

        private Transform target;

        private Sequence sequence;

        public void MovementCamera(FrontType frontType, System.Action<FrontType> onDone)
        {
            // A running sequence is killed first so two moves never compete for the camera; the
            // killed move's onDone is not called.
            if (sequence != null && sequence.IsPlaying())
            {
                sequence.Kill();
                sequence = null;
            }

            target = GetTargetTransform(frontType);

            sequence = DOTween.Sequence();
            // Join runs the rotation alongside the move, and onDone is attached only to the move
            // tween.
            sequence.Append(moveCamera.transform.DOMove(target.position, 0.3f).OnComplete(() => { onDone(frontType); }));
            sequence.Join(moveCamera.transform.DORotateQuaternion(target.rotation, 0.3f));
        }

        public Transform GetTargetTransform(FrontType frontType)
        {
            switch (frontType)
            {
                case FrontType.top:
                    return point1;

                case FrontType.ranking:
                    return point2;
            }
            // Any type other than top or ranking returns null.
            return null;
        }
    }
}
