/*
 * Base for gacha effects: Start remembers the local position and hides the object unless
 * isAnimationAwake is set. AnimationStart restores that position, shows the object and stamps
 * m_startTime, and AnimationStop hides it and clears m_isAnimation.
 */
using UnityEngine;
public class GachaEffectBase : MonoBehaviour {
	[HideInInspector] public bool m_isAnimation;
	[HideInInspector] public float m_startTime;
	[HideInInspector] public Vector3 m_firstPos;
	public bool isAnimationAwake;
 [Button("AnimationStart")] public int m_animationStart;
 [Button("AnimationStop")] public int m_animationStop;

	// Use this for initialization
	public virtual void Start () {
		m_firstPos = transform.localPosition;
		if (!isAnimationAwake)
		{
			gameObject.SetActive(false);
		}
	}
	public virtual void ParameterInitialize()
	{
		// Subclasses can override this to reset their own state when an animation begins.
		m_startTime = Time.time;
	}
	public virtual void AnimationStart()
	{
		transform.localPosition = m_firstPos;
		gameObject.SetActive(true);
		ParameterInitialize();
		m_isAnimation = true;

	}
	public virtual void AnimationStop()
	{
		gameObject.SetActive(false);
		m_isAnimation = false;
	}
}
