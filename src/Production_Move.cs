/*
 * Tweens each transform in m_content toward m_endValue in world space with DOMove, starting each
 * one m_eachAnimationInterval seconds after the previous. Local start positions are captured on
 * the first Animation call and written back by ResetValue before every run. Skip stops the
 * staggered start and snaps every transform to its end position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Production_Move : ProductionBase
{
    [SerializeField]
    public float m_eachAnimationInterval;

    /// <summary>
    /// Stays null until the first Animation, so the ResetValue call in Initialize restores nothing
    /// on a fresh object.
    /// </summary>
    private Vector3[] m_startValue;
    [SerializeField]
    public Vector3 m_endValue;
    [SerializeField]
    public float m_duration;
    [SerializeField]
    public Ease m_ease;
    [SerializeField]
    public bool m_snapping;
    [SerializeField]
    public bool m_isRelative;

    [SerializeField]
    public Transform[] m_content;

    /// <summary>
    /// Holds one Sequence per content entry, in the same order; it is rebuilt on each run and
    /// killed before a restart or skip.
    /// </summary>
    List<Sequence> m_sequence = new List<Sequence>();
    Coroutine m_animationCoroutine;

    public override void Initialize()
    {
        base.Initialize();
        ResetValue();
    }

    public override void Animation(System.Action callback = null)
    {
        base.Animation();
        if (m_startValue == null)
        {
            m_startValue = new Vector3[m_content.Length];
            for (int i = 0; i < m_content.Length; i++)
            {
                m_startValue[i] = m_content[i].localPosition;
            }
        }

        // The old coroutine is stopped before the kill, so it cannot append new sequences after
        // they are cleared.
        if (m_animationCoroutine != null)
        {
            StopCoroutine(m_animationCoroutine);
        }
        foreach (var v in m_sequence)
        {
            v.Kill();
        }
        // Restoring start positions here makes every run begin from the same place, even one
        // started mid-tween.
        ResetValue();

        m_animationCoroutine = StartCoroutine(AnimationCoroutine());
    }

    public IEnumerator AnimationCoroutine()
    {
        // Clearing and then adding in order keeps m_sequence[i] paired with m_content[i].
        m_sequence.Clear();
        for (int i = 0; i < m_content.Length; i++)
        {
            var seq = DOTween.Sequence();
            m_sequence.Add(seq);
            if (m_isRelative)
                m_sequence[i].Append(m_content[i].DOMove(m_endValue, m_duration, m_snapping).SetEase(m_ease).SetRelative<Tweener>());
            else
                m_sequence[i].Append(m_content[i].DOMove(m_endValue, m_duration, m_snapping).SetEase(m_ease));
            // An interval of 0 starts every tween in the same frame.
            if (m_eachAnimationInterval != 0)
            {
                yield return new WaitForSeconds(m_eachAnimationInterval);
            }
        }

        yield return null;
    }

    public override void ResetValue()
    {
        if (m_startValue != null)
        {
            for (int i = 0; i < m_content.Length; i++)
            {
                m_content[i].transform.localPosition = m_startValue[i];
            }
        }
    }

    public override void Skip()
    {
        base.Skip();
        if (m_animationCoroutine != null)
        {
            StopCoroutine(m_animationCoroutine);
        }
        foreach (var v in m_sequence)
        {
            v.Kill();
        }
        // With m_isRelative, the offset is applied from each captured start position.
        if (m_isRelative)
        {
            ResetValue();
        }
        // A zero duration puts each transform on its end value without any visible motion.
        for (int i = 0; i < m_content.Length; i++)
        {
            if (m_isRelative)
                m_content[i].DOMove(m_endValue, 0, m_snapping).SetEase(m_ease).SetRelative<Tweener>();
            else
                m_content[i].DOMove(m_endValue, 0, m_snapping).SetEase(m_ease);
        }
    }


    /// <summary>
    /// Unlike Skip, this does not restore start positions first, so with m_isRelative the offset is
    /// added to wherever each transform currently is.
    /// </summary>
    public IEnumerator SkipCoroutine()
    {
        foreach (var v in m_sequence)
        {
            v.Kill();
        }
        for (int i = 0; i < m_content.Length; i++)
        {
            if (m_isRelative)
                m_content[i].DOMove(m_endValue, 0, m_snapping).SetEase(m_ease).SetRelative<Tweener>();
            else
                m_content[i].DOMove(m_endValue, 0, m_snapping).SetEase(m_ease);
        }

        yield return null;
    }

}
