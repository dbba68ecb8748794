/*
 * Scales each transform in m_content from m_startValue to m_endValue with DOScale, staggered by
 * m_eachAnimationInterval. Unlike the move and rotation productions, the start scale is a
 * serialized value, not one captured from the transforms, and tweens are stopped through DOKill on
 * each transform instead of stored sequences. m_resetValue decides whether Initialize, Animation
 * and skips first snap back to m_startValue.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Production_Scale : ProductionBase
{
    [SerializeField]
    public float m_eachAnimationInterval;

    [SerializeField]
    public Vector3 m_startValue;
    [SerializeField]
    public Vector3 m_endValue;
    [SerializeField]
    public float m_duration;
    [SerializeField]
    public Ease m_ease;
    [SerializeField]
    public bool m_isRelative;

    [SerializeField]
    public Transform[] m_content;

    [SerializeField]
    public bool m_resetValue = true;

    private Coroutine m_animationCoroutine;

    public override void Initialize()
    {
        base.Initialize();
        ResetValue();
    }

    public override void Animation(System.Action callback = null)
    {
        base.Animation();
        if (m_animationCoroutine != null)
        {
            StopCoroutine(m_animationCoroutine);
        }
        // DOKill stops every tween whose target is the transform, including tweens started by
        // other components.
        foreach (var t in m_content)
        {
            t.DOKill();
        }
        ResetValue();

        m_animationCoroutine = StartCoroutine(AnimationCoroutine());
    }

    public IEnumerator AnimationCoroutine()
    {
        for (int i = 0; i < m_content.Length; i++)
        {
            // Relative mode adds m_endValue to the current scale: with start (1,1,1) and end
            // (0.5,0.5,0.5), the result is (1.5,1.5,1.5).
            if (m_isRelative)
                m_content[i].DOScale(m_endValue, m_duration).SetEase(m_ease).SetRelative<Tweener>();
            else
                m_content[i].DOScale(m_endValue, m_duration).SetEase(m_ease);
            if (m_eachAnimationInterval != 0)
            {
                yield return new WaitForSeconds(m_eachAnimationInterval);
            }
        }

        yield return null;
    }

    /// <summary>
    /// With m_resetValue false, a relative run starts from whatever scale the previous run left.
    /// </summary>
    public override void ResetValue()
    {
        if (m_resetValue)
        {
            for (int i = 0; i < m_content.Length; i++)
            {
                m_content[i].transform.localScale = m_startValue;
            }
        }
    }

    public override void Skip()
    {
        base.Skip();
        if (m_animationCoroutine != null)
        {
            StopCoroutine(m_animationCoroutine);
            m_animationCoroutine = null;
        }
        // The coroutine body runs synchronously up to its yield, so the snap happens within Skip.
        StartCoroutine(SkipCoroutine());
    }

    public IEnumerator SkipCoroutine()
    {
        for (int i = 0; i < m_content.Length; i++)
        {
            // Running tweens stop first; with m_resetValue the relative step is added to m_startValue once.
            m_content[i].DOKill();
            if (m_resetValue)
                m_content[i].localScale = m_startValue;
            if (m_isRelative)
                m_content[i].DOScale(m_endValue, 0).SetEase(m_ease).SetRelative<Tweener>();
            else
                m_content[i].DOScale(m_endValue, 0).SetEase(m_ease);
        }

        yield return null;
    }
}
