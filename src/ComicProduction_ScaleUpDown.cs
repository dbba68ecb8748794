/*
 * Pops a comic piece up from zero scale to one with an overshooting OutBack ease when it opens,
 * and shrinks it to zero with InBack when it closes. Animation and Skip both go through Scale,
 * Skip with zero duration.
 */
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pops the piece up from nothing to its size (Open), or shrinks it away (Close), over m_duration.
/// </summary>
public class ComicProduction_ScaleUpDown : ComicProduction_Base
{
    [SerializeField]
    float m_duration = 0.2f;

    public override void Animation(System.Action callback = null)
    {
        Scale(m_duration, callback);
    }

    public override void Skip(System.Action callback = null)
    {
        Scale(0f, callback);
    }

    void Scale(float duration, System.Action callback)
    {
        KillSequence();
        bool open = m_animationType == AnimationType.Open;
        if (open)
        {
            gameObject.SetActive(true);
            transform.localScale = Vector3.zero;
        }
        m_seq = DOTween.Sequence().Append(transform.DOScale(open ? Vector3.one : Vector3.zero, duration).SetEase(open ? Ease.OutBack : Ease.InBack)).OnComplete(() =>
        {
            if (!open)
            {
                // A closed piece stays inactive at zero scale, and the next open resets its scale
                // to zero before growing it.
                gameObject.SetActive(false);
            }
            if (callback != null)
                callback();
        });
    }
}
