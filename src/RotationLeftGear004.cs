/*
 * Each UpdateRotation call turns only the first child by _Angle degrees about its local Z axis.
 */
using UnityEngine;

public class RotationLeftGear004 : MonoBehaviour
{
    public float _Angle;

    public void UpdateRotation()
    {
        transform.GetChild(0).AddLocalEulerAnglesZ(_Angle);
    }
}
