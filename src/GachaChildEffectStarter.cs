/*
 * Starts a row of child effects one after another: it shows itself, stops every child, then waits
 * before starting each child in array order. The wait comes from a fixed interval, or from an
 * AnimationCurve sampled at evenly spaced times.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaChildEffectStarter : GachaEffectBase{
	[SerializeField] GachaEffectBase[] m_gachaEffectbase;
	[SerializeField] AnimationCurve m_curve;
	[SerializeField] bool m_useAnimationCurve;
	[SerializeField] float m_interval;

	public override void AnimationStart()
	{
		gameObject.SetActive(true);
		StartCoroutine(AnimationCoroutine());
	}

	/// <summary>
	/// Stops only the children; this object stays active.
	/// </summary>
	public override void AnimationStop()
	{
		for (int i = 0; i < m_gachaEffectbase.Length; i++)
		{
			m_gachaEffectbase[i].AnimationStop();
		}
	}

	public IEnumerator AnimationCoroutine()
	{
		for (int i = 0; i < m_gachaEffectbase.Length; i++)
		{
			m_gachaEffectbase[i].AnimationStop();
		}

		float curveAllTime = 0;
		float curveSplitTime = 0;
		if (m_useAnimationCurve && m_curve.length > 0)
		{
			curveAllTime = m_curve.keys[m_curve.length - 1].time;
			// Splits the curve's length evenly by child count: a last key at 2 with four children
			// gives 0.5, so the waits are Curve(0), Curve(0.5), Curve(1) and Curve(1.5).
			curveSplitTime = curveAllTime / m_gachaEffectbase.Length;
		}

		for (int i = 0; i < m_gachaEffectbase.Length; i++)
		{
			float interval = 0;
			// If the curve has no keys, curveSplitTime stays 0 and every child samples time 0.
			if (m_useAnimationCurve)
			{
				interval = m_curve.Evaluate(i*curveSplitTime);
			}
			else
			{
				interval = m_interval;
			}
			// The wait comes before each start, so even the first child is delayed.
			yield return new WaitForSeconds(interval);
			m_gachaEffectbase[i].AnimationStart();
		}
		yield return null;
	}
}
