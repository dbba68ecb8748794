/*
 * Production step that sets every target GameObject active or inactive according to m_isActive. It
 * first records each object's activeInHierarchy so that ResetValue can restore it. Skip does the
 * same switch, but records state only if Animation has not already done so.
 */
using UnityEngine;

public class OpeningProduction_ObjectActiveChange : ProductionBase
{
	[SerializeField]
	bool m_isActive;

	[SerializeField]
	GameObject[] m_target;

	bool[] m_firstActive;

	public override void Initialize()
	{
		base.Initialize();
	}

	public override void Animation(System.Action callback = null)
	{
		base.Animation();

		m_firstActive = new bool[m_target.Length];

		for (int i = 0; i < m_target.Length; i++)
		{
			// activeInHierarchy is false when a parent is inactive, so ResetValue may deactivate
			// an object whose own flag was on.
			m_firstActive[i] = m_target[i].activeInHierarchy;
			m_target[i].gameObject.SetActive(m_isActive);
		}
	}

	public override void ResetValue()
	{
		base.ResetValue();

		for (int i = 0; i < m_target.Length; i++)
		{
			m_target[i].gameObject.SetActive(m_firstActive[i]);
        }
	}

	public override void Skip()
	{
		base.Skip();

		// Keeps the state recorded by an earlier Animation call, so ResetValue returns to the
		// state before the first change.
		bool record = m_firstActive == null;
		if (record)
			m_firstActive = new bool[m_target.Length];

		for (int i = 0; i < m_target.Length; i++)
		{
			if (record)
				m_firstActive[i] = m_target[i].activeInHierarchy;
			m_target[i].gameObject.SetActive(m_isActive);
		}

    }

	public override void Stop()
	{
		base.Stop();
	}
}
