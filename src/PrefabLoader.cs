using System;
using UnityEngine;

/// <summary>
/// Loads a prefab from Resources (_Path, or this object's name when empty) without blocking and
/// puts one copy under this object; LoadingMan counts it as loading meanwhile.
/// </summary>
public class PrefabLoader : MonoBehaviour, ILoader
{
    public string _Path;

    public GameObject _GoLoaded;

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
        });
    }

    void OnDestroy()
    {
        if (SingletonBehaviour<LoadingMan>.i)
        {
            SingletonBehaviour<LoadingMan>.i._ActiveList.Remove(this);
        }
    }
}
