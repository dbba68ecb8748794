using UnityEngine;

/// <summary>
/// Spins a gear's wheel about its x axis, _Speed degrees a second.
/// </summary>
public class WheelRotate : MonoBehaviour
{
    public float _Speed;
    public bool _isAutoSpeed;

    /// <summary>
    /// Whether the wheel keeps its own speed (not the one its gear's move gives it).
    /// </summary>
    public void SetAutoSpeed(bool aAuto)
    {
        _isAutoSpeed = aAuto;
    }

    void Update()
    {
        transform.Rotate(_Speed * Time.deltaTime, 0, 0);
    }
}
