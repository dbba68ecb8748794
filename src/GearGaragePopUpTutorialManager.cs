/*
 * Runs three tutorial sequences over the gear garage popup: team edit, garage and expedition. Each
 * call to TutorialAction picks the sequence from TutorialMan's static state. Every sequence keeps
 * its own step counter, and each step attaches a TutorialButtonMaskSwitch to one object with a
 * speech bubble. The mask's callback bumps the counter and calls TutorialAction again, so
 * TutorialAction must be called once to start and each later step runs only from the previous
 * step's mask callback.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;

public class GearGaragePopUpTutorialManager : MonoBehaviour
{
	/// <summary>
	/// Team-edit step, 0 to 3 in use; only NextTeamEditTutorial changes it.
	/// </summary>
	private int firstCharaEditTutorialStep;

	/// <summary>
	/// Garage step, 0 to 2 in use; only NextGarageTutorial changes it.
	/// </summary>
	private int garageTutorialStep;

	/// <summary>
	/// Expedition step, 0 and 1 in use; after step 1 it becomes 2 and no branch matches.
	/// </summary>
	private int expeditionTutorialStep;

	/// <summary>
	/// Created once and then reused by SerifOnly, so repeated message-only steps don't stack extra
	/// mask components on the popup.
	/// </summary>
	private TutorialButtonMaskSwitch _serifMask;

	public GearGaragePopUpTutorialManager()
	{
	}

	public void TutorialAction()
	{
		// The team-edit check comes first, so it wins over any running individual tutorial; if no
		// condition matches, the call does nothing.
		if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.TeamEdit)
		{
			this.TeamEditTutorialAction();
		}
		else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Garage)
		{
			this.GarageTutorialAction();
		}
		else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition)
		{
			this.ExpeditionTutorialAction();
		}
	}

	/// <summary>
	/// After step 3 there is no branch, so later calls do nothing in this flow.
	/// </summary>
	private void TeamEditTutorialAction()
	{
		if (this.firstCharaEditTutorialStep == 0)
		{
			// Step 0 locks input: all common UI buttons plus every Button under the popup,
			// inactive ones included by the true argument. Later steps re-enable only the one
			// button they highlight.
			CommonUIMan.i.AllDisableButton(null);
			Button[] componentsInChildren = GearGaragePopUpContent.i.gameObject.GetComponentsInChildren<Button>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].enabled = false;
			}
			// The mask sits on the popup root, not on a button, and has no finger direction, so
			// this step only shows a message before moving to step 1.
			TutorialButtonMaskSwitch tutorialButtonMaskSwitch = GearGaragePopUpContent.i.gameObject.AddComponent<TutorialButtonMaskSwitch>();
			tutorialButtonMaskSwitch.m_isNextButton = true;
			tutorialButtonMaskSwitch.m_isOverlay = true;
			tutorialButtonMaskSwitch.Set(TutorialFinger.Direction.None, TutorialFinger.Direction.Down, false, "このエリアはNO-RAが\n少ないらしいわ。\n少数で向かいましょう。");
			tutorialButtonMaskSwitch.MaskOn(() => this.NextTeamEditTutorial(), true);
		}
		else if (this.firstCharaEditTutorialStep == 1)
		{
			// Re-enabled first because step 0 disabled it, and a disabled Button ignores presses.
			GearGaragePopUpContent.i._btnCharaChange.enabled = true;
			TutorialButtonMaskSwitch tutorialButtonMaskSwitch1 = GearGaragePopUpContent.i._btnCharaChange.gameObject.AddComponent<TutorialButtonMaskSwitch>();
			tutorialButtonMaskSwitch1.Set(TutorialFinger.Direction.Up, TutorialFinger.Direction.Down, false, "ここを押して\n乗せ換えてね。");
			tutorialButtonMaskSwitch1.MaskOn(() => this.NextTeamEditTutorial(), true);
		}
		else if (this.firstCharaEditTutorialStep == 2)
		{
			// Once the crew list shows its crews, its end button saves the seats and closes it, as
			// the garage scene's tutorial (GearGarageTutorialManager) has the list's OK pressed.
			CharaCellView._OnCharaTweenDone = () =>
			{
				// The static hook is cleared before the mask is added, so a later tween completion
				// can't attach a second mask to the end button.
				CharaCellView._OnCharaTweenDone = null;
				TutorialButtonMaskSwitch tutorialButtonMaskSwitch2 = CharaListPopUpContents.i._BtnEnd.gameObject.AddComponent<TutorialButtonMaskSwitch>();
				tutorialButtonMaskSwitch2.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, "これで大丈夫なら\n決定ボタンを押して。");
				tutorialButtonMaskSwitch2.MaskOn(() => this.NextTeamEditTutorial(), true);
			};
		}
		else if (this.firstCharaEditTutorialStep == 3)
		{
			// The popup's close button ends the step, as the scene's back button does.
			GearGaragePopUpContent.i._BtnClose.enabled = true;
			TutorialButtonMaskSwitch tutorialButtonMaskSwitch3 = GearGaragePopUpContent.i._BtnClose.gameObject.AddComponent<TutorialButtonMaskSwitch>();
			tutorialButtonMaskSwitch3.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, "編成はこれで完了ね！");
			tutorialButtonMaskSwitch3.MaskOn(() =>
			{
				// Advances the global tutorial, then unlocks the common UI buttons that step 0
				// disabled.
				TutorialMan.NextTutorial();
				CommonUIMan.i.AllEnableButton();
			}, true);
		}
	}

	private void GarageTutorialAction()
	{
		if (this.garageTutorialStep == 0)
		{
			CommonUIMan.i.AllDisableButton(null);
			Button[] componentsInChildren = GearGaragePopUpContent.i.gameObject.GetComponentsInChildren<Button>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].enabled = false;
			}
			// Steps 0 and 1 only show text, through SerifOnly's shared mask; each tap advances one
			// step.
			this.SerifOnly("ガレージにおける車体が\n増えたわ！\nこれで状況に応じたギアの\n使い分けが出来るわね。", () => this.NextGarageTutorial());
		}
		else if (this.garageTutorialStep == 1)
		{
			this.SerifOnly("せっかくだから新しいギアを生産してみよう！", () => this.NextGarageTutorial());
		}
		else if (this.garageTutorialStep == 2)
		{
			// The back button's callback closes the top popup and reactivates the loaded scene
			// object. It then sets _garageBool and closes the town panel before passing control to
			// the town scene's TutorialAction.
			CommonUIMan.i._BackButton.enabled = true;
			TutorialButtonMaskSwitch tutorialButtonMaskSwitch = CommonUIMan.i._BackButton.gameObject.AddComponent<TutorialButtonMaskSwitch>();
			tutorialButtonMaskSwitch.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, "一度ドームに戻りましょう。");
			tutorialButtonMaskSwitch.MaskOn(() => {
				PopUpMan.CloseLast();
				SceneMan.i._curLoadedScene.gameObject.SetActive(true);
				TutorialMan._garageBool = true;
				BaseTownScenePresenter.Instance.PanelClose();
				BaseTownScenePresenter.Instance.m_tutorial.TutorialAction();
			}, true);
		}
	}

	private void ExpeditionTutorialAction()
	{
		if (this.expeditionTutorialStep == 0)
		{
			// Same input lock as the team-edit sequence's step 0.
			CommonUIMan.i.AllDisableButton(null);
			Button[] componentsInChildren = GearGaragePopUpContent.i.gameObject.GetComponentsInChildren<Button>(true);
			for (int i = 0; i < componentsInChildren.Length; i++)
			{
				componentsInChildren[i].enabled = false;
			}
			TutorialButtonMaskSwitch tutorialButtonMaskSwitch = GearGaragePopUpContent.i.gameObject.AddComponent<TutorialButtonMaskSwitch>();
			tutorialButtonMaskSwitch.m_isNextButton = true;
			tutorialButtonMaskSwitch.m_isOverlay = true;
			tutorialButtonMaskSwitch.Set(TutorialFinger.Direction.None, TutorialFinger.Direction.Down, false, "編成の仕方は同じよ。");
			tutorialButtonMaskSwitch.MaskOn(() => this.NextExpeditionTutorial(), true);
		}
		else if (this.expeditionTutorialStep == 1)
		{
			GearGaragePopUpContent.i._btnCharaChange.enabled = true;
			TutorialButtonMaskSwitch tutorialButtonMaskSwitch1 = GearGaragePopUpContent.i._btnCharaChange.gameObject.AddComponent<TutorialButtonMaskSwitch>();
			tutorialButtonMaskSwitch1.Set(TutorialFinger.Direction.Up, TutorialFinger.Direction.Down, false, "まずはこのボタンを押して。");
			// After this press the counter becomes 2, no branch matches, and this sequence stops
			// here.
			tutorialButtonMaskSwitch1.MaskOn(() => this.NextExpeditionTutorial(), true);
		}
	}

	/// <summary>
	/// Writes the mask's fields directly instead of calling Set. A null callback is allowed because
	/// the wrapper checks it before calling.
	/// </summary>
	public void SerifOnly(string serif, System.Action callback)
	{
		if (this._serifMask == null)
		{
			this._serifMask = GearGaragePopUpContent.i.gameObject.AddComponent<TutorialButtonMaskSwitch>();
		}
		this._serifMask.fingerPos = TutorialFinger.Direction.None;
		this._serifMask.fukidashiPos = TutorialFinger.Direction.Down;
		this._serifMask.m_isOverlay = true;
		this._serifMask.m_isNextButton = true;
		this._serifMask.fukidashiText = serif;
		this._serifMask.MaskOn(() => {
			if (callback != null)
			{
				callback();
			}
		}, true);
	}

	private void NextTeamEditTutorial()
	{
		// Incrementing and then calling back into TutorialAction means the next branch is picked
		// again from TutorialMan's current state.
		this.firstCharaEditTutorialStep++;
		this.TutorialAction();
	}

	private void NextGarageTutorial()
	{
		this.garageTutorialStep++;
		this.TutorialAction();
	}

	private void NextExpeditionTutorial()
	{
		this.expeditionTutorialStep++;
		this.TutorialAction();
	}
}
