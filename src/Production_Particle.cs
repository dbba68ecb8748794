/*
 * Plays each ParticleSystem in m_content in order, waiting m_eachAnimationInterval seconds between
 * them when the interval is nonzero. Animation stops all systems before starting the sequence, but
 * only when m_resetValue allows the reset.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Production_Particle : ProductionBase
{
    [SerializeField]
    public float m_eachAnimationInterval;

    [SerializeField]
    private ParticleSystem[] m_content;

    [SerializeField]
    public bool m_resetValue = true;

    public override void Initialize()
    {
        base.Initialize();
        ResetValue();
    }

    public override void Animation(System.Action callback = null)
    {
        base.Animation();

        ResetValue();

        // The coroutine handle is not stored, so this class has no way to stop a staggered start
        // once it begins.
        StartCoroutine(AnimationCoroutine());
    }

    public IEnumerator AnimationCoroutine()
    {
        for (int i = 0; i < m_content.Length; i++)
        {
            m_content[i].Play();
            if (m_eachAnimationInterval != 0)
            {
                yield return new WaitForSeconds(m_eachAnimationInterval);
            }
        }

        yield return null;
    }

    public override void ResetValue()
    {
        // When m_resetValue is false, systems keep their live particles through Initialize and
        // Animation.
        if (m_resetValue)
        {
            for (int i = 0; i < m_content.Length; i++)
            {
                m_content[i].Stop();
            }
        }
    }
}
