using UnityEngine;

/// <summary>
/// A MonoBehaviour with one instance, i, created on an object of its own on first use. The
/// object survives scene changes.
/// </summary>
public class AutoInstanceSingleton<T> : MonoBehaviour where T : AutoInstanceSingleton<T>
{
    private static T _Instance;

    public static T i
    {
        get
        {
            if (_Instance == null)
            {
                GameObject go = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(go);
                _Instance = go.AddComponent<T>();
            }
            return _Instance;
        }
    }
}
