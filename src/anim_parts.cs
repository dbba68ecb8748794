using System;
using UnityEngine;

/// <summary>
/// The made part's result, loaded by PartsCompositionByParts: it holds the part and the
/// performance's exit callback, and NormalPartsProduction shows the result and ends the performance.
/// </summary>
public class anim_parts : MonoBehaviour
{
    private TParts _tParts;
    private Action _onExit;

    public void InitializeParts(TParts tParts, Action onExit)
    {
        _tParts = tParts;
        _onExit = onExit;
    }

    public void NormalPartsProduction()
    {
        this.gameObject.SetActive(true);
        Debug.Log("パーツ生成:" + _tParts.Id);
        if (_onExit != null)
        {
            _onExit();
        }
    }
}
