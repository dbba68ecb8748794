using UnityEngine;

/// <summary>
/// A MonoBehaviour whose per-frame work is ManagedUpdate.
/// </summary>
public class ManagedBehaviour : MonoBehaviour
{
    protected virtual void Awake()
    {
    }

    protected virtual void Update()
    {
        ManagedUpdate();
    }

    protected virtual void ManagedUpdate()
    {
    }
}
