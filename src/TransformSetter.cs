/*
 * Holds a local position, Euler rotation and scale, and Set writes all three onto this object's
 * transform.
 */
using UnityEngine;

public class TransformSetter : MonoBehaviour
{
    [Button("Set")]
    public int set;

    [SerializeField]
    public Value m_value;

    [System.Serializable]
    public class Value
    {
        [SerializeField]
        public Vector3 m_position;
        [SerializeField]
        public Vector3 m_rotation;
        [SerializeField]
        public Vector3 m_scale;
    }

    [SerializeField]
    private string m_description = "詳細";

    public void Set()
    {
        transform.localPosition = m_value.m_position;
        transform.localRotation = Quaternion.Euler(m_value.m_rotation);
        // Scale is written as stored, so an m_scale of (0,0,0) collapses the object.
        transform.localScale = m_value.m_scale;
    }
}
