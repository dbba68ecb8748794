using DG.Tweening;
using UnityEngine;

/// <summary>
/// One piece of a comic panel (a picture, a balloon, a sound word). A panel plays the pieces whose
/// m_animationType is the direction it runs, each after its m_interval; Animation and Skip call
/// back when the piece is done.
/// </summary>
public abstract class ComicProduction_Base : MonoBehaviour
{
    public enum AnimationType
    {
        Open,
        Close
    }

    public AnimationType m_animationType;

    public float m_interval;

    protected Sequence m_seq;

    public virtual void Start()
    {
    }

    public abstract void Animation(System.Action callback = null);

    /// <summary>
    /// Puts the piece at once where its animation ends; a piece with nothing to set just reports
    /// done.
    /// </summary>
    public virtual void Skip(System.Action callback = null)
    {
        if (callback != null)
            callback();
    }

    protected void KillSequence()
    {
        if (m_seq != null)
        {
            m_seq.Kill();
        }
    }
}
