using UnityEngine;

public class VGQuestCameraAxis : MonoBehaviour
{
    public Transform _target;
    public float _rotateSpeed = 10;
    // Update is called once per frame
    void Update()
    {
        // Angle is _rotateSpeed degrees per second, so the orbit speed does not depend on frame
        // rate.
        transform.RotateAround(_target.position, Vector3.down, _rotateSpeed * Time.deltaTime);
    }
}
