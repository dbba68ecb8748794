using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The battle's skill camera: SkillCam turns the battle camera to a shot's target and keeps where
/// it stood; HitCam puts it back after the hit.
/// </summary>
public class VGQuestCameraMgr : MonoBehaviour
{
    readonly List<Vector3> _positions = new List<Vector3>();
    readonly List<Quaternion> _rotations = new List<Quaternion>();

    /// <summary>
    /// Returns the number of this lock, which HitCam takes.
    /// </summary>
    public int SkillCam(Transform aTarget, Transform aBullet, int aType)
    {
        Transform cam = VGQuestTPSManager.i._camera.transform;
        _positions.Add(cam.localPosition);
        _rotations.Add(cam.localRotation);
        cam.LookAt(aTarget);
        return _positions.Count - 1;
    }

    /// <summary>
    /// True when the camera is gone (never set, or destroyed).
    /// </summary>
    public static bool IsNull(Camera aCamera)
    {
        return aCamera == null;
    }

    public void HitCam(int aLockNum, int aType, float aTime)
    {
        Transform cam = VGQuestTPSManager.i._camera.transform;
        Vector3 pos = _positions[aLockNum];
        Quaternion rot = _rotations[aLockNum];
        this.WaitForSeconds(aTime, () =>
        {
            cam.localPosition = pos;
            cam.localRotation = rot;
        });
    }
}
