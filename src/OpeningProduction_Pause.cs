/*
 * Production step that shows the continue button and calls CallBack at once, without waiting for
 * the button to be pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class OpeningProduction_Pause : ProductionBase
{
	[SerializeField]
	Button m_continueButton;

	public override void Initialize()
	{
		base.Initialize();
	}

	public override void Animation(System.Action callback = null)
	{
		base.Animation();

		m_continueButton.gameObject.SetActive(true);

		CallBack();
	}

	public override void ResetValue()
	{
		base.ResetValue();
	}

	public override void Skip()
	{
		base.Skip();
	}

	public override void Stop()
	{
		base.Stop();
	}
}
