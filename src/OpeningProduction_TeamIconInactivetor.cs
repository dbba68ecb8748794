/*
 * Production step that hides a list of icons by scaling each from one to zero with an ease, or by
 * fading each Image to zero alpha. Each icon deactivates itself when its own tween completes. The
 * icon at the last index calls CallBack. Skip hides everything at once.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OpeningProduction_TeamIconInactivetor : ProductionBase
{
	[SerializeField]
	Transform[] m_icon;

	[SerializeField]
	float m_duration = 0.3f;

	[SerializeField]
	Ease m_ease = Ease.InBack;

	Sequence[] m_seq;

	[SerializeField]
	bool m_isFadeOut = false;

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


	/// <summary>
	/// All icons are activated first so that their shrink or fade is visible even if they started
	/// hidden.
	/// </summary>
	public override void Animation(System.Action callback = null)
	{
		base.Animation();

		m_seq = new Sequence[m_icon.Length];

		for (int i = 0; i < m_icon.Length; i++)
		{
			int num = i;

			m_icon[i].gameObject.SetActive(true);

			if (!m_isFadeOut)
			{
				m_icon[i].localScale = new Vector3(1.0f, 1.0f, 1.0f);

				m_seq[i] =
				DOTween.Sequence()
					.Append(
						m_icon[i].DOScale(0, m_duration).SetEase(m_ease).OnComplete(() =>
						{
							m_icon[num].gameObject.SetActive(false);

							if (num == m_icon.Length - 1)
							{
								CallBack();
							}
						})
					);
			}
			else
			{
				Image image = m_icon[i].gameObject.GetComponent<Image>();

				m_seq[i] =
				DOTween.Sequence()
					.Append(image.DOFade(0.0f, m_duration))
						.OnComplete(() =>
						{
							m_icon[num].gameObject.SetActive(false);

							if (num == m_icon.Length - 1)
							{
								CallBack();
							}
						});
			}
		}
	}

	/// <summary>
	/// Adds nothing to the base reset, so the icons stay hidden after a run.
	/// </summary>
	public override void ResetValue()
	{
		base.ResetValue();
	}

	public override void Skip()
	{
		base.Skip();

		for (int i = 0; i < m_icon.Length; i++)
		{
			// Uses m_seq from Animation, if it has run. Every icon is hidden at once, and the callback fires
			// after the last.
			if (m_seq != null && m_seq[i] != null)
			{
				m_seq[i].Kill();
			}

			m_icon[i].gameObject.SetActive(false);

			if (i == m_icon.Length - 1)
			{
				CallBack();
			}
		}
	}
}
