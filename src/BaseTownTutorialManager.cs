/*
 * Runs the base-town part of the tutorial. TutorialAction reads the static tutorial state in
 * TutorialMan and picks one facility button. It blocks other input and puts a speech-bubble mask
 * on that button. Tapping the facility sets a handler on BaseTownScenePresenter that waits for the
 * facility panel's open tween, then masks the move or upgrade button. When that last mask
 * finishes, every button is enabled again.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class BaseTownTutorialManager : MonoBehaviour
{
	[SerializeField]
	private TutorialButtonMaskSwitch _crewStorage;
	[SerializeField]
	private TutorialButtonMaskSwitch _trainingCenter;
	[SerializeField]
	private TutorialButtonMaskSwitch _questGateButton;
	[SerializeField]
	private TutorialButtonMaskSwitch _guildHouse;
	[SerializeField]
	private TutorialButtonMaskSwitch _gearGarage;
	[SerializeField]
	private TutorialButtonMaskSwitch _gearBazaar;
	[SerializeField]
	private TutorialButtonMaskSwitch _partsBazaar;
	[SerializeField]
	private TutorialButtonMaskSwitch _gvgGate;
	[SerializeField]
	private TutorialButtonMaskSwitch _eventBoard;
	[SerializeField]
	private TutorialButtonMaskSwitch _itemStore;
	[SerializeField]
	private TutorialButtonMaskSwitch _partsCustomLabo;
	[SerializeField]
	private TutorialButtonMaskSwitch _chatCaffe;
	[SerializeField]
	private TutorialButtonMaskSwitch _gearFactory;
	[SerializeField]
	private TutorialButtonMaskSwitch _partsFactory;
	[SerializeField]
	private TutorialButtonMaskSwitch _quoriaPlant;
	[SerializeField]
	private TutorialButtonMaskSwitch _vgLibrary;
	[SerializeField]
	private TutorialButtonMaskSwitch _exchangeStore;
	[SerializeField]
	private TutorialButtonMaskSwitch _controllTower;
	[SerializeField]
	private ButtonInstantiater _moveButton;
	[SerializeField]
	private ButtonInstantiater _upgradeButton;
	[SerializeField]
	private RectTransform _root;
	/// <summary>
	/// Not serialized. SerifOnly adds this component to _root on first use and reuses the same one
	/// on later calls.
	/// </summary>
	private TutorialButtonMaskSwitch _serifMask;

	/// <summary>
	/// Drops every serialized and runtime reference so that nothing holds the destroyed scene
	/// objects.
	/// </summary>
	private void OnDestroy()
	{
		_crewStorage = null;
		_trainingCenter = null;
		_questGateButton = null;
		_guildHouse = null;
		_gearGarage = null;
		_gearBazaar = null;
		_partsBazaar = null;
		_gvgGate = null;
		_eventBoard = null;
		_itemStore = null;
		_partsCustomLabo = null;
		_chatCaffe = null;
		_gearFactory = null;
		_partsFactory = null;
		_quoriaPlant = null;
		_vgLibrary = null;
		_exchangeStore = null;
		_controllTower = null;
		_moveButton = null;
		_upgradeButton = null;
		_root = null;
		_serifMask = null;
	}

	/// <summary>
	/// Only the first matching branch runs. If no branch matches, nothing is masked and input is
	/// left as it was.
	/// </summary>
	public void TutorialAction()
	{
		// The first-tutorial quest step is checked before any individual tutorial type, so it wins
		// when both are set.
		if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.QuestStage1)
		{
			CommonUIMan.i.AllDisableButton(null);
			TutorialMan.DisableSceneButton<BaseTownScenePresenter>(_questGateButton.gameObject);
			// The facility mask is applied only after the player dismisses the dialogue-only
			// bubble, because Mask runs inside the SerifOnly callback.
			SerifOnly("ドーム内には様々な\n施設があるけれど、\n詳細はその時が来たら\n説明するわ。", delegate
			{
				Mask(_questGateButton, "今は出撃ゲートへ\n向かいましょう。");
			});
		}
		else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.TrainingCenter)
		{
			CommonUIMan.i.AllDisableButton(null);
			TutorialMan.DisableSceneButton<BaseTownScenePresenter>(_trainingCenter.gameObject);
			Mask(_trainingCenter, "「トレーニングセンター」に\n行ってみましょう！");
		}
		else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Factory)
		{
			CommonUIMan.i.AllDisableButton(null);
			TutorialMan.DisableSceneButton<BaseTownScenePresenter>(_gearFactory.gameObject);
			Mask(_gearFactory, "「ファクトリー」に\n行ってみましょう！");
		}
		else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Bazzar)
		{
			CommonUIMan.i.AllDisableButton(null);
			TutorialMan.DisableSceneButton<BaseTownScenePresenter>(_partsBazaar.gameObject);
			Mask(_partsBazaar, "「バザーパーク」に\n行ってみましょう！");
		}
		else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Garage)
		{
			// If _garageBool is unset, the upgrade flow on the gear garage runs. Otherwise the
			// garage tutorial points to the gear factory instead.
			if (!TutorialMan._garageBool)
			{
				CommonUIMan.i.AllDisableButton(null);
				TutorialMan.DisableSceneButton<BaseTownScenePresenter>(_gearGarage.gameObject);
				TutorialMan.DisableSceneButton<BaseTownScenePresenter>(_moveButton.gameObject);
				// The upgrade mask's completion callback locks input again, then masks the move
				// button straight away through LateMask, without waiting for another tween.
				UpgradeMask(_gearGarage, "「ギアガレージ」に\n行ってみましょう！", "施設をアップグレードして\nみて。アップグレードすると\n新しい機能が解放されるの。\n今回は私がお金を出すわ。\n次からは自分で払ってね。", delegate
				{
					CommonUIMan.i.AllDisableButton(null);
					LateMask();
				});
			}
			else
			{
				CommonUIMan.i.AllDisableButton(null);
				TutorialMan.DisableSceneButton<BaseTownScenePresenter>(_gearFactory.gameObject);
				Mask(_gearFactory, "「ファクトリー」に\n行こう！");
			}
		}
		else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition)
		{
			CommonUIMan.i.AllDisableButton(null);
			TutorialMan.DisableSceneButton<BaseTownScenePresenter>(_controllTower.gameObject);
			Mask(_controllTower, "「遠征管理局」へ\n行ってみましょう！");
		}
	}

	/// <summary>
	/// Shows a dialogue bubble with no finger and no target button. MaskOn is called with overlay
	/// and a next button, and callback runs when the mask completes. A null callback is allowed.
	/// </summary>
	public void SerifOnly(string serif, Action callback)
	{
		if (_serifMask == null)
		{
			_serifMask = _root.gameObject.AddComponent<TutorialButtonMaskSwitch>();
		}
		_serifMask.fingerPos = TutorialFinger.Direction.None;
		_serifMask.fukidashiPos = TutorialFinger.Direction.Down;
		_serifMask.m_isOverlay = true;
		_serifMask.m_isNextButton = true;
		_serifMask.fukidashiText = serif;
		_serifMask.MaskOn(delegate
		{
			callback?.Invoke();
		}, true);
	}

	/// <summary>
	/// Masks the facility button first. The second step runs only after the facility is tapped and
	/// its open tween completes. The move-button mask then re-enables all buttons before invoking
	/// callback.
	/// </summary>
	private void Mask(TutorialButtonMaskSwitch button, string serif_facilityButton = "", string serif_moveButton = "", Action callback = null)
	{
		button.fukidashiText = serif_facilityButton;
		button.MaskOn(null, true);
		// This replaces any handler already assigned to _OnClickFacilityButton, so only the latest
		// Mask or UpgradeMask call is active.
		BaseTownScenePresenter.Instance._OnClickFacilityButton = delegate
		{
			TutorialMan.DisableSceneButton<BaseTownScenePresenter>(_moveButton.gameObject);
			BaseTownScenePresenter.Instance._openTweenDoneEvent = delegate
			{
				// A new mask component is added to the move button every time this event fires.
				TutorialButtonMaskSwitch tutorialButtonMaskSwitch = _moveButton._button.gameObject.AddComponent<TutorialButtonMaskSwitch>();
				tutorialButtonMaskSwitch.fingerPos = TutorialFinger.Direction.Up;
				if (!string.IsNullOrEmpty(serif_moveButton))
				{
					tutorialButtonMaskSwitch.fukidashiText = serif_moveButton;
				}
				else
				{
					// With no move-button text, the bubble is hidden and only the finger is shown.
					tutorialButtonMaskSwitch.fukidashiPos = TutorialFinger.Direction.None;
				}
				tutorialButtonMaskSwitch.MaskOn(delegate
				{
					CommonUIMan.i.AllEnableButton();
					callback?.Invoke();
				}, true);
				// Clearing the event makes the move-button mask run once, not on every later panel
				// opening.
				BaseTownScenePresenter.Instance._openTweenDoneEvent = null;
			};
		};
	}

	/// <summary>
	/// Same final step as Mask but applied at once. With the default arguments, the bubble is
	/// hidden and only the finger points up.
	/// </summary>
	private void LateMask(string serif_facilityButton = "", string serif_moveButton = "", Action callback = null)
	{
		TutorialButtonMaskSwitch tutorialButtonMaskSwitch = _moveButton._button.gameObject.AddComponent<TutorialButtonMaskSwitch>();
		tutorialButtonMaskSwitch.fingerPos = TutorialFinger.Direction.Up;
		if (!string.IsNullOrEmpty(serif_facilityButton))
		{
			tutorialButtonMaskSwitch.fukidashiText = serif_moveButton;
		}
		else
		{
			tutorialButtonMaskSwitch.fukidashiPos = TutorialFinger.Direction.None;
		}
		tutorialButtonMaskSwitch.MaskOn(delegate
		{
			CommonUIMan.i.AllEnableButton();
			callback?.Invoke();
		}, true);
		BaseTownScenePresenter.Instance._openTweenDoneEvent = null;
	}

	/// <summary>
	/// Same two-step flow as Mask, but the second mask goes on the upgrade button.
	/// </summary>
	private void UpgradeMask(TutorialButtonMaskSwitch button, string serif_facilityButton = "", string serif_upgradeButton = "", Action callback = null)
	{
		button.fukidashiText = serif_facilityButton;
		button.MaskOn(null, true);
		BaseTownScenePresenter.Instance._OnClickFacilityButton = delegate
		{
			TutorialMan.DisableSceneButton<BaseTownScenePresenter>(_upgradeButton.gameObject);
			BaseTownScenePresenter.Instance._openTweenDoneEvent = delegate
			{
				TutorialButtonMaskSwitch tutorialButtonMaskSwitch = _upgradeButton._button.gameObject.AddComponent<TutorialButtonMaskSwitch>();
				tutorialButtonMaskSwitch.fingerPos = TutorialFinger.Direction.Up;
				// The bubble position is set to Up only when upgrade text is given. Otherwise it
				// keeps the component's default.
				if (!string.IsNullOrEmpty(serif_upgradeButton))
				{
					tutorialButtonMaskSwitch.fukidashiPos = TutorialFinger.Direction.Up;
					tutorialButtonMaskSwitch.fukidashiText = serif_upgradeButton;
				}
				tutorialButtonMaskSwitch.MaskOn(delegate
				{
					CommonUIMan.i.AllEnableButton();
					callback?.Invoke();
				}, true);
				BaseTownScenePresenter.Instance._openTweenDoneEvent = null;
			};
		};
	}
}
