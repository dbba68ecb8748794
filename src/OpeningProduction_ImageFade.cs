/*
 * Production step that fades a set of UI graphics in or out over m_duration with DOTween, one
 * sequence per graphic. Only the last graphic's sequence calls CallBack, and all sequences share
 * one duration. Animation records each graphic's starting color, which ResetValue then restores.
 * Skip replaces the running fades with zero-length fades to the end state.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class OpeningProduction_ImageFade : ProductionBase
{
	[SerializeField]
	MaskableGraphic[] m_target;

	Sequence[] m_seq;

	[SerializeField]
	float m_duration = 1.0f;

	[SerializeField]
	FadeType m_fadeType;

    /// <summary>
    /// Filled at the start of every Animation call; ResetValue reads it, so it needs Animation to
    /// have run first.
    /// </summary>
    Color[] m_firstColor;

	/// <summary>
	/// m_activeOnAwake comes from ProductionBase; when false, the targets stay hidden until a
	/// fade-in shows them.
	/// </summary>
	void Start()
	{
		if (!m_activeOnAwake)
		{
            for (int i = 0; i < m_target.Length; i++)
            {
                m_target[i].gameObject.SetActive(false);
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

        m_firstColor = new Color[m_target.Length];

        for (int i = 0; i < m_target.Length; i++)
        {
            m_firstColor[i] = m_target[i].color;
        }

        m_seq = new Sequence[m_target.Length];

		if (m_fadeType == FadeType.FadeIn)
		{
			for (int i = 0; i < m_target.Length; i++)
			{
				// Copied so that each lambda captures its own index rather than the shared loop
				// variable.
				int num = i;

				m_target[num].gameObject.SetActive(true);

				// Fade-in forces the color to white with zero alpha, so any tint set in the
				// inspector is replaced, not just its alpha.
				m_target[num].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

				if (i == m_target.Length - 1)
				{
					m_seq[num] =
					DOTween.Sequence()
						.Append(m_target[i].DOFade(1.0f, m_duration))
						.OnComplete(() =>
						{
							CallBack();
						});
				}
				else
				{
					m_seq[num] =
					DOTween.Sequence()
							.Append(m_target[i].DOFade(1.0f, m_duration));
				}
			}
		}
		else if (m_fadeType == FadeType.FadeOut)
		{
			for (int i = 0; i < m_target.Length; i++)
			{
				int num = i;

				// Every target hides itself when its fade-out completes; only the last one also
				// calls CallBack.
				if (i ==  m_target.Length - 1)
				{
					m_seq[num] =
							DOTween.Sequence()
								.Append(m_target[i].DOFade(0.0f, m_duration))
								.OnComplete(() =>
								{
									m_target[num].gameObject.SetActive(false);
									CallBack();
								});
				}
				else
				{
					m_seq[num] =
							DOTween.Sequence()
								.Append(m_target[i].DOFade(0.0f, m_duration))
								.OnComplete(() =>
								{
									m_target[num].gameObject.SetActive(false);
								});
				}

			}
		}
	}

	public override void ResetValue()
	{
		base.ResetValue();
        
		for (int i = 0; i < m_target.Length; i++)
		{
            m_target[i].color = m_firstColor[i];
        }
	}

	public override void Stop()
	{
		base.Stop();

		if (m_seq != null)
		{
			for (int i = 0; i < m_seq.Length; i++)
			{
				m_seq[i].Kill();
			}
		}
	}

	/// <summary>
	/// Kills the running fades and re-creates them with a duration of 0, so each graphic goes
	/// straight to full or zero alpha with the same hide and CallBack steps as Animation.
	/// </summary>
	public override void Skip()
	{
		base.Skip();

		if (m_seq != null)
		{
			for (int i = 0; i < m_seq.Length; i++)
			{
				m_seq[i].Kill();
			}
		}

		if (m_fadeType == FadeType.FadeIn)
		{
			for (int i = 0; i < m_target.Length; i++)
			{
				m_target[i].gameObject.SetActive(true);

				m_target[i].color = new Color(1.0f, 1.0f, 1.0f, 0.0f);

				if (i == m_target.Length - 1)
				{
					m_seq[i] =
					DOTween.Sequence()
						.Append(m_target[i].DOFade(1.0f, 0.0f))
						.OnComplete(() =>
						{
							CallBack();
						});
				}
				else
				{
					m_seq[i] =
					DOTween.Sequence()
							.Append(m_target[i].DOFade(1.0f, 0.0f));
				}
			}
		}
		else if (m_fadeType == FadeType.FadeOut)
		{
			for (int i = 0; i < m_target.Length; i++)
			{
                int num = i;

				if (i == m_target.Length - 1)
				{
					m_seq[num] =
							DOTween.Sequence()
								.Append(m_target[i].DOFade(0.0f, 0.0f))
								.OnComplete(() =>
								{
									m_target[num].gameObject.SetActive(false);
									CallBack();
								});
				}
				else
				{
					m_seq[i] =
							DOTween.Sequence()
								.Append(m_target[i].DOFade(0.0f, 0.0f))
								.OnComplete(() =>
								{
                                    m_target[num].gameObject.SetActive(false);
								});
				}

			}
		}
	}


	public enum FadeType
	{
		FadeIn,
		FadeOut
	}
}
