/*
 * Shakes each transform in m_content with DOShakePosition, using m_duration, strength m_value and
 * m_vibrato, one Sequence per transform. Animation records local positions just before building
 * the shakes, and both ResetValue and Skip complete the sequences and then write those positions
 * back, so both end in the same state.
 */
using UnityEngine;
using DG.Tweening;
using UniRx;
using DG.Tweening.Core;

public class Production_ShakePosition : ProductionBase
{
    [SerializeField]
    private float m_duration;
    /// <summary>
    /// With the default of zero, the shake has no strength until a value is set in the inspector.
    /// </summary>
    [SerializeField]
    private Vector3 m_value = Vector3.zero;
    [SerializeField]
    private int m_vibrato = 10;
    [SerializeField]
    private Ease m_ease;

    [SerializeField]
    private Transform[] m_content;

    private Vector3[] m_firstPos;
    private Sequence[] m_seq;
    private bool m_isAnimation;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Animation(System.Action callback = null)
    {
        base.Animation();

        // Positions are recaptured on every Animation, so a call made mid-shake takes the
        // displaced position as its new base.
        m_firstPos = new Vector3[m_content.Length];
        for (int i = 0; i<m_firstPos.Length;i++) {
            m_firstPos[i] = m_content[i].localPosition;
        }

        m_seq = new Sequence[m_content.Length];
        for (int i = 0; i<m_content.Length;i++) {
            m_seq[i] = DOTween.Sequence();
            m_seq[i].Append(m_content[i].DOShakePosition(m_duration, m_value, m_vibrato).SetEase(m_ease));
        }
    }

    public override void ResetValue()
    {
        base.ResetValue();

        if (m_seq != null) {
            for (int i = 0; i < m_seq.Length; i++) {
                // Complete jumps each shake to its end; writing m_firstPos afterwards puts every
                // transform back exactly on its recorded position.
                m_seq[i].Complete();
            }
        }
        if (m_firstPos != null) {
            for (int i = 0; i < m_content.Length; i++) {
                m_content[i].localPosition = m_firstPos[i];
            }
        }
    }

    public override void Skip()
    {
        base.Skip();
        if (m_seq != null) {
            for (int i = 0; i < m_seq.Length; i++) {
                m_seq[i].Complete();
            }
        }
        if (m_firstPos != null) {
            for (int i = 0; i < m_content.Length; i++) {
                m_content[i].localPosition = m_firstPos[i];
            }
        }
    }
}
