using UnityEngine;

/// <summary>
/// Puts one copy of _Prefab under this object, in Awake or on first use, whichever comes first.
/// </summary>
public class Instantiater : MonoBehaviour
{
    [SerializeField]
    GameObject _Prefab;

    GameObject _GoInstance;

    public GameObject _GoInst
    {
        get
        {
            if (_GoInstance == null)
            {
                Create();
            }
            return _GoInstance;
        }
    }

    protected virtual void Awake()
    {
        if (_GoInstance == null)
        {
            Create();
        }
    }

    void Create()
    {
        _GoInstance = Instantiate(_Prefab, transform, false);
        _GoInstance.SetActive(true);
    }
}
