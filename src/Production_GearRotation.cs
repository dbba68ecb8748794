/*
 * Spins every transform in m_content about its own Y axis each frame while animating. Per-frame
 * degrees come from m_speedCurve sampled at elapsed time over m_duration and multiplied by
 * Time.deltaTime, so the curve gives degrees per second. Skip holds the curve at its end value,
 * and ResetValue halts rotation.
 */
using UnityEngine;
using DG.Tweening;

public class Production_GearRotation : ProductionBase
{
    [SerializeField]
    private AnimationCurve m_speedCurve;

    [SerializeField]
    private float m_duration;
    [SerializeField]
    private bool m_loop;

    [SerializeField]
    private Transform[] m_content;

    private float m_animationStartTime;
    private bool m_isAnimation;
    private bool m_isSkip;

    private float m_speed;

    public override void Initialize()
    {
        base.Initialize();
    }

    public override void Animation(System.Action callback = null)
    {
        base.Animation();

        m_animationStartTime = Time.time;
        m_isSkip = false;

        m_isAnimation = true;
    }

    private void Update()
    {
        if (m_isAnimation)
        {
            if ( m_isSkip)
            {
                // Skip does not stop the gears; they keep turning at the curve's value at 1.
                m_speed = this.m_speedCurve.Evaluate(1f) * Time.deltaTime;
            }
            else
            {
                // With m_duration 2 and 1 second elapsed, time is 0.5; past m_duration the value
                // exceeds 1, and the curve's own wrap settings decide the speed.
                float time = (Time.time - m_animationStartTime) / m_duration;

                m_speed = this.m_speedCurve.Evaluate(time) * Time.deltaTime;
            }
            for (int i = 0; i < m_content.Length; i++)
                m_content[i].Rotate(new Vector3(0, m_speed, 0));
        }
    }

    public override void ResetValue()
    {
        base.ResetValue();

        m_isSkip = false;
        m_isAnimation = false;
    }

    public override void Skip()
    {
        base.Skip();
        m_isSkip = true;
        m_isAnimation = true;
    }
}
