/*
 * Rotates each transform in m_content to m_endValue Euler angles with DORotate, starting each one
 * m_eachAnimationInterval seconds after the previous, using DOTween's default ease. Local start
 * angles are captured on the first Animation and restored by ResetValue before each run. Skip
 * stops the staggered coroutine, then SkipCoroutine kills the tweens, restores the starts and
 * snaps each transform to its end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class Production_Rotation : ProductionBase
{
    [SerializeField]
    public float m_eachAnimationInterval;

    /// <summary>
    /// Captured once, on the first Animation call; later runs reuse it even if the transforms were
    /// rotated elsewhere since.
    /// </summary>
    private Vector3[] m_startValue;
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

    List<Sequence> m_sequence = new List<Sequence>();
    private Coroutine m_animationCoroutine;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Animation(System.Action callback = null)
    {
        base.Animation();
        if (m_startValue == null)
        {
            m_startValue = new Vector3[m_content.Length];
            for (int i = 0; i < m_content.Length; i++)
            {
                // Stored as Euler angles and rebuilt with Quaternion.Euler in ResetValue.
                m_startValue[i] = m_content[i].localRotation.eulerAngles;
            }
        }
        if (m_animationCoroutine != null)
        {
            StopCoroutine(m_animationCoroutine);
        }
        foreach (var v in m_sequence)
        {
            v.Kill();
        }
        ResetValue();

        m_animationCoroutine = StartCoroutine(AnimationCoroutine());
    }

    public IEnumerator AnimationCoroutine()
    {
        // Clearing before adding keeps m_sequence[i] paired with m_content[i].
        m_sequence.Clear();
        for (int i = 0; i < m_content.Length; i++)
        {
            var seq = DOTween.Sequence();
            m_sequence.Add(seq);
            if (m_isRelative)
                m_sequence[i].Append(m_content[i].DORotate(m_endValue, m_duration).SetRelative<Tweener>());
            else
                m_sequence[i].Append(m_content[i].DORotate(m_endValue, m_duration));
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
                m_content[i].transform.localRotation = Quaternion.Euler(m_startValue[i]);
            }
        }
    }

    public override void Skip()
    {
        base.Skip();
        if (m_animationCoroutine != null)
        {
            StopCoroutine(m_animationCoroutine);
            // Clearing the handle keeps a later Animation from stopping a coroutine that has
            // already been replaced.
            m_animationCoroutine = null;
        }
        // StartCoroutine runs SkipCoroutine at once up to its first yield, so the kill, reset and
        // snap all happen within this call.
        StartCoroutine(SkipCoroutine());
    }

    public IEnumerator SkipCoroutine()
    {
        foreach (var v in m_sequence)
        {
            v.Kill();
        }
        // Before any Animation m_startValue is null, so nothing is restored and a relative skip
        // adds m_endValue to the current rotation.
        ResetValue();
        // With m_isRelative, m_endValue is added to each transform's recorded start rotation.
        for (int i = 0; i < m_content.Length; i++)
        {
            if (m_isRelative)
                m_content[i].DORotate(m_endValue, 0).SetRelative<Tweener>();
            else
                m_content[i].DORotate(m_endValue, 0);
        }

        yield return null;
    }
}
