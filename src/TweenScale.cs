using DG.Tweening;
using UnityEngine;

/// <summary>
/// Scales this object from _From to _To (back from _To to _From on play-back).
/// </summary>
public class TweenScale : TweenBase
{
    public Vector3 _From = Vector3.zero;
    public Vector3 _To = Vector3.one;

    protected override Tweener Play(bool aPlayBack)
    {
        transform.localScale = aPlayBack ? _To : _From;
        return transform.DOScale(aPlayBack ? _From : _To, _Duration);
    }
}
