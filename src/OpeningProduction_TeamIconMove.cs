/*
 * Slides a set of icons across the horizontal plane toward a shared target with DOTween, covering
 * the fraction of each icon's distance set by m_moveRate. Animation records each icon's starting
 * position and starts one relative move sequence per icon, and only the last icon's sequence
 * reports completion through CallBack. ResetValue puts the icons back at those recorded positions,
 * so it relies on Animation having run first. Skip jumps every icon straight to its end position.
 */
using DG.Tweening;

using UnityEngine;



public class OpeningProduction_TeamIconMove : ProductionBase

{

    [SerializeField]

    Transform[] m_icon;

    [SerializeField]

    Transform m_target;

    [SerializeField]

    float m_duration = 1;

    [SerializeField, Range(0, 1)]

    float m_moveRate = 1;

    [SerializeField]

    Ease m_ease = Ease.OutQuint;



    /// <summary>
    /// One sequence per icon, kept so that Skip can kill moves that are still running.
    /// </summary>
    Sequence[] m_seq;

    /// <summary>
    /// World positions captured at the start of Animation and read back by ResetValue and Skip.
    /// </summary>
    Vector3[] m_firstPos;



    void Start()

    {

        if (!m_activeOnAwake)

        {

            for (int i = 0; i < m_icon.Length; i++)

            {

                m_icon[i].gameObject.SetActive(false);

            }

        }

    }



    public override void Initialize()

    {

        base.Initialize();

    }



    public override void Animation(System.Action callback = null)

    {

        base.Animation();

        m_firstPos = new Vector3[m_icon.Length];

        m_seq = new Sequence[m_icon.Length];

        for (int i = 0; i < m_icon.Length; i++)

        {

            m_firstPos[i] = m_icon[i].position;

            // This is an offset, not a destination, because the tween is relative: target x 10,
            // icon x 2 and rate 0.5 give an x offset of 4, so the icon ends at x 6. Y is zero, so
            // the icon keeps its height.
            Vector3 to = new Vector3(

              (m_target.position.x - m_icon[i].position.x) * m_moveRate,

              0,

              (m_target.position.z - m_icon[i].position.z) * m_moveRate);

            // All moves share one duration and start together, so only the last icon's sequence
            // carries the completion callback.
            if (i == m_icon.Length - 1)

            {

                m_seq[i] = DOTween.Sequence()

                        .Append(m_icon[i].DOMove(to, m_duration)

                                        .SetEase(m_ease)

                                        .SetRelative())

                        .OnComplete(() =>

                        {

                            CallBack();

                        });

            }

            else

            {

                m_seq[i] = DOTween.Sequence()

                        .Append(m_icon[i].DOMove(to, m_duration)

                                        .SetEase(m_ease)

                                        .SetRelative());

            }

        }

    }



    public override void ResetValue()

    {

        base.ResetValue();

        for (int i = 0; i < m_icon.Length; i++)

        {

            m_icon[i].position = m_firstPos[i];

            if (!m_activeOnAwake)

            {

                m_icon[i].gameObject.SetActive(false);

            }

        }

    }



    public override void Skip()

    {

        base.Skip();

        for (int i = 0; i < m_icon.Length; i++)

        {

            if (m_seq != null) m_seq[i].Kill();

            // The move is recomputed from where Animation started it, so a partway or finished move is not added to.
            if (m_firstPos != null) m_icon[i].position = m_firstPos[i];

            Vector3 to = new Vector3(

              (m_target.position.x - m_icon[i].position.x) * m_moveRate,

              0,

              (m_target.position.z - m_icon[i].position.z) * m_moveRate);

            if (i == m_icon.Length - 1)

            {

                // A zero duration puts the icon at its end position with no motion in between.
                m_icon[i].DOMove(to, 0)

                        .SetEase(m_ease)

                        .SetRelative()

                        .OnComplete(() =>

                        {

                            CallBack();

                        });

            }

            else

            {

                m_icon[i].DOMove(to, 0)

                        .SetEase(m_ease)

                        .SetRelative();

            }

        }

    }

}
