/*
 * Registers, in SetCallBack, the handlers behind the crew list popup's buttons and chara roots;
 * nothing in these lambdas runs until a tap or an _OnCheck call arrives. The left and right roots
 * drive the detail, lock, training and limit-break buttons, and the last two open merge-feed
 * selection, where auto-select can pick feed crew. Five slot buttons either place a pending chara
 * from m_charaRootArry3[0] or swap two slots of m_charaRootArry. Five presets are copied into the
 * PR_charaRootArry arrays, written to PlayerPrefs, and loaded back against the gear at Gearindex.
 * Instance fields such as PuriSelG, Selchara1 to Selchara5, Al, Al2 and the PuriLd counters carry
 * state between taps.
 */
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public partial class NewCharaListPopUpContents : MonoBehaviour, IEnhancedScrollerDelegate
{
	/// <summary>
	/// Only registers closures. Each lambda reads fields like _TCharaList, PuriSelG, Gearindex and
	/// the slot arrays when it is invoked, not when SetCallBack runs, so values changed after this
	/// call are the ones the handlers act on.
	/// </summary>
	private void SetCallBack()
	{
		// Both roots react to _OnCheck with the same two steps: run their own TweenPos with false,
		// then call UpdateMsgArrow. Keep the left and right versions in step when changing either.
		this._TCharaRootLeft._OnCheck = delegate()
		{
			this._TCharaRootLeft.GetComponent<TweenPos>().Run(false);
			this.UpdateMsgArrow();
		};
		// Right-root twin of the handler above; only the root whose TweenPos runs differs.
		this._TCharaRootRight._OnCheck = delegate()
		{
			this._TCharaRootRight.GetComponent<TweenPos>().Run(false);
			this.UpdateMsgArrow();
		};
		// The tutorial OK button uses SetOnClickNoTweenOnce, while the normal OK button below uses
		// SetOnClick; both paths end in OnClickOk.
		this._BtnTutorialOk._button.SetOnClickNoTweenOnce(null, delegate(object _)
		{
			Debug.Log("再戦を待つ！！");
			this.OnClickOk();
		}, false);
		// OnClickOk runs before ALOK and MDF are set to 1 and before _CharaMask moves to y 35, so
		// OnClickOk still sees the flags' earlier values. Moving the assignments above the call
		// would change what OnClickOk reads.
		this._BtnOk._button.SetOnClick(null, delegate(object _)
		{
			this.OnClickOk();
			ALOK = 1;
			MDF = 1;
			_CharaMask.transform.position = new Vector3(0, 35, 100);
		}, false, false);
		// _BtnLoope and _BtnLoopeHidden share this body: with a chara in the left root, PopUpMan
		// shows its detail and is handed a callback that calls SetSpineRef when PopUpMan invokes
		// it. An empty left root makes the tap do nothing.
		this._BtnLoope.SetOnClick(null, delegate (object _)
		{
			if (this._TCharaRootLeft._data != null)
			{
				TChara tchara = this._TCharaRootLeft._data;
                SingletonBehaviour<PopUpMan>.i.ShowCharaDetail(tchara, delegate ()
				{
					this.SetSpineRef();
				}, false);
			}
		}, false, false);
		// Same body as _BtnLoope, so a change to one handler should be copied to the other.
		this._BtnLoopeHidden.SetOnClick(null, delegate (object _)
		{
			if (this._TCharaRootLeft._data != null)
			{
				TChara tchara = this._TCharaRootLeft._data;
                SingletonBehaviour<PopUpMan>.i.ShowCharaDetail(tchara, delegate ()
				{
					this.SetSpineRef();
				}, false);
			}
		}, false, false);
		// Starts merge-feed selection for training. Find returns the first TChara with
		// _isSelected, and its _AttachedGear is read with no null check on the result, so a chara
		// must be selected in _TCharaList when this button is tapped.
		this._BtnTraining._button.SetOnClick(null, delegate(object _)
		{
			TChara selectedChara = this._TCharaList.Find((TChara c) => c._isSelected);
			// All five action buttons are hidden first. Only the expedition branch below brings
			// training and limit break back, so the lock and both detail buttons stay hidden even
			// when the handler returns early.
			this._BtnCharaLock.gameObject.SetActive(false);
			this._BtnLoope.gameObject.SetActive(false);
			this._BtnLoopeHidden.gameObject.SetActive(false);
			this._BtnTraining.gameObject.SetActive(false);
			this._BtnLimitBreak.gameObject.SetActive(false);
			// _CharaMask goes to y -33 when ALChara is 1 and to y 26 for any other value;
			// ALCharaSub is incremented on both paths. The expedition check comes afterwards, so
			// the mask move and the increment stay in effect even when training is refused.
			if (ALChara == 1)
            {
				_CharaMask.transform.position = new Vector3(0, -33, 100);
				ALCharaSub++;
			}
			else
            {
				_CharaMask.transform.position = new Vector3(0, 26, 100);
				ALCharaSub++;
			}
			// A selected chara whose attached gear is out on expedition cannot be trained: the
			// training and limit-break buttons return, a small popup explains the refusal, and the
			// handler stops before _Mode or ToClickedLimitBreakButton change.
			if (selectedChara._AttachedGear != null && selectedChara._AttachedGear.is_expedition)
            {
				this._BtnTraining.gameObject.SetActive(true);
				this._BtnLimitBreak.gameObject.SetActive(true);
				SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
				"確認",
				"遠征に出撃中のギア編成されている為、" + "\n" +"トレーニングをする事ができません",
				"確認",
				delegate (PopUpBase pop)
				{
					// Every popup in this method closes itself with the same 0.2 argument.
					pop.Close(0.2f);
				},
				null,
				null,
				false,
				PopUpMan.ConfirmationPopupSize.SMALL,
				0);
				return;
			}
			// _Mode is switched to select_merge_feed before selection opens.
			// ToClickedLimitBreakButton is false here and true in the limit-break handler, which
			// is the state that records which of the two buttons began the selection.
			this._Mode = Mode.select_merge_feed;
			ToClickedLimitBreakButton = false;
			// Unlike the limit-break handler, OpenFeedSelect is passed to CoroutineMngr.WaitUntil
			// with a condition that is already true; when it runs relative to the layout lines
			// below is decided by CoroutineMngr, not by this handler.
			CoroutineMngr.WaitUntil(() => true, delegate ()
			{
				this.OpenFeedSelect();
			});

			// The TrainingCenter individual tutorial hides _fingerOne once selection starts;
			// outside that tutorial the finger is left alone.
			if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.TrainingCenter) _fingerOne.gameObject.SetActive(false);

			// Sets up the two-root merge layout: ToSpineScaler(false, true), the right root shown
			// and emptied through SetMergeFeedRightChara(null), then the arrow and the right
			// message shown with the prompt to choose crew for the fusion.
			this.ToSpineScaler(false, true);
			this._TCharaRootRight.gameObject.SetActive(true);
			this.SetMergeFeedRightChara(null);
			this._GoArrow.SetActive(true);
			this._RightMsg.SetActive(true);
			this._RightMsg.GetComponent<UnityEngine.UI.Text>().text = "強化合成に参加する\nクルーを選択してください";
			// The scripted tutorial step runs only in the TrainingCenter tutorial while neither
			// _training nor _extend is set. _training is set by the auto-select confirmation
			// below, so once the player has confirmed there, later training taps skip this block.
			if ( (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.TrainingCenter) && !TutorialMan._training && !TutorialMan._extend)
			{
				// The hook is assigned on the CharaCellView type, not on an instance, so it is
				// shared by every cell view rather than only those of this popup.
				CharaCellView._OnCharaTweenDone = () => CharaMergeTutorialManager.CharaIcons();

			    // In the callback handed to Fukidashi, a TutorialButtonMaskSwitch is added to this
			    // popup's GameObject and aimed at the auto-select button, and TutorialMan disables
			    // the scene's buttons other than that one, which is then given a handler calling
			    // mask.Off.
			    Fukidashi("強化合成用アイテム\n「クルーエッセンス」を\n今回は用意したわ。\nこれで強化をしましょう。", () =>
			    {
			        var mask = gameObject.AddComponent<TutorialButtonMaskSwitch>();
			        mask.Set(TutorialFinger.Direction.Up, TutorialFinger.Direction.Down, false, "今回は自動で素材を設定してみて！");
			        mask.m_isOverlay = true;
			        mask.m_isNextButton = false;
			        mask.m_fingerPosOffset = new Vector2(60.0f, 100.0f);
			        TutorialMan.DisableSceneButton<NewCharaListPopUpContents>(_BtnAutoSelect._button.gameObject);
			        // The third SetOnClick argument is true here, while every other SetOnClick
			        // registration in this method passes false.
			        _BtnAutoSelect._button.SetOnClick(null, __ => mask.Off(), true, false);
			        mask.MaskOn(null, true);
			    });
			}
		}, false, false);
		// Same flow as the training handler, with three differences: ToClickedLimitBreakButton
		// becomes true, OpenFeedSelect is called directly, and there is no tutorial speech-bubble
		// step. The expedition check, mask move and button hiding are identical and should change
		// together.
		this._BtnLimitBreak._button.SetOnClick(null, delegate(object _)
		{
			// As in the training handler, the selected chara is dereferenced without a null check,
			// so one must be selected.
			TChara selectedChara = this._TCharaList.Find((TChara e) => e._isSelected);
			this._BtnCharaLock.gameObject.SetActive(false);
			this._BtnLoope.gameObject.SetActive(false);
			this._BtnLoopeHidden.gameObject.SetActive(false);
			this._BtnTraining.gameObject.SetActive(false);
			this._BtnLimitBreak.gameObject.SetActive(false);
			if (ALChara == 1)
			{
				_CharaMask.transform.position = new Vector3(0, -33, 100);
				ALCharaSub++;
			}
			else
			{
				_CharaMask.transform.position = new Vector3(0, 26, 100);
				ALCharaSub++;
			}
			// A chara on an expedition gear is refused here too, with the same popup text the
			// training handler uses.
			if (selectedChara._AttachedGear != null && selectedChara._AttachedGear.is_expedition)
			{
				this._BtnTraining.gameObject.SetActive(true);
				this._BtnLimitBreak.gameObject.SetActive(true);
				SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
				"確認",
				"遠征に出撃中のギア編成されている為、" + "\n" + "トレーニングをする事ができません",
				"確認",
				delegate (PopUpBase pop)
				{
					pop.Close(0.2f);
				},
				null,
				null,
				false,
				PopUpMan.ConfirmationPopupSize.SMALL,
				0);
				return;
			}
			// From here the layout steps match the training handler line for line, apart from the
			// direct OpenFeedSelect call.
			this._Mode = Mode.select_merge_feed;
			ToClickedLimitBreakButton = true;
			this.OpenFeedSelect();
			if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.TrainingCenter) _fingerOne.gameObject.SetActive(false);
			this.ToSpineScaler(false, true);
			this._TCharaRootRight.gameObject.SetActive(true);
			this.SetMergeFeedRightChara(null);
			this._GoArrow.SetActive(true);
			this._RightMsg.SetActive(true);
			this._RightMsg.GetComponent<UnityEngine.UI.Text>().text = "強化合成に参加する\nクルーを選択してください";
		}, false, false);
		// Auto-select only marks feed after the player answers yes. In the TrainingCenter tutorial
		// the finger is hidden and a bubble first tells the player to choose yes.
		this._BtnAutoSelect._button.SetOnClick(null, delegate (object _)
		{
			if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.TrainingCenter)
			{
				_fingerOne.gameObject.SetActive(false);
				Fukidashi("「はい」を選んでね。", () => { });
			}
			// The popup text lists the selection rule: rarity 3 or lower, no limit break, no
			// experience, not a limit-break target, up to ten crew, lowest rarity first.
			SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
				"確認",
				"レア度3以下、限突なし、経験値なし、限突対象外" + "\n" + "\n" + "上記条件のクルーを自動で10体まで、" + "\n" + "レア度が低いものから優先的に選択します。",
				"はい",
				delegate(PopUpBase pop)
				{
					pop.Close(0.2f);
					// The first yes during the TrainingCenter tutorial sets TutorialMan._training,
					// which moves the tutorial on to the decide prompt and also stops the training
					// handler's scripted step from running again.
					if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.TrainingCenter && !TutorialMan._training)
					{
						TutorialMan._training = true;
						OKFukidasi("「決定」を押して\n強化しましょう！", () => { });
					}
					// initTCharaList is called before filtering, so the candidate test below reads
					// the list as it stands after that call.
					this.initTCharaList();
					// Candidates are crew that are not on one of the player's gears, not already
					// chosen as merge feed or limit-break feed, unlocked, with Exp 0, Rank 1 and a
					// master rarity of 1, 2 or 3.
					List<TChara> charaList = this._TCharaList.FindAll(delegate (TChara c)
					{
						return !c._isAttachedOnMyGear && c._isSelectedAsMergeFeed == 0 && !c.New_isLimitBreakMergeFeed && !c._isLocked && c.Exp == 0 && c.Rank == 1 && (c._mChara.rarity == 1 || c._mChara.rarity == 2 || c._mChara.rarity == 3);
					});
					// OrderBy and OrderByDescending are both stable, so reversing first only
					// changes the order among candidates that share a master id; with distinct ids
					// the reversal has no effect on the result.
					charaList.Reverse();
					// The two ifs are mutually exclusive: sort setting 0 orders by master id
					// ascending and any other setting by id descending, before the rarity sort
					// that follows.
					if (this._SortFilterInfoList[0]._Selected == 0)
					{
						charaList = charaList.OrderBy(f => f._mChara.id).ToList();
					}
					if (this._SortFilterInfoList[0]._Selected != 0)
					{
						charaList = charaList.OrderByDescending(g => g._mChara.id).ToList();
					}
					// The rarity sort runs last and is stable, so rarity decides first and the id
					// order above breaks ties. Example with sort 0 and candidates (id 5, r1), (id
					// 2, r3), (id 9, r3): sorting by id gives 2, 5, 9, and sorting by rarity gives
					// 5, 2, 9.
					charaList = charaList.OrderBy(h => h._mChara.rarity).ToList();

					// The whole priority-ordered list is passed in; it is not shortened to ten
					// here, so any cap on how many crew are marked belongs to SelectCharaAuto.
					this.SelectCharaAuto(charaList);
					//JumpToDataIndex
					int firstFeedIndex = this._TCharaList.FindIndex(j => j._isSelectedAsMergeFeed != 0);
					// The jump happens only for lists longer than 25 and a sort setting other than
					// 1. Dividing by 5 turns a list index into a row, so index 37 gives row 7.
					// With no feed marked, -1 / 5 truncates to 0 in C#, and the scroller goes to
					// the first row.
					if (this._TCharaList.Count > 25 && this._SortFilterInfoList[0]._Selected != 1)
					{
						this._Scroller.JumpToDataIndex(firstFeedIndex / 5, EnhancedScroller.CellViewPositionEnum.After, true);
					}
				},
				"いいえ",
				delegate(PopUpBase pop)
				{
					// During the TrainingCenter tutorial the no answer does nothing and leaves the
					// popup open, so only yes can dismiss it; outside the tutorial no just closes
					// it without selecting anyone.
					if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.TrainingCenter)
					{
                    }
					else
					{
						pop.Close(0.2f);
					}
				},
				false,
				PopUpMan.ConfirmationPopupSize.SMALL,
				0);
		}, false, false);
		// Toggles the lock on the chara in the left root. While _firstTutorialStep is from 1 to 25
		// inclusive, the button is hidden instead and nothing is toggled.
		this._BtnCharaLock.SetOnClick(null, delegate(object _)
		{
			if ((int)TutorialMan._firstTutorialStep > 0 && (int)TutorialMan._firstTutorialStep < 26)
			{
				this._BtnCharaLock.gameObject.SetActive(false);
			}
			else if (i != null && this._TCharaRootLeft != null)
            {
				this._TCharaRootLeft._data._isLocked = !this._TCharaRootLeft._data._isLocked;
				this.SetLockIcon(this._TCharaRootLeft._data);
				i._Scroller.RefreshActiveCellViews();
            }
		}, false, false);
		// GarageScenePop is reset to 0 and PlayerPrefs is saved before OnEndEdit runs, so the
		// stored value is already written when OnEndEdit starts.
		this._BtnEnd.SetOnClick(null, delegate(object _)
		{
			PlayerPrefs.SetInt("GarageScenePop", 0);
			PlayerPrefs.Save();
			this.OnEndEdit();
		}, false, false);
		//クルー枠
		//クルー1

		this.chara1.SetOnClick(null, delegate(object _)
		{
			// The five slot buttons share this logic with their own slot index, 0 here. A chara
			// waiting in m_charaRootArry3[0] is placed into this slot, Al and Al2 are set to 1,
			// and the pending entry is cleared, so the next slot tap swaps instead of placing.
			if (this.m_charaRootArry3[0]._data != null)
            {
				this.m_charaRootArry[0]._data = this.m_charaRootArry3[0]._data;
				Al = 1;
				Al2 = 1;
				this.m_charaRootArry3[0]._data = null;
			}
			else
			{
				// With nothing pending, the tap marks this slot through its Selchara flag. If
				// another slot is already marked, the two swap and both flags return to 0.
				// Example: tap the fourth button, then this one; Selchara4 is 1, so slots 0 and 3
				// exchange charas. Tapping the same slot twice just leaves it marked.
				Selchara1 = 1;
				if (Selchara2 == 1)
                {
					// m_charaRootArry4 is scratch space: both values are copied out before being
					// written back crosswise, so neither is lost, and m_charaRootArry4 keeps the
					// pre-swap pair at those two indices afterwards.
					this.m_charaRootArry4[0]._data = this.m_charaRootArry[0]._data;
					this.m_charaRootArry4[1]._data = this.m_charaRootArry[1]._data;
					this.m_charaRootArry[0]._data = this.m_charaRootArry4[1]._data;
					this.m_charaRootArry[1]._data = this.m_charaRootArry4[0]._data;
					Selchara1 = 0;
					Selchara2 = 0;
					// Setchara5 is set to 1 after every swap in every slot handler, whichever pair
					// moved; only the placement branch sets Al and Al2.
					Setchara5 = 1;
				}
				// The handlers in this method never leave more than one Selchara flag at 1, so at
				// most one of these four checks can match on a given tap.
				if (Selchara3 == 1)
				{
					this.m_charaRootArry4[0]._data = this.m_charaRootArry[0]._data;
					this.m_charaRootArry4[2]._data = this.m_charaRootArry[2]._data;
					this.m_charaRootArry[0]._data = this.m_charaRootArry4[2]._data;
					this.m_charaRootArry[2]._data = this.m_charaRootArry4[0]._data;
					Selchara1 = 0;
					Selchara3 = 0;
					Setchara5 = 1;
				}
				if (Selchara4 == 1)
				{
					this.m_charaRootArry4[0]._data = this.m_charaRootArry[0]._data;
					this.m_charaRootArry4[3]._data = this.m_charaRootArry[3]._data;
					this.m_charaRootArry[0]._data = this.m_charaRootArry4[3]._data;
					this.m_charaRootArry[3]._data = this.m_charaRootArry4[0]._data;
					Selchara1 = 0;
					Selchara4 = 0;
					Setchara5 = 1;
				}
				if (Selchara5 == 1)
				{
					this.m_charaRootArry4[0]._data = this.m_charaRootArry[0]._data;
					this.m_charaRootArry4[4]._data = this.m_charaRootArry[4]._data;
					this.m_charaRootArry[0]._data = this.m_charaRootArry4[4]._data;
					this.m_charaRootArry[4]._data = this.m_charaRootArry4[0]._data;
					Selchara1 = 0;
					Selchara5 = 0;
					Setchara5 = 1;
				}
			}
		}, false, false);
		//クルー2
		this.chara2.SetOnClick(null, delegate(object _)
		{
			// Slot index 1, marked with Selchara2; otherwise the same place-or-swap logic as the
			// first slot button.
			if (this.m_charaRootArry3[0]._data != null)
			{
				this.m_charaRootArry[1]._data = this.m_charaRootArry3[0]._data;
				Al = 1;
				Al2 = 1;
				this.m_charaRootArry3[0]._data = null;
			}
			else
			{
				// Example: with Selchara5 already 1, tapping here swaps slots 1 and 4 and clears
				// both flags; with no flag set, slot 1 simply stays marked.
				Selchara2 = 1;
				if (Selchara1 == 1)
				{
					this.m_charaRootArry4[1]._data = this.m_charaRootArry[1]._data;
					this.m_charaRootArry4[0]._data = this.m_charaRootArry[0]._data;
					this.m_charaRootArry[1]._data = this.m_charaRootArry4[0]._data;
					this.m_charaRootArry[0]._data = this.m_charaRootArry4[1]._data;
					Selchara2 = 0;
					Selchara1 = 0;
					Setchara5 = 1;
				}
				if (Selchara3 == 1)
				{
					this.m_charaRootArry4[1]._data = this.m_charaRootArry[1]._data;
					this.m_charaRootArry4[2]._data = this.m_charaRootArry[2]._data;
					this.m_charaRootArry[1]._data = this.m_charaRootArry4[2]._data;
					this.m_charaRootArry[2]._data = this.m_charaRootArry4[1]._data;
					Selchara2 = 0;
					Selchara3 = 0;
					Setchara5 = 1;
				}
				if (Selchara4 == 1)
				{
					this.m_charaRootArry4[1]._data = this.m_charaRootArry[1]._data;
					this.m_charaRootArry4[3]._data = this.m_charaRootArry[3]._data;
					this.m_charaRootArry[1]._data = this.m_charaRootArry4[3]._data;
					this.m_charaRootArry[3]._data = this.m_charaRootArry4[1]._data;
					Selchara2 = 0;
					Selchara4 = 0;
					Setchara5 = 1;
				}
				if (Selchara5 == 1)
				{
					this.m_charaRootArry4[1]._data = this.m_charaRootArry[1]._data;
					this.m_charaRootArry4[4]._data = this.m_charaRootArry[4]._data;
					this.m_charaRootArry[1]._data = this.m_charaRootArry4[4]._data;
					this.m_charaRootArry[4]._data = this.m_charaRootArry4[1]._data;
					Selchara2 = 0;
					Selchara5 = 0;
					Setchara5 = 1;
				}
			}
		}, false, false);
		//クルー3
		this.chara3.SetOnClick(null, delegate(object _)
		{
			// Slot index 2, marked with Selchara3; a pending chara from m_charaRootArry3[0] is
			// placed here exactly as in the other slot handlers.
			if (this.m_charaRootArry3[0]._data != null)
			{
				this.m_charaRootArry[2]._data = this.m_charaRootArry3[0]._data;
				Al = 1;
				Al2 = 1;
				this.m_charaRootArry3[0]._data = null;
			}
			else
			{
				// Example: with Selchara1 set, this tap exchanges slots 2 and 0, writing both
				// through m_charaRootArry4 first.
				Selchara3 = 1;
				if (Selchara1 == 1)
				{
					this.m_charaRootArry4[2]._data = this.m_charaRootArry[2]._data;
					this.m_charaRootArry4[0]._data = this.m_charaRootArry[0]._data;
					this.m_charaRootArry[2]._data = this.m_charaRootArry4[0]._data;
					this.m_charaRootArry[0]._data = this.m_charaRootArry4[2]._data;
					Selchara3 = 0;
					Selchara1 = 0;
					Setchara5 = 1;
				}
				if (Selchara2 == 1)
				{
					this.m_charaRootArry4[2]._data = this.m_charaRootArry[2]._data;
					this.m_charaRootArry4[1]._data = this.m_charaRootArry[1]._data;
					this.m_charaRootArry[2]._data = this.m_charaRootArry4[1]._data;
					this.m_charaRootArry[1]._data = this.m_charaRootArry4[2]._data;
					Selchara3 = 0;
					Selchara2 = 0;
					Setchara5 = 1;
				}
				if (Selchara4 == 1)
				{
					this.m_charaRootArry4[2]._data = this.m_charaRootArry[2]._data;
					this.m_charaRootArry4[3]._data = this.m_charaRootArry[3]._data;
					this.m_charaRootArry[2]._data = this.m_charaRootArry4[3]._data;
					this.m_charaRootArry[3]._data = this.m_charaRootArry4[2]._data;
					Selchara3 = 0;
					Selchara4 = 0;
					Setchara5 = 1;
				}
				if (Selchara5 == 1)
				{
					this.m_charaRootArry4[2]._data = this.m_charaRootArry[2]._data;
					this.m_charaRootArry4[4]._data = this.m_charaRootArry[4]._data;
					this.m_charaRootArry[2]._data = this.m_charaRootArry4[4]._data;
					this.m_charaRootArry[4]._data = this.m_charaRootArry4[2]._data;
					Selchara3 = 0;
					Selchara5 = 0;
					Setchara5 = 1;
				}
			}
		}, false, false);
		//クルー4
		this.chara4.SetOnClick(null, delegate(object _)
		{
			// Slot index 3, marked with Selchara4; the same placement and swap rules apply.
			if (this.m_charaRootArry3[0]._data != null)
			{
				this.m_charaRootArry[3]._data = this.m_charaRootArry3[0]._data;
				Al = 1;
				Al2 = 1;
				this.m_charaRootArry3[0]._data = null;
			}
			else
			{
				Selchara4 = 1;
				// Example: with Selchara2 already 1, tapping here swaps slots 3 and 1, resets
				// Selchara4 and Selchara2 to 0 and sets Setchara5.
				if (Selchara1 == 1)
				{
					this.m_charaRootArry4[3]._data = this.m_charaRootArry[3]._data;
					this.m_charaRootArry4[0]._data = this.m_charaRootArry[0]._data;
					this.m_charaRootArry[3]._data = this.m_charaRootArry4[0]._data;
					this.m_charaRootArry[0]._data = this.m_charaRootArry4[3]._data;
					Selchara4 = 0;
					Selchara1 = 0;
					Setchara5 = 1;
				}
				if (Selchara2 == 1)
				{
					this.m_charaRootArry4[3]._data = this.m_charaRootArry[3]._data;
					this.m_charaRootArry4[1]._data = this.m_charaRootArry[1]._data;
					this.m_charaRootArry[3]._data = this.m_charaRootArry4[1]._data;
					this.m_charaRootArry[1]._data = this.m_charaRootArry4[3]._data;
					Selchara4 = 0;
					Selchara2 = 0;
					Setchara5 = 1;
				}
				if (Selchara3 == 1)
				{
					this.m_charaRootArry4[3]._data = this.m_charaRootArry[3]._data;
					this.m_charaRootArry4[2]._data = this.m_charaRootArry[2]._data;
					this.m_charaRootArry[3]._data = this.m_charaRootArry4[2]._data;
					this.m_charaRootArry[2]._data = this.m_charaRootArry4[3]._data;
					Selchara4 = 0;
					Selchara3 = 0;
					Setchara5 = 1;
				}
				if (Selchara5 == 1)
				{
					this.m_charaRootArry4[3]._data = this.m_charaRootArry[3]._data;
					this.m_charaRootArry4[4]._data = this.m_charaRootArry[4]._data;
					this.m_charaRootArry[3]._data = this.m_charaRootArry4[4]._data;
					this.m_charaRootArry[4]._data = this.m_charaRootArry4[3]._data;
					Selchara4 = 0;
					Selchara5 = 0;
					Setchara5 = 1;
				}
			}
		}, false, false);
		//クルー5
		this.chara5.SetOnClick(null, delegate(object _)
		{
			// Slot index 4, the last slot, marked with Selchara5.
			if (this.m_charaRootArry3[0]._data != null)
			{
				this.m_charaRootArry[4]._data = this.m_charaRootArry3[0]._data;
				Al = 1;
				Al2 = 1;
				this.m_charaRootArry3[0]._data = null;
			}
			else
			{
				// Example: tapping the first button and then this one swaps slots 4 and 0, since
				// Selchara1 is found set here.
				Selchara5 = 1;
				if (Selchara1 == 1)
				{
					this.m_charaRootArry4[4]._data = this.m_charaRootArry[4]._data;
					this.m_charaRootArry4[0]._data = this.m_charaRootArry[0]._data;
					this.m_charaRootArry[4]._data = this.m_charaRootArry4[0]._data;
					this.m_charaRootArry[0]._data = this.m_charaRootArry4[4]._data;
					Selchara5 = 0;
					Selchara1 = 0;
					Setchara5 = 1;
				}
				if (Selchara2 == 1)
				{
					this.m_charaRootArry4[4]._data = this.m_charaRootArry[4]._data;
					this.m_charaRootArry4[1]._data = this.m_charaRootArry[1]._data;
					this.m_charaRootArry[4]._data = this.m_charaRootArry4[1]._data;
					this.m_charaRootArry[1]._data = this.m_charaRootArry4[4]._data;
					Selchara5 = 0;
					Selchara2 = 0;
					Setchara5 = 1;
				}
				if (Selchara3 == 1)
				{
					this.m_charaRootArry4[4]._data = this.m_charaRootArry[4]._data;
					this.m_charaRootArry4[2]._data = this.m_charaRootArry[2]._data;
					this.m_charaRootArry[4]._data = this.m_charaRootArry4[2]._data;
					this.m_charaRootArry[2]._data = this.m_charaRootArry4[4]._data;
					Selchara5 = 0;
					Selchara3 = 0;
					Setchara5 = 1;
				}
				if (Selchara4 == 1)
				{
					this.m_charaRootArry4[4]._data = this.m_charaRootArry[4]._data;
					this.m_charaRootArry4[3]._data = this.m_charaRootArry[3]._data;
					this.m_charaRootArry[4]._data = this.m_charaRootArry4[3]._data;
					this.m_charaRootArry[3]._data = this.m_charaRootArry4[4]._data;
					Selchara5 = 0;
					Selchara4 = 0;
					Setchara5 = 1;
				}
			}
		}, false, false);
		//クルー全て降ろす
		this.CharaAllNo.SetOnClick(null, delegate(object _)
		{
			// Removing the crew needs a yes first. For the main gear at Gearindex, slot 0 is kept,
			// slots 1 to 4 are emptied and a second popup reports it; any other gear has all five
			// slots emptied.
			SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
				"確認",
				"全クルーを降ろしてもよろしいですか？",
				"はい",
				delegate (PopUpBase ok)
				{
					// Player.Instance.Gears[Gearindex] is the gear being edited; its _isMainGear
					// decides whether slot 0 survives the clear.
					if (Player.Instance.Gears[Gearindex]._isMainGear)
                    {
						for (int i = 1; i < 5; i++)
						{
							if(this.m_charaRootArry[i]._data != null)
							{
								this.m_charaRootArry[i]._data = null;
							}
							this.m_charaRootArry[i]._data = null;
						}
						SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
							"確認",
							"メインギアのため、メイン以外のクルーを降ろしました",
							"確認",
							delegate (PopUpBase pop)
							{
								pop.Close(0.2f);
							},
							null,
							null,
							false,
							PopUpMan.ConfirmationPopupSize.SMALL,
							0);
					}
					else
                    {
						// A gear that is not the main gear loses every slot, index 0 included.
						for (int i = 0; i < 5; i++)
						{
							if (this.m_charaRootArry[i]._data != null)
							{
								this.m_charaRootArry[i]._data = null;
							}
							this.m_charaRootArry[i]._data = null;
						}
					}
					// Al and Al2 are set to 1 as in the slot-placement path, and the clear-all
					// button is made non-interactable after it has been used.
					Al = 1;
					Al2 = 1;
					this.CharaAllNo.interactable = false;
					ok.Close(0.2f);
				},
				"いいえ",
				delegate (PopUpBase ng)
				{
					ng.Close(0.2f);
				},
				false,
				PopUpMan.ConfirmationPopupSize.SMALL,
				0);
		}, false, false);
		//プリセット機能
		this.CharaPuri.SetOnClick(null, delegate (object _){
			// Open and close pass the same false flag and 0.25 argument to their MovePresetGroup
			// methods.
			this.MovePresetGroup(false, 0.25f);
		}, false, false);
		this.CharaPuriClose.SetOnClick(null, delegate (object _){
			this.MovePresetGroupClose(false, 0.25f);
		}, false, false);
		// Each preset button stores its number, 1 to 5, in PuriSelG, which the save and load
		// handlers switch on, and shows only its own PuriE marker.
		this.PuriG1.SetOnClick(null, delegate (object _) {
			PuriSelG = 1;
			this.PuriE1.gameObject.SetActive(true);
			this.PuriE2.gameObject.SetActive(false);
			this.PuriE3.gameObject.SetActive(false);
			this.PuriE4.gameObject.SetActive(false);
			this.PuriE5.gameObject.SetActive(false);
		}, false, false);
		this.PuriG2.SetOnClick(null, delegate (object _) {
			PuriSelG = 2;
			this.PuriE1.gameObject.SetActive(false);
			this.PuriE2.gameObject.SetActive(true);
			this.PuriE3.gameObject.SetActive(false);
			this.PuriE4.gameObject.SetActive(false);
			this.PuriE5.gameObject.SetActive(false);
		}, false, false);
		this.PuriG3.SetOnClick(null, delegate (object _) {
			PuriSelG = 3;
			this.PuriE1.gameObject.SetActive(false);
			this.PuriE2.gameObject.SetActive(false);
			this.PuriE3.gameObject.SetActive(true);
			this.PuriE4.gameObject.SetActive(false);
			this.PuriE5.gameObject.SetActive(false);
		}, false, false);
		this.PuriG4.SetOnClick(null, delegate (object _) {
			PuriSelG = 4;
			this.PuriE1.gameObject.SetActive(false);
			this.PuriE2.gameObject.SetActive(false);
			this.PuriE3.gameObject.SetActive(false);
			this.PuriE4.gameObject.SetActive(true);
			this.PuriE5.gameObject.SetActive(false);
		}, false, false);
		// Preset 5 follows the same pattern; adding a sixth preset would need a new marker here
		// and a new case in both switches below.
		this.PuriG5.SetOnClick(null, delegate (object _) {
			PuriSelG = 5;
			this.PuriE1.gameObject.SetActive(false);
			this.PuriE2.gameObject.SetActive(false);
			this.PuriE3.gameObject.SetActive(false);
			this.PuriE4.gameObject.SetActive(false);
			this.PuriE5.gameObject.SetActive(true);
		}, false, false);
		this.CharaPuriSv.SetOnClick(null, delegate (object _){
			// _SaveCharas is replaced with a new, empty list on every save, before the switch, so
			// it never keeps crew from an earlier save.
			this._SaveCharas = new List<TChara>();
			//保存処理
			//1つ目
			switch (this.PuriSelG) {
			// Preset 1: each slot is copied into PR_charaRootArry, with empty slots copied as
			// null. Only non-null charas are added to _SaveCharas, so its indices do not follow
			// slot numbers: slots holding A, nothing, B give a list of A then B.
			case 1:
				for (int i = 0; i < 5; i++)
			    {
				    if(this.m_charaRootArry[i]._data != null)
				    {
					    this.PR_charaRootArry[i]._data = this.m_charaRootArry[i]._data;
					    this._SaveCharas.Add(this.PR_charaRootArry[i]._data);
				    }
				    else
				    {
					    this.PR_charaRootArry[i]._data = null;
				    }
			    }
			    // Each slot's uId is stored as text under its own key, and an empty slot is stored
			    // as the literal text null rather than removing the key.
			    if (this.m_charaRootArry[0]._data == null) 
			    {
					string d = "null";
					// Slot 0 of preset 1 uses the key held in SCI, while slots 1 to 4 use the
					// literals SCI1 to SCI4.
					PlayerPrefs.SetString(SCI, d);
				}
			    else
			    {
					string ss = this.m_charaRootArry[0]._data.uId.ToString();
				    PlayerPrefs.SetString(SCI, ss);
			    }
			    if (this.m_charaRootArry[1]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI1", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[1]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI1", ss);
			    }
			    if (this.m_charaRootArry[2]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI2", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[2]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI2", ss);
			    }
			    if (this.m_charaRootArry[3]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI3", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[3]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI3", ss);
			    }
			    if (this.m_charaRootArry[4]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI4", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[4]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI4", ss);
			    }
				break;
			//2つ目
			case 2:
				// Preset 2 repeats preset 1 with PR_charaRootArry2 and keys ending in b: SCIb for
				// slot 0 and SCI1b to SCI4b for the others.
				for (int i = 0; i < 5; i++)
			    {
				    if(this.m_charaRootArry[i]._data != null)
				    {
					    this.PR_charaRootArry2[i]._data = this.m_charaRootArry[i]._data;
					    this._SaveCharas.Add(this.PR_charaRootArry2[i]._data);
				    }
				    else
				    {
					    this.PR_charaRootArry2[i]._data = null;
				    }
			    }
			    if (this.m_charaRootArry[0]._data == null) 
			    {
					string d = "null";
					PlayerPrefs.SetString("SCIb", d);
				}
			    else
			    {
					string ss = this.m_charaRootArry[0]._data.uId.ToString();
				    PlayerPrefs.SetString("SCIb", ss);
			    }
			    if (this.m_charaRootArry[1]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI1b", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[1]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI1b", ss);
			    }
			    if (this.m_charaRootArry[2]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI2b", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[2]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI2b", ss);
			    }
			    if (this.m_charaRootArry[3]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI3b", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[3]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI3b", ss);
			    }
			    if (this.m_charaRootArry[4]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI4b", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[4]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI4b", ss);
			    }
				break;
			//3つ目
			case 3:
				// Preset 3 uses PR_charaRootArry3 and keys ending in c; for example, slot 2 is
				// stored under SCI2c.
				for (int i = 0; i < 5; i++)
			    {
				    if(this.m_charaRootArry[i]._data != null)
				    {
					    this.PR_charaRootArry3[i]._data = this.m_charaRootArry[i]._data;
					    this._SaveCharas.Add(this.PR_charaRootArry3[i]._data);
				    }
				    else
				    {
					    this.PR_charaRootArry3[i]._data = null;
				    }
			    }
			    if (this.m_charaRootArry[0]._data == null) 
			    {
					string d = "null";
					PlayerPrefs.SetString("SCIc", d);
				}
			    else
			    {
					string ss = this.m_charaRootArry[0]._data.uId.ToString();
				    PlayerPrefs.SetString("SCIc", ss);
			    }
			    if (this.m_charaRootArry[1]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI1c", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[1]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI1c", ss);
			    }
			    if (this.m_charaRootArry[2]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI2c", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[2]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI2c", ss);
			    }
			    if (this.m_charaRootArry[3]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI3c", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[3]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI3c", ss);
			    }
			    if (this.m_charaRootArry[4]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI4c", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[4]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI4c", ss);
			    }
				break;
			//4つ目
			case 4:
				// Preset 4 uses PR_charaRootArry4 and keys ending in d, so slot 0 lands under
				// SCId.
				for (int i = 0; i < 5; i++)
			    {
				    if(this.m_charaRootArry[i]._data != null)
				    {
					    this.PR_charaRootArry4[i]._data = this.m_charaRootArry[i]._data;
					    this._SaveCharas.Add(this.PR_charaRootArry4[i]._data);
				    }
				    else
				    {
					    this.PR_charaRootArry4[i]._data = null;
				    }
			    }
			    if (this.m_charaRootArry[0]._data == null) 
			    {
					string d = "null";
					PlayerPrefs.SetString("SCId", d);
				}
			    else
			    {
					string ss = this.m_charaRootArry[0]._data.uId.ToString();
				    PlayerPrefs.SetString("SCId", ss);
			    }
			    if (this.m_charaRootArry[1]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI1d", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[1]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI1d", ss);
			    }
			    if (this.m_charaRootArry[2]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI2d", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[2]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI2d", ss);
			    }
			    if (this.m_charaRootArry[3]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI3d", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[3]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI3d", ss);
			    }
			    if (this.m_charaRootArry[4]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI4d", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[4]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI4d", ss);
			    }
				break;
			//5つ目
			case 5:
				// Preset 5 uses PR_charaRootArry5 and keys ending in e, from SCIe to SCI4e.
				for (int i = 0; i < 5; i++)
			    {
				    if(this.m_charaRootArry[i]._data != null)
				    {
					    this.PR_charaRootArry5[i]._data = this.m_charaRootArry[i]._data;
					    this._SaveCharas.Add(this.PR_charaRootArry5[i]._data);
				    }
				    else
				    {
					    this.PR_charaRootArry5[i]._data = null;
				    }
			    }
			    if (this.m_charaRootArry[0]._data == null) 
			    {
					string d = "null";
					PlayerPrefs.SetString("SCIe", d);
				}
			    else
			    {
					string ss = this.m_charaRootArry[0]._data.uId.ToString();
				    PlayerPrefs.SetString("SCIe", ss);
			    }
			    if (this.m_charaRootArry[1]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI1e", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[1]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI1e", ss);
			    }
			    if (this.m_charaRootArry[2]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI2e", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[2]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI2e", ss);
			    }
			    if (this.m_charaRootArry[3]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI3e", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[3]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI3e", ss);
			    }
			    if (this.m_charaRootArry[4]._data == null) 
			    {
					string s = "null";
					PlayerPrefs.SetString("SCI4e", s);
			    }
			    else
			    {
					string ss = this.m_charaRootArry[4]._data.uId.ToString();
				    PlayerPrefs.SetString("SCI4e", ss);
			    }
				break;
			// A PuriSelG outside 1 to 5 copies and writes nothing, though _SaveCharas has already
			// been emptied.
			default:
				break;
			}
			// A single Save after the switch writes whichever keys this tap set.
			PlayerPrefs.Save();
		}, false, false);
		this.CharaPuriLd.SetOnClick(null, delegate (object _){
			// The load counters are zeroed on every tap. PuriLdPopflg counts preset crew riding
			// another gear, PuriLdSetflg to PuriLdSetflg3 mark slots 0 to 3 as filled during this
			// pass, and PuriLdSetflgMain counts empty preset slots on the main gear.
			PuriLdPopflg = 0;
			PuriLdSetflg = 0;
			PuriLdSetflg1 = 0;
			PuriLdSetflg2 = 0;
			PuriLdSetflg3 = 0;
			PuriLdSetflgMain = 0;
			switch (this.PuriSelG) {
			case 1:
			// Slots are handled from 0 to 4, and the order matters. A chara already sitting at a
			// later position of this gear has that slot cleared outright, because the loop will
			// refill it. One at an earlier position clears that slot only while its PuriLdSetflg
			// flag is still 0.
			for (int i = 0; i < 5; i++)
			    {
				    if(this.PR_charaRootArry[i]._data != null)
				    {
						// Preset crew not attached to any of the player's gears go straight into
						// slot i. Attached ones are compared with AttachCharaEx of the gear at
						// Gearindex to find whether, and where, they already ride this gear.
						if(this.PR_charaRootArry[i]._data._isAttachedOnMyGear == true)
						{
							switch(i)
							{
								case 0:
									// Slot 0: a match at position 0 stays where it is. A match at
									// position j empties slot j and moves the chara to slot 0, so
									// it is not shown twice. For example, X at position 2 empties
									// slot 2 and goes to slot 0.
									if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										this.m_charaRootArry[0]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg = 1;
									}
									else
									{
										// No match means the chara is attached to some other gear:
										// the slot is left empty and PuriLdPopflg grows by one.
										this.m_charaRootArry[0]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 1:
									if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										// Position 0 comes before slot 1, so slot 0 is emptied
										// only while PuriLdSetflg is still 0; otherwise a chara
										// placed there earlier in this pass would be wiped.
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										this.m_charaRootArry[1]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg1 = 1;
									}
									else
									{
										this.m_charaRootArry[1]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 2:
									// For slot 2, positions 0 and 1 are guarded by their flags and
									// positions 3 and 4 are emptied outright. Example: preset slot
									// 2 holds X found at position 1; if slot 1 was already filled
									// in this pass, PuriLdSetflg1 is 1 and slot 1 keeps its chara.
									if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg2 = 1;
									}
									else
									{
										this.m_charaRootArry[2]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 3:
								    if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										if(PuriLdSetflg2 == 0)this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry[i]._data;
										PuriLdSetflg3 = 1;
									}
									else
									{
										this.m_charaRootArry[3]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								// Slot 4 is handled last, so its branches set no flag; all four
								// earlier positions are guarded.
								case 4:
									if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										// Slot 0 is emptied here only while PuriLdSetflg is 0, the
										// same guard the other slots use for position 0.
										this.m_charaRootArry[4]._data = this.PR_charaRootArry[i]._data;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry[i]._data;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										if(PuriLdSetflg2 == 0)this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry[i]._data;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										if(PuriLdSetflg3 == 0)this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry[i]._data;
									}
									else if(this.PR_charaRootArry[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = this.PR_charaRootArry[i]._data;
									}
									else
									{
										this.m_charaRootArry[4]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								default:
									break;
							}
						}
						else
						{
							// PuriLdSetflg is set to 1 here whatever i is, so a free chara placed
							// in any slot also stops later iterations from emptying slot 0 through
							// the position-0 guard.
							this.m_charaRootArry[i]._data = this.PR_charaRootArry[i]._data;
							PuriLdSetflg = 1;
						}
					}
				    else
				    {
						// An empty preset slot empties slot i. On the main gear each such slot
						// adds one to PuriLdSetflgMain, so the count reaches 5 only when the
						// preset holds no crew at all.
						if(Player.Instance.Gears[Gearindex]._isMainGear)
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry[i]._data;
							PuriLdSetflgMain = PuriLdSetflgMain + 1;
						}
						else
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry[i]._data;
						}
					}
			}
				break;
			//2つ目
			case 2:
				// Preset 2 repeats the preset 1 load with PR_charaRootArry2 as the source; the
				// case bodies are otherwise identical, so a change to one preset's load must be
				// repeated in all five.
				for (int i = 0; i < 5; i++)
			    {
				    if(this.PR_charaRootArry2[i]._data != null)
				    {
						if(this.PR_charaRootArry2[i]._data._isAttachedOnMyGear == true)
						{
							switch(i)
							{
								case 0:
									if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										this.m_charaRootArry[0]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg = 1;
									}
									else
									{
										this.m_charaRootArry[0]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 1:
									if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										// Example: preset slot 1 holds X found at position 0, and
										// slot 0 was not filled earlier in this pass; slot 0 is
										// emptied, X goes to slot 1, and PuriLdSetflg1 is set.
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										this.m_charaRootArry[1]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg1 = 1;
									}
									else
									{
										this.m_charaRootArry[1]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 2:
									if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg2 = 1;
									}
									else
									{
										this.m_charaRootArry[2]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 3:
								    if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										// Example: preset slot 3 holds X at position 0 while
										// PuriLdSetflg is still 0; slot 0 is emptied and X goes to
										// slot 3, so X appears once.
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										if(PuriLdSetflg2 == 0)this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry2[i]._data;
										PuriLdSetflg3 = 1;
									}
									else
									{
										this.m_charaRootArry[3]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 4:
									if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry2[i]._data;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry2[i]._data;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										if(PuriLdSetflg2 == 0)this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry2[i]._data;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										if(PuriLdSetflg3 == 0)this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry2[i]._data;
									}
									else if(this.PR_charaRootArry2[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = this.PR_charaRootArry2[i]._data;
									}
									else
									{
										this.m_charaRootArry[4]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								default:
									break;
							}
						}
						else
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry2[i]._data;
							PuriLdSetflg = 1;
						}
					}
					else
					{
						if(Player.Instance.Gears[Gearindex]._isMainGear)
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry2[i]._data;
							PuriLdSetflgMain = PuriLdSetflgMain + 1;
						}
						else
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry2[i]._data;
						}
					}
			    }
				break;
			//3つ目
			case 3:
				// Preset 3 runs the same load against PR_charaRootArry3.
				for (int i = 0; i < 5; i++)
			    {
				    if(this.PR_charaRootArry3[i]._data != null)
				    {
						if(this.PR_charaRootArry3[i]._data._isAttachedOnMyGear == true)
						{
							switch(i)
							{
								case 0:
									if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										this.m_charaRootArry[0]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg = 1;
									}
									else
									{
										this.m_charaRootArry[0]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								// Slot 1 guards position 0 with PuriLdSetflg and empties positions
								// 2 to 4 outright before taking the chara.
								case 1:
									if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										this.m_charaRootArry[1]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg1 = 1;
									}
									else
									{
										this.m_charaRootArry[1]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 2:
									if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg2 = 1;
									}
									else
									{
										this.m_charaRootArry[2]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 3:
								    if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										if(PuriLdSetflg2 == 0)this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry3[i]._data;
										PuriLdSetflg3 = 1;
									}
									else
									{
										this.m_charaRootArry[3]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 4:
									// As in every preset, the slot-4 branches guard all four
									// earlier positions and set no flag.
									if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry3[i]._data;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry3[i]._data;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										if(PuriLdSetflg2 == 0)this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry3[i]._data;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										if(PuriLdSetflg3 == 0)this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry3[i]._data;
									}
									else if(this.PR_charaRootArry3[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = this.PR_charaRootArry3[i]._data;
									}
									else
									{
										this.m_charaRootArry[4]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								default:
									break;
							}
						}
						else
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry3[i]._data;
							PuriLdSetflg = 1;
						}
					}
				    else
				    {
						if(Player.Instance.Gears[Gearindex]._isMainGear)
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry3[i]._data;
							PuriLdSetflgMain = PuriLdSetflgMain + 1;
						}
						else
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry3[i]._data;
						}
					}
			    }
				break;
			//4つ目
			case 4:
				// Preset 4 runs the same load against PR_charaRootArry4.
				for (int i = 0; i < 5; i++)
			    {
				    if(this.PR_charaRootArry4[i]._data != null)
				    {
						if(this.PR_charaRootArry4[i]._data._isAttachedOnMyGear == true)
						{
							switch(i)
							{
								case 0:
									if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										this.m_charaRootArry[0]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg = 1;
									}
									else
									{
										this.m_charaRootArry[0]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 1:
									if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										this.m_charaRootArry[1]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg1 = 1;
									}
									else
									{
										this.m_charaRootArry[1]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								// Slot 2 in preset 4 follows the same rule: earlier positions
								// guarded, later ones emptied outright.
								case 2:
									if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg2 = 1;
									}
									else
									{
										this.m_charaRootArry[2]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 3:
								    if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										if(PuriLdSetflg2 == 0)this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry4[i]._data;
										PuriLdSetflg3 = 1;
									}
									else
									{
										this.m_charaRootArry[3]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 4:
									if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry4[i]._data;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry4[i]._data;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										if(PuriLdSetflg2 == 0)this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry4[i]._data;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										if(PuriLdSetflg3 == 0)this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry4[i]._data;
									}
									else if(this.PR_charaRootArry4[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = this.PR_charaRootArry4[i]._data;
									}
									else
									{
										this.m_charaRootArry[4]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								default:
									break;
							}
						}
						else
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry4[i]._data;
							PuriLdSetflg = 1;
						}
					}
				    else
				    {
						if(Player.Instance.Gears[Gearindex]._isMainGear)
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry4[i]._data;
							PuriLdSetflgMain = PuriLdSetflgMain + 1;
						}
						else
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry4[i]._data;
						}
					}
			    }
				break;
			//5つ目
			case 5:
				// Preset 5 runs the same load against PR_charaRootArry5.
				for (int i = 0; i < 5; i++)
			    {
				    if(this.PR_charaRootArry5[i]._data != null)
				    {
						if(this.PR_charaRootArry5[i]._data._isAttachedOnMyGear == true)
						{
							switch(i)
							{
								case 0:
									if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										this.m_charaRootArry[0]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[0]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg = 1;
									}
									else
									{
										this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[0]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 1:
									if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										this.m_charaRootArry[1]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg1 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[1]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg1 = 1;
									}
									else
									{
										this.m_charaRootArry[1]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 2:
									if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										this.m_charaRootArry[2]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg2 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[2]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg2 = 1;
									}
									else
									{
										this.m_charaRootArry[2]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								// Example: preset slot 3 holds X at position 4; slot 4 is emptied
								// without a guard, since the loop refills it on the next
								// iteration.
								case 3:
								    if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										if(PuriLdSetflg2 == 0)this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										this.m_charaRootArry[3]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg3 = 1;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = null;
										this.m_charaRootArry[3]._data = this.PR_charaRootArry5[i]._data;
										PuriLdSetflg3 = 1;
									}
									else
									{
										this.m_charaRootArry[3]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								case 4:
									if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[0])
									{
										if(PuriLdSetflg == 0)this.m_charaRootArry[0]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry5[i]._data;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[1])
									{
										if(PuriLdSetflg1 == 0)this.m_charaRootArry[1]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry5[i]._data;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[2])
									{
										if(PuriLdSetflg2 == 0)this.m_charaRootArry[2]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry5[i]._data;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[3])
									{
										if(PuriLdSetflg3 == 0)this.m_charaRootArry[3]._data = null;
										this.m_charaRootArry[4]._data = this.PR_charaRootArry5[i]._data;
									}
									else if(this.PR_charaRootArry5[i]._data == Player.Instance.Gears[Gearindex].AttachCharaEx[4])
									{
										this.m_charaRootArry[4]._data = this.PR_charaRootArry5[i]._data;
									}
									else
									{
										this.m_charaRootArry[4]._data = null;
										PuriLdPopflg = PuriLdPopflg + 1;
									}
									break;
								default:
									break;
							}
						}
						else
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry5[i]._data;
							PuriLdSetflg = 1;
						}
					}
					else
					{
						if(Player.Instance.Gears[Gearindex]._isMainGear)
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry5[i]._data;
							PuriLdSetflgMain = PuriLdSetflgMain + 1;
						}
						else
						{
							this.m_charaRootArry[i]._data = this.PR_charaRootArry5[i]._data;
						}
					}
			    }
				break;
			default:
				break;
			}
			// PuriLdPopflg grows by at most one per slot, so it reaches 5 only when all five
			// preset crew ride other gears. Then the five slots are restored from m_charaRootArry2
			// and a popup reports that nothing could be loaded.
			if (PuriLdPopflg == 5)
			{
				this.m_charaRootArry[0]._data = this.m_charaRootArry2[0]._data;
				this.m_charaRootArry[1]._data = this.m_charaRootArry2[1]._data;
				this.m_charaRootArry[2]._data = this.m_charaRootArry2[2]._data;
				this.m_charaRootArry[3]._data = this.m_charaRootArry2[3]._data;
				this.m_charaRootArry[4]._data = this.m_charaRootArry2[4]._data;
				PuriLdPopflg = 0;
				SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
				"確認",
				"全てのクルーが他のギアに搭乗中の為、ロードできませんでした。",
				"確認",
				delegate (PopUpBase pop)
				{
					pop.Close(0.2f);
				},
				null,
				null,
				false,
				PopUpMan.ConfirmationPopupSize.SMALL,
				0);
			}
			else if(PuriLdPopflg >= 1 && PuriLdPopflg <= 4)
            {
				// With 1 to 4 crew on other gears, the load keeps the rest and leaves those slots
				// empty, and a popup says so; the counter is zeroed after the popup is shown.
				SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
				"確認",
				"他のギアに搭乗中のクルーが存在する為　\n搭乗中以外のクルーを編成します \n",
				"確認",
				delegate (PopUpBase pop)
				{
					pop.Close(0.2f);
				},
				null,
				null,
				false,
				PopUpMan.ConfirmationPopupSize.SMALL,
				0);
				PuriLdPopflg = 0;
			}
			// PuriLdSetflgMain is 5 only for an empty preset loaded onto the main gear; slot 0 is
			// then restored from m_charaRootArry2 and a popup reports that only the main crew
			// remains.
			if(PuriLdSetflgMain == 5)
			{
				this.m_charaRootArry[0]._data = this.m_charaRootArry2[0]._data;
				SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
				"確認",
				"メインギアの為　\nメイン以外のクルーを降ろしました　\n",
				"確認",
				delegate (PopUpBase pop)
				{
					pop.Close(0.2f);
				},
				null,
				null,
				false,
				PopUpMan.ConfirmationPopupSize.SMALL,
				0);
				PuriLdSetflgMain = 0;
			}
			// Al and Al2 are set to 1 after every load, including one that restores the earlier
			// slots, as the placement and clear-all paths also do.
			Al = 1;
			Al2 = 1;
		}, false, false);
	}
}
