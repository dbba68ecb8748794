/*
 * Each managed update turns this object to face lookTarget (the main camera by default,
 * replaceable through SetGearLookTarget) and spins its first child by _V3Rot.
 */
using UnityEngine;

public class Roatater : ManagedBehaviour {
  public Vector3 _V3Rot;
  public Transform lookTarget;

  protected override void Awake() {
    base.Awake();
    lookTarget = SingletonBehaviour<CameraMan>.i._MainCam.transform;
  }

  public void SetGearLookTarget(Transform target)
  {
    lookTarget = target;
  }

  protected override void ManagedUpdate() {
    base.ManagedUpdate();
    transform.LookAt(lookTarget);
    transform.GetChild( 0 ).Rotate( _V3Rot );
  }
}
