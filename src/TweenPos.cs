using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves this object's local position from _From to _To (back from _To to _From on play-back).
/// </summary>
public class TweenPos : TweenBase
{
    public Vector3 _From;
    public Vector3 _To;

    protected override Tweener Play(bool aPlayBack)
    {
        transform.localPosition = aPlayBack ? _To : _From;
        return transform.DOLocalMove(aPlayBack ? _From : _To, _Duration);
    }
}
