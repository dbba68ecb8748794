/*
 * Fades a comic piece's Graphic up to full alpha when it opens, or down to zero when it closes.
 * Animation uses m_duration and Skip uses zero, both through Fade, which first kills any sequence
 * still running on the piece.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fades the piece's graphic in (Open) or out (Close) over m_duration.
/// </summary>
public class ComicProduction_FadeInOut : ComicProduction_Base
{
    [SerializeField]
    float m_duration = 0.3f;

    public override void Animation(System.Action callback = null)
    {
        Fade(m_duration, callback);
    }

    public override void Skip(System.Action callback = null)
    {
        Fade(0f, callback);
    }

    void Fade(float duration, System.Action callback)
    {
        KillSequence();
        bool open = m_animationType == AnimationType.Open;
        var graphic = GetComponent<Graphic>();
        if (open)
        {
            gameObject.SetActive(true);
            Color color = graphic.color;
            // Opening starts from alpha zero, so a piece left visible still fades in rather than
            // jumping to full.
            color.a = 0f;
            graphic.color = color;
        }
        m_seq = DOTween.Sequence().Append(graphic.DOFade(open ? 1f : 0f, duration)).OnComplete(() =>
        {
            // The piece is deactivated only once the fade-out completes, so it stays visible while
            // fading.
            if (!open)
            {
                gameObject.SetActive(false);
            }
            if (callback != null)
                callback();
        });
    }
}
