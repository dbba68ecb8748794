using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A tween of this object between two values over _Duration. Run plays it forward, or backward
/// with playBack, and calls back with this object when it ends. While any runs, gIsTweenActive
/// is true and OnClickButton ignores taps.
/// </summary>
public abstract class TweenBase : MonoBehaviour
{
    static readonly List<TweenBase> gRunning = new List<TweenBase>();

    public static bool gIsTweenActive
    {
        get
        {
            gRunning.RemoveAll(a => a == null || !a.isActiveAndEnabled);
            return gRunning.Count > 0;
        }
    }

    public float _Duration = 0.3f;
    public float _Delay;
    public Ease _Ease = Ease.OutQuad;

    Tweener _Tweener;

    /// <summary>
    /// Sets the start value and returns the tween to the end value.
    /// </summary>
    protected abstract Tweener Play(bool aPlayBack);

    /// <summary>
    /// True while it runs.
    /// </summary>
    public bool _IsActive
    {
        get { return _Tweener != null; }
    }

    public void Run(Action<GameObject> aOnDone = null, bool playBack = false)
    {
        if (_Tweener != null)
        {
            _Tweener.Kill();
        }
        if (!gRunning.Contains(this))
        {
            gRunning.Add(this);
        }
        _Tweener = Play(playBack);
        _Tweener.SetDelay(_Delay).SetEase(_Ease).OnComplete(() =>
        {
            _Tweener = null;
            gRunning.Remove(this);
            if (aOnDone != null)
            {
                aOnDone(gameObject);
            }
        });
    }

    /// <summary>
    /// Plays forward, or backward when aForward is false.
    /// </summary>
    public void Run(bool aForward)
    {
        Run(null, !aForward);
    }

    /// <summary>
    /// Stops it and puts it at that fraction of its forward run (0 = the start value).
    /// </summary>
    public void SetNormarizedTime(float aTime)
    {
        if (_Tweener != null)
        {
            _Tweener.Kill();
            _Tweener = null;
        }
        gRunning.Remove(this);
        Tweener tweener = Play(false);
        tweener.Goto(aTime * _Duration);
        tweener.Kill();
    }

    protected virtual void OnDisable()
    {
        gRunning.Remove(this);
    }
}
