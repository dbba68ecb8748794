using System;
using UnityEngine;

/// <summary>
/// Loads a prefab from Resources (_Path, or this object's name when empty) without blocking and
/// puts one copy under this object; LoadingMan counts it as loading meanwhile.
/// </summary>
public class PrefabLoader : MonoBehaviour, ILoader
{
    public string _Path;
    // Loads by itself when the scene starts.
    public bool _LoadOnStart;

    public GameObject _GoLoaded;

    public bool _isLoadDone { get { return _GoLoaded != null; } }

    // Runs once the prefab is loaded (after Load's own callback).
    public Action _onLoadDone;

    public void Load(Action aOnDone)
    {
        if (_GoLoaded != null)
        {
            if (aOnDone != null)
            {
                aOnDone();
            }
            return;
        }

        var lLoading = SingletonBehaviour<LoadingMan>.i;
        if (lLoading)
        {
            lLoading._ActiveList.Add(this);
        }

        var lReq = Resources.LoadAsync<GameObject>(string.IsNullOrEmpty(_Path) ? name : _Path);
        this.WaitUntil(() => lReq.isDone, () =>
        {
            if (lLoading)
            {
                lLoading._ActiveList.Remove(this);
            }
            _GoLoaded = Instantiate((GameObject)lReq.asset, transform, false);
            _GoLoaded.SetActive(true);
            if (aOnDone != null)
            {
                aOnDone();
            }
            if (_onLoadDone != null)
            {
                _onLoadDone();
            }
        });
    }

    void Start()
    {
        if (_LoadOnStart)
        {
            Load(null);
        }
    }

    void OnDestroy()
    {
        if (SingletonBehaviour<LoadingMan>.i)
        {
            SingletonBehaviour<LoadingMan>.i._ActiveList.Remove(this);
        }
    }
}
