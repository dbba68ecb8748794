using System;
using UnityEngine;

/// <summary>
/// Shows the crew's model (ResourceMan.GetCharaSpine) under this object; _OnLoadDone runs each
/// time a model has loaded.
/// </summary>
public class UISysTCharaSpine : UISysBase<TChara>
{
    public Action _OnLoadDone;

    GameObject _Spine;

    public override void UpdateUI()
    {
        if (_Spine)
        {
            Destroy(_Spine);
        }
        _Spine = SingletonBehaviour<ResourceMan>.i.GetCharaSpine(_data._mChara.id, 1, 0, "POPUP", go =>
        {
            go.transform.SetParent(transform, false);
            if (_OnLoadDone != null)
            {
                _OnLoadDone();
            }
        });
    }
}
