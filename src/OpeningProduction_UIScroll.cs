/*
 * Production step that slides a RectTransform by a fixed relative offset over a set duration with
 * a DOTween sequence. It remembers the start position so ResetValue and Skip can put the UI back.
 */
using System; // System.Action
using UnityEngine;
using DG.Tweening;

public class OpeningProduction_UIScroll : ProductionBase
{
    [SerializeField] private RectTransform m_ui = null;
    [SerializeField] private float m_duration = 0.0f;
    private Sequence m_seq = null;
    private Vector2 m_firstPos;
    [SerializeField] private Vector2 m_moveValue = Vector2.zero;


    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Animation(Action callback = null)
    {
        base.Animation(null);

        // The start position is captured on every Animation call, so ResetValue returns to where
        // the latest run began.
        m_firstPos = m_ui.anchoredPosition;
        m_seq = DOTween.Sequence()
            .Append(
            m_ui.DOAnchorPos(m_moveValue, m_duration)
            .SetRelative()
            )
            .OnComplete(() => { if (callback != null) callback(); CallBack(); });
    }

    public override void ResetValue()
    {
        base.ResetValue();

        if (m_seq != null)
        {
            m_seq.Kill();
        }
        m_ui.anchoredPosition = m_firstPos;
    }

    public override void Skip()
    {
        base.Skip();

        if (m_seq != null)
        {
            m_seq.Kill();
            m_ui.anchoredPosition = m_firstPos;
        }
        // A zero-length relative tween lands the UI at start plus offset; if no sequence has run
        // yet, it moves from the current position instead.
        m_ui.DOAnchorPos(m_moveValue, 0f).SetRelative();
    }

    public override void Stop()
    {
        base.Stop();

        if (m_seq != null)
        {
            m_seq.Kill();
        }
    }
}
