/*
 * Places this transform behind and above the first enemy, tilted, then tweens the main camera
 * along a two-point path from that spot to just in front of the last enemy over _tweenTime.
 */
using DG.Tweening;
using UnityEngine;

public class VGQuestCameraAnime : MonoBehaviour
{
    private Vector3[] _cameraPath;

    [SerializeField]
    private float _tweenTime = 2;
    [SerializeField]
    private Transform _target;
    [SerializeField]
    private PathType _pathType;



    public void EnemyCameraWork(Vector3 enemyFarst, Vector3 enemyLast)
    {
        // A first enemy at (0, 0, 10) starts the path at (0, 0.2, -6).
        var cameraOffset = new Vector3(0, 0.2f, -16);
        transform.localPosition = enemyFarst + cameraOffset;

        transform.localRotation = Quaternion.Euler(-5f, -20, 0);

        _cameraPath = new Vector3[]
        {
             enemyFarst+cameraOffset,
             enemyLast+new Vector3(1.2f,0.6f,-4),
        };
        var tweenPath = Camera.main.transform.DOPath(_cameraPath, _tweenTime, _pathType);
    }
}
