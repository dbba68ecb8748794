using DG.Tweening;
using UnityEngine;

/// <summary>
/// Moves this object's local position from _From to _To (back from _To to _From on play-back).
/// </summary>
public class TweenPos : TweenBase
{
    public Vector3 _From;
    public Vector3 _To;

    /// <summary>
    /// The target position (_To), to change in place.
    /// </summary>
    public ref Vector3 _V3Target { get { return ref _To; } }

    protected override Tweener Play(bool aPlayBack)
    {
        transform.localPosition = aPlayBack ? _To : _From;
        return transform.DOLocalMove(aPlayBack ? _From : _To, _Duration);
    }
}
