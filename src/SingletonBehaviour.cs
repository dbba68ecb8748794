using UnityEngine;

/// <summary>
/// A MonoBehaviour with one live instance, i, registered in Awake. The object it sits on
/// survives scene changes.
/// </summary>
public class SingletonBehaviour<T> : MonoBehaviour where T : SingletonBehaviour<T>
{
    public static T i;

    protected virtual void Awake()
    {
        i = (T)this;
        DontDestroyOnLoad(transform.root.gameObject);
    }

    protected virtual void OnDestroy()
    {
        if (i == this)
        {
            i = null;
        }
    }
}
