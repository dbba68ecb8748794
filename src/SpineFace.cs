/*
 * Each frame collects every slot name of the skeleton into _List and stores the local bone
 * position of the slot named _Slot in _Pos. An editor gizmo draws a 10-unit wire cube at that
 * position.
 */
using UnityEngine;
using Spine.Unity;
using Spine;

public class SpineFace : MonoBehaviour {
  public SkeletonAnimation _SkeletonAnimation;
  public string[] _List;
  public string _Slot;
  public Vector3 _Pos;

  void Update() {
    _List = new string[ _SkeletonAnimation.skeleton.Slots.Count ];
    for (int i = 0; i< _SkeletonAnimation.skeleton.Slots.Count; i++) {
      _List[ i ] = _SkeletonAnimation.skeleton.Slots.Items[ i ].Data.name;
    }
    _Pos = _SkeletonAnimation.skeleton.FindSlot( _Slot ).Bone.GetLocalPosition();
  }

  void OnDrawGizmos() {
    Gizmos.DrawWireCube(_Pos, Vector3.one * 10);
  }

}
