using DG.Tweening;
using UnityEngine;

/// <summary>
/// Grows this object from nothing back to the scale it had at Awake: on each enable when
/// _OnEnable is set, and on ToScaleOriginal.
/// </summary>
public class UIScaleTween : MonoBehaviour
{
    public bool _OnEnable;
    public float _Duration = 0.2f;
    // Runs each time the grow ends.
    public System.Action _OnAnimationDone;

    Vector3 _OriginalScale = Vector3.one;

    void Awake()
    {
        _OriginalScale = transform.localScale;
    }

    void OnEnable()
    {
        if (_OnEnable)
        {
            ToScaleOriginal();
        }
    }

    public void ToScaleOriginal()
    {
        ToScaleOriginal(null);
    }

    /// <summary>
    /// aOnDone runs once, when this grow ends.
    /// </summary>
    public void ToScaleOriginal(System.Action aOnDone)
    {
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(_OriginalScale, _Duration).OnComplete(() =>
        {
            if (_OnAnimationDone != null)
            {
                _OnAnimationDone();
            }
            if (aOnDone != null)
            {
                aOnDone();
            }
        });
    }
}
