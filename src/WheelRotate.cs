using UnityEngine;

/// <summary>
/// Spins a gear's wheel about its x axis, _Speed degrees a second.
/// </summary>
public class WheelRotate : MonoBehaviour
{
    public float _Speed;

    void Update()
    {
        transform.Rotate(_Speed * Time.deltaTime, 0, 0);
    }
}
