/*
 * Production step that reveals a list of icons. In one mode it scales each icon from zero to one
 * with an ease; in the other it fades each icon's Image from zero alpha to full. Every icon gets
 * its own sequence of the same duration, and only the last icon's sequence calls CallBack. Skip
 * kills those sequences and applies zero-length tweens to the same end state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OpeningProduction_TeamIconActivetor : ProductionBase
{
	[SerializeField]
	Transform[] m_icon;

	[SerializeField]
	float m_duration = 0.3f;

	/// <summary>
	/// The default OutBack ease overshoots past scale 1 before settling on it.
	/// </summary>
	[SerializeField]
	Ease m_ease = Ease.OutBack;

	Sequence[] m_seq;

	[SerializeField]
	bool m_isFadeIn = false;

	void Start()
	{
		if (!m_activeOnAwake)
		{
			for (int i = 0; i < m_icon.Length; i++)
			{
				m_icon[i].gameObject.SetActive(false);
			}
		}

		// The fade-in mode needs the icons to start transparent; this also sets their color to
		// white, replacing any tint.
		if (m_isFadeIn)
		{
			for (int i = 0; i < m_icon.Length; i++)
			{
				Image image = m_icon[i].gameObject.GetComponent<Image>();

				image.color = new Color(1.0f, 1.0f, 1.0f, 0.0f);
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

		m_seq = new Sequence[m_icon.Length];

		for (int i = 0; i < m_icon.Length; i++)
		{
			m_icon[i].gameObject.SetActive(true);

			if (!m_isFadeIn)
			{
				// Starting from zero scale hides the icon at the moment it is activated, before
				// the tween grows it.
				m_icon[i].localScale = Vector3.zero;

				if (i == m_icon.Length - 1)
				{
					m_seq[i] =
					DOTween.Sequence()
						.Append(m_icon[i].DOScale(1f, m_duration).SetEase(m_ease))
						.OnComplete(() =>
						{
							CallBack();
						});
				}
				else
				{
					m_seq[i] =
					DOTween.Sequence()
						.Append(m_icon[i].DOScale(1f, m_duration).SetEase(m_ease));
				}
			}
			else
			{
				Image image = m_icon[i].gameObject.GetComponent<Image>();

				if (i == m_icon.Length - 1)
				{
					m_seq[i] =
					DOTween.Sequence()
						.Append(image.DOFade(1.0f, m_duration))
						.OnComplete(() =>
						{
							CallBack();
						});
				}
				else
				{
					m_seq[i] =
					DOTween.Sequence()
						.Append(image.DOFade(1.0f, m_duration));
				}
			}
		}
	}

	/// <summary>
	/// Only hides the icons when m_activeOnAwake is false; scale and alpha stay at whatever the
	/// last run left them.
	/// </summary>
	public override void ResetValue()
	{
		base.ResetValue();

		if (!m_activeOnAwake)
		{
			for (int i = 0; i < m_icon.Length; i++)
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
			if (m_seq != null)
			{
				m_seq[i].Kill();
			}

			m_icon[i].gameObject.SetActive(true);

			if (!m_isFadeIn)
			{
				if (i == m_icon.Length - 1)
				{
                    // These zero-length tweens are not stored in m_seq, so a later Skip or Stop
                    // cannot kill them.
                    m_icon[i].DOScale(1f, 0.0f).OnComplete(() =>
                    {
                        CallBack();
                    });
                }
				else
				{
                    m_icon[i].DOScale(1f, 0.0f);
				}
			}
			else
			{
				Image image = m_icon[i].gameObject.GetComponent<Image>();

				if (i == m_icon.Length - 1)
				{
                    image.DOFade(1.0f, 0.0f).OnComplete(() =>
                    {
                        CallBack();
                    });
                }
				else
				{
                    image.DOFade(1.0f, 0.0f);
				}
			}
		}
	}
}
