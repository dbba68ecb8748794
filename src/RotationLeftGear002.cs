/*
 * Rotates the object by -0.1 degrees about Z each rendered frame, so its speed depends on the
 * frame rate.
 */
using UnityEngine;

public class RotationLeftGear002 : MonoBehaviour
{

    public void Update()
    {
        transform.Rotate(0, 0, -0.1f);
    }
}
