// The crew list popup's main part: its start, the list, the picks of crew storage (training and
// limit break through GameApi.CharaMerge) and the saving of a gear's seats. CharaListPopUpContents
// is the name its callers use; it is this class.
global using CharaListPopUpContents = NewCharaListPopUpContents;
using System;
using System.Collections.Generic;
using System.Linq;
using DB.Master;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public partial class NewCharaListPopUpContents
{
	private const int MERGE_FEED_MAX = 10;				// 素材は10体まで
	private const float CHARA_CELL_SIZE = 150f;

	int gearIndex;

	void Start()
	{
		_PopUpBase = GetComponentInParent<PopUpBase>();
		_Scroller = _ScrollTweenPos.GetComponentInChildren<EnhancedScroller>(true);
		_CharaMergeExpBar = _GoExpBar.GetComponent<CharaMergeExpBar>();

		// 並び替え・絞り込み
		_SortFilterInfoList = new List<SortFilter2.SortFilterInfo>();
		var lSort = new SortFilter2.SortFilterInfo { _Mode = SortFilter2.Mode.sort, _Title = "並び替え" };
		lSort._List.AddRange(new string[] { "ID▲", "ID▼", "レベル▼", "レア度▼" });
		_SortFilterInfoList.Add(lSort);
		var lFilter = new SortFilter2.SortFilterInfo { _Mode = SortFilter2.Mode.filter, _Title = "レア度" };
		lFilter._List.AddRange(new string[] { "全て", "★1", "★2", "★3", "★4" });
		_SortFilterInfoList.Add(lFilter);

		SetCallBack();
		_ScrollTweenPos.gameObject.SetActive(true);
		// 強化するクルーを選ぶまでボタンは出さない（ギア編成では出さない）、前回の選択は持ち越さない
		_BtnTraining.gameObject.SetActive(false);
		_BtnLimitBreak.gameObject.SetActive(false);
		_BtnAutoSelect.gameObject.SetActive(false);
		Player.Instance.Charas.ForEach(c => { c._isSelected = false; c._isSelectedAsMergeFeed = 0; c.New_isLimitBreakMergeFeed = false; });
		if (_Mode == Mode.select_merge_target)
		{
			_TCharaRootRight.gameObject.SetActive(false);
			// ギア編成の枠と保存はクルーストレージでは使わない
			_BtnEnd.gameObject.SetActive(false);
			foreach (Button lSeat in new[] { chara1, chara2, chara3, chara4, chara5 })
			{
				lSeat.gameObject.SetActive(false);
			}
			_LeftMsg.SetActive(true);
			_LeftMsg.GetComponent<Text>().text = "強化するクルーを\n選択してください";
		}
		// ギア編成：開いた時の能力を表示する
		Al = IconEflg;
		_SortFilter2 = GetComponentInChildren<SortFilter2>(true);
		_SortFilter2.Init("chara_list", _SortFilterInfoList, (sort, filter) => initTCharaList(), Vector3.zero);
		_Scroller.Delegate = this;
	}

	/// <summary>
	/// In the gear's seats, a placement, clear or load (Al) and a swap (Setchara5) show the gear's
	/// stats with the new seats ("old → new") and turn the clear-all button on while a seat is full.
	/// </summary>
	void Update()
	{
		if (IconEflg != 1 || _tGear == null || (Al == 0 && Setchara5 == 0))
		{
			return;
		}
		Al = 0;
		Setchara5 = 0;
		var lGear = (TGear)Player.Instance.Gears[Gearindex].Clone();
		lGear.AttachCharaEx = new Dictionary<int, TChara>();
		for (int i = 0; i < Def.Define.MAX_CHARA; i++)
		{
			lGear.AttachCharaEx[i] = m_charaRootArry[i]._data;
		}
		TotalSpec = lGear._specIncludeCharaAndHq.ToString();
		Hp = lGear._totalHp;
		Attack = lGear._totalAttack;
		Defense = lGear._totalDefense;
		Luck = lGear._totalLuck;
		Mobility = lGear._totalMobility;
		Conversion = lGear._totalConversion;
		_TxtTotalSpec.text = TotalSpecD + " → " + TotalSpec;
		_TxtHP.text = Hp.ToString();
		_TxtAttack.text = Attack.ToString();
		_TxtDefense.text = Defense.ToString();
		_TxtLuck.text = Luck.ToString();
		_TxtMobility.text = Mobility.ToString();
		_TxtConversion.text = Conversion.ToString();
		CharaAllNo.interactable = m_charaRootArry.Any(r => r._data != null);
	}

	void OnDestroy()
	{
		iList.Remove(this);
	}

	#region List
	/// <summary>
	/// The player's crews under the chosen filter and sort. While materials are picked, the crew
	/// being trained is not in the list.
	/// </summary>
	void initTCharaList()
	{
		int lRarity = _SortFilterInfoList[1]._Selected;
		TChara lTarget = _TCharaRootLeft._data;
		List<TChara> lList = Player.Instance.Charas.FindAll(c => (lRarity == 0 || c._mChara.rarity == lRarity) && !(_Mode == Mode.select_merge_feed && c == lTarget));
		switch (_SortFilterInfoList[0]._Selected)
		{
			case 0:
				lList = lList.OrderBy(c => c.Id).ThenBy(c => c.uId).ToList();
				break;
			case 1:
				lList = lList.OrderByDescending(c => c.Id).ThenBy(c => c.uId).ToList();
				break;
			case 2:
				lList = lList.OrderByDescending(c => c.Lv).ThenBy(c => c.uId).ToList();
				break;
			default:
				lList = lList.OrderByDescending(c => c._mChara.rarity).ThenBy(c => c.uId).ToList();
				break;
		}
		_TCharaList = lList;
		_GoNoCharaMsg.SetActive(_TCharaList.Count == 0);
		TxCharaNum.GetComponent<Text>().text = Player.Instance.Charas.Count + "/" + Player.Instance._charaCapcity;
		if (_Scroller.Delegate != null)
		{
			_Scroller.ReloadData();
		}
	}

	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		return (_TCharaList.Count + CHARA_CELL_COLUMN_COUNT - 1) / CHARA_CELL_COLUMN_COUNT;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return CHARA_CELL_SIZE;
	}

	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		var lCell = scroller.GetCellView(_CellView) as CharaCellView;
		int lStart = dataIndex * CHARA_CELL_COLUMN_COUNT;
		lCell.SetTChara(_TCharaList.GetRange(lStart, Math.Min(CHARA_CELL_COLUMN_COUNT, _TCharaList.Count - lStart)), OnClickChara);
		return lCell;
	}

	void OnClickChara(TChara aChara)
	{
		switch (_Mode)
		{
			case Mode.select_merge_target:
				SelectMergeTarget(aChara);
				break;
			case Mode.select_merge_feed:
				SelectMergeFeed(aChara);
				break;
			case Mode.Gear:
				// 乗せるクルーを待機させ、枠のタップで乗せる（このギアに乗っているクルーは枠同士で入れ替える）
				if (!Array.Exists(m_charaRootArry, r => r._data == aChara))
				{
					m_charaRootArry3[0]._data = aChara;
				}
				break;
		}
		_Scroller.RefreshActiveCellViews();
	}
	#endregion List

	#region Merge
	void SelectMergeTarget(TChara aChara)
	{
		Player.Instance.Charas.ForEach(c => c._isSelected = false);
		aChara._isSelected = true;
		_TCharaRootLeft._data = aChara;
		_LeftMsg.SetActive(false);
		_BtnTraining.gameObject.SetActive(true);
		_BtnLimitBreak.gameObject.SetActive(true);
		_BtnCharaLock.gameObject.SetActive(true);
		_BtnLoope.gameObject.SetActive(true);
		SetLockIcon(aChara);
		_GoExpBar.SetActive(true);
		_CharaMergeExpBar.SetData(aChara, 0, 0);
	}

	/// <summary>
	/// Picks or unpicks a material. Locked crews, crews on a gear, a limit break with another crew
	/// and more than the limit are refused with a popup.
	/// </summary>
	void SelectMergeFeed(TChara aChara)
	{
		TChara lTarget = _TCharaRootLeft._data;
		if (aChara._isSelectedAsMergeFeed != 0)
		{
			int lNo = aChara._isSelectedAsMergeFeed;
			aChara._isSelectedAsMergeFeed = 0;
			_TCharaList.ForEach(c => { if (c._isSelectedAsMergeFeed > lNo) c._isSelectedAsMergeFeed--; });
		}
		else if (aChara.New_isLimitBreakMergeFeed)
		{
			aChara.New_isLimitBreakMergeFeed = false;
		}
		else
		{
			string lRefusal = null;
			int lCount = GetMergeFeeds().Count;
			if (aChara._isLocked)
			{
				lRefusal = "ロック中のクルーは\n素材にできません";
			}
			else if (aChara._isAttachedOnMyGear)
			{
				lRefusal = "ギアに搭乗中のクルーは\n素材にできません";
			}
			else if (ToClickedLimitBreakButton && aChara.Id != lTarget.Id)
			{
				lRefusal = "限界突破の素材には\n同じクルーを選択してください";
			}
			else if (ToClickedLimitBreakButton && lTarget.Rank + lCount >= lTarget._mChara.max_rank)
			{
				lRefusal = "これ以上限界突破できません";
			}
			else if (lCount >= MERGE_FEED_MAX)
			{
				lRefusal = "素材は" + MERGE_FEED_MAX + "体まで選択できます";
			}
			if (lRefusal != null)
			{
				ShowRefusal(lRefusal);
				return;
			}
			if (ToClickedLimitBreakButton)
			{
				aChara.New_isLimitBreakMergeFeed = true;
			}
			else
			{
				aChara._isSelectedAsMergeFeed = lCount + 1;
			}
		}
		UpdateMergeFeed();
	}

	/// <summary>
	/// Picks the given crews as materials in their order, up to the limit.
	/// </summary>
	void SelectCharaAuto(List<TChara> aList)
	{
		int lCount = GetMergeFeeds().Count;
		foreach (TChara c in aList)
		{
			if (lCount >= MERGE_FEED_MAX)
			{
				break;
			}
			c._isSelectedAsMergeFeed = ++lCount;
		}
		_Scroller.RefreshActiveCellViews();
		UpdateMergeFeed();
	}

	/// <summary>
	/// The picked materials, in the order they were picked.
	/// </summary>
	List<TChara> GetMergeFeeds()
	{
		if (ToClickedLimitBreakButton)
		{
			return _TCharaList.FindAll(c => c.New_isLimitBreakMergeFeed);
		}
		return _TCharaList.FindAll(c => c._isSelectedAsMergeFeed != 0).OrderBy(c => c._isSelectedAsMergeFeed).ToList();
	}

	void UpdateMergeFeed()
	{
		List<TChara> lFeeds = GetMergeFeeds();
		SetMergeFeedRightChara(lFeeds.Count > 0 ? lFeeds[lFeeds.Count - 1] : null);
		_GoFeedInfo.SetActive(lFeeds.Count > 0);
		_TxtFeedCnt.text = lFeeds.Count + "/" + MERGE_FEED_MAX;
		int lGain = 0;
		// As the server counts them: materials all of the crew's own kind (the limit-break button's) are a limit
		// break, any others a training where each gives its exp.
		bool lLimitBreak = lFeeds.Count > 0 && lFeeds.TrueForAll(c => c.Id == _TCharaRootLeft._data.Id);
		if (!lLimitBreak)
		{
			lFeeds.ForEach(c => lGain += m_character_exp.GetMCharacterExpByLv(c._mChara.rarity, c.Lv).add_exp);
		}
		_CharaMergeExpBar.SetData(_TCharaRootLeft._data, lGain, lLimitBreak ? lFeeds.Count : 0);
	}

	/// <summary>
	/// Lists the crews that can be materials.
	/// </summary>
	void OpenFeedSelect()
	{
		initTCharaList();
		_LeftMsg.SetActive(false);
		_BtnOk.gameObject.SetActive(true);
		_BtnAutoSelect.gameObject.SetActive(!ToClickedLimitBreakButton);
		UpdateMergeFeed();
	}

	void SetMergeFeedRightChara(TChara aChara)
	{
		_TCharaRootRight._data = aChara;
		_RightMsg.SetActive(aChara == null);
		UpdateMsgArrow();
	}

	void UpdateMsgArrow()
	{
		_GoArrow.SetActive(_TCharaRootRight.gameObject.activeSelf && _TCharaRootRight._data == null);
	}

	void ToSpineScaler(bool aBig, bool aSmall)
	{
		_TraSpipneBig.gameObject.SetActive(aBig);
		_TraSpipneSmall.gameObject.SetActive(aSmall);
	}

	/// <summary>
	/// Training: the materials' exp goes to the crew (not at its top level). Limit break: the
	/// crew's rank and level cap rise. No material is refused.
	/// </summary>
	public void OnClickOk()
	{
		if (_Mode != Mode.select_merge_feed)
		{
			OnEndEdit();
			return;
		}
		TChara lTarget = _TCharaRootLeft._data;
		List<TChara> lFeeds = GetMergeFeeds();
		if (lFeeds.Count == 0)
		{
			ShowRefusal("素材となるクルーを\n選択してください");
			return;
		}
		if (!ToClickedLimitBreakButton && lTarget.Lv >= lTarget.MaxLv)
		{
			ShowRefusal("レベルが最大です\n限界突破でレベルの上限を上げてください");
			return;
		}
		int lLvBefore = lTarget.Lv;
		int lMaxLvBefore = lTarget.MaxLv;
		GameApi.CharaMerge(lTarget.uId, lFeeds, (info, success) =>
		{
			if (info.max_lv != null)
			{
				lTarget.MaxLv = info.max_lv.after;
			}
			string lMsg = info.max_lv != null
				? "限界突破しました\nランク" + lTarget.Rank + "　Lv上限 " + lMaxLvBefore + " → " + lTarget.MaxLv
				: "トレーニングしました\nLv " + lLvBefore + " → " + lTarget.Lv;
			SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, lMsg);
			BackToMergeTarget(lTarget);
		}, e => SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, e));
	}

	void BackToMergeTarget(TChara aChara)
	{
		_Mode = Mode.select_merge_target;
		Player.Instance.Charas.ForEach(c => { c._isSelectedAsMergeFeed = 0; c.New_isLimitBreakMergeFeed = false; });
		ToClickedLimitBreakButton = false;
		_TCharaRootRight.gameObject.SetActive(false);
		_RightMsg.SetActive(false);
		_GoArrow.SetActive(false);
		_GoFeedInfo.SetActive(false);
		_BtnOk.gameObject.SetActive(false);
		_BtnAutoSelect.gameObject.SetActive(false);
		ToSpineScaler(true, false);
		initTCharaList();
		SelectMergeTarget(aChara);
	}

	void ShowRefusal(string aMsg)
	{
		SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", aMsg, "確認", pop => pop.Close(0.2f), null, null, false, PopUpMan.ConfirmationPopupSize.SMALL, 0);
	}
	#endregion Merge

	#region Lock
	void SetLockIcon(TChara aChara)
	{
		_imgCharaLock.gameObject.SetActive(aChara._isLocked);
		_imgBtnCharaLock.color = aChara._isLocked ? Color.white : Color.gray;
		_BtnCharaLock.GetComponentInChildren<Text>(true).text = aChara._isLocked ? "ロック解除" : "ロック";
	}

	public void UpdateLockIcon()
	{
		if (_TCharaRootLeft._data != null)
		{
			SetLockIcon(_TCharaRootLeft._data);
		}
	}

	void SetSpineRef()
	{
		_TCharaRootLeft._data = _TCharaRootLeft._data;
		UpdateLockIcon();
		_Scroller.RefreshActiveCellViews();
	}
	#endregion Lock

	#region Gear
	/// <summary>
	/// The crews on each of the player's gears.
	/// </summary>
	void GetGears()
	{
		Charas.Clear();
		foreach (TGear lGear in Player.Instance.Gears)
		{
			Charas[lGear] = lGear.AttachCharaEx.Values.Where(c => c != null).ToList();
		}
	}

	void SetGear(int aIndex, Action aOnDone)
	{
		_tGear._data = Player.Instance.Gears[aIndex];
		_GoGearName.SetActive(true);
		if (aOnDone != null)
		{
			aOnDone();
		}
	}

	/// <summary>
	/// Puts the seats on the gear, saves it and closes the list.
	/// </summary>
	void OnEndEdit()
	{
		TGear lGear = Player.Instance.Gears[Gearindex];
		for (int i = 0; i < Def.Define.MAX_CHARA; i++)
		{
			TChara lChara = m_charaRootArry[i]._data;
			// 他のギアから乗り換えるクルーはそのギアから降ろす
			if (lChara != null && lChara._AttachedGear != null && lChara._AttachedGear != lGear)
			{
				TGear lOther = lChara._AttachedGear;
				for (int k = 0; k < Def.Define.MAX_CHARA; k++)
				{
					if (lOther.GetAttachedChara(k) == lChara)
					{
						lOther.SetAttachedChara(k, null);
					}
				}
			}
			lGear.SetAttachedChara(i, null);
		}
		for (int i = 0; i < Def.Define.MAX_CHARA; i++)
		{
			lGear.SetAttachedChara(i, m_charaRootArry[i]._data);
		}
		lGear.ApplyAssenble(_ =>
		{
			_PopUpBase.Close(0.2f);
		}, e => SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, e));
	}

	void MovePresetGroup(bool aImmediate, float aTime)
	{
		_isOpen = true;
		CharaPuriBox.SetActive(true);
		Purimsk.SetActive(true);
		_rectPresetGroup.localScale = Vector3.zero;
		_rectPresetGroup.DOScale(_presetVec3, aImmediate ? 0f : aTime);
	}

	void MovePresetGroupClose(bool aImmediate, float aTime)
	{
		_isOpen = false;
		Purimsk.SetActive(false);
		_rectPresetGroup.DOScale(Vector3.zero, aImmediate ? 0f : aTime).OnComplete(() => CharaPuriBox.SetActive(false));
	}
	#endregion Gear

	#region Tutorial
	void Fukidashi(string aMsg, Action aCallback)
	{
		var lMask = gameObject.AddComponent<TutorialButtonMaskSwitch>();
		lMask.Set(TutorialFinger.Direction.None, TutorialFinger.Direction.Down, false, aMsg);
		lMask.m_isOverlay = true;
		lMask.m_isNextButton = true;
		lMask.MaskOn(() => { if (aCallback != null) aCallback(); });
	}

	void OKFukidasi(string aMsg, Action aCallback)
	{
		var lMask = _BtnOk._button.gameObject.AddComponent<TutorialButtonMaskSwitch>();
		lMask.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, aMsg);
		lMask.MaskOn(() => { if (aCallback != null) aCallback(); });
	}
	#endregion Tutorial
}

/// <summary>
/// The crew's level and exp in crew storage, and what the picked materials would make of them.
/// </summary>
public class CharaMergeExpBar : MonoBehaviour
{
	[SerializeField] Text _TxtLv;
	[SerializeField] Text _TxtExp;
	[SerializeField] Image _ImgBar;

	/// <summary>
	/// aGainExp is the materials' exp (the level stops at the crew's cap); aLimitBreak the number
	/// of limit-break materials.
	/// </summary>
	public void SetData(TChara aChara, int aGainExp, int aLimitBreak)
	{
		m_character_exp.ExpInfo lInfo;
		m_character_exp.GetExpInfo(aChara._mChara.rarity, aChara.Exp + aGainExp, out lInfo);
		int lLv = Mathf.Clamp(lInfo._Lv, aChara.Lv, aChara.MaxLv);
		_TxtLv.text = lLv == aChara.Lv ? "Lv" + aChara.Lv + "/" + aChara.MaxLv : "Lv" + aChara.Lv + " → " + lLv + "/" + aChara.MaxLv;
		if (aLimitBreak > 0)
		{
			_TxtLv.text += "　ランク" + aChara.Rank + " → " + Math.Min(aChara.Rank + aLimitBreak, aChara._mChara.max_rank);
		}
		_TxtExp.text = aGainExp > 0 ? "EXP +" + aGainExp : string.Empty;
		_ImgBar.fillAmount = lInfo._MaxExp > 0 ? (float)lInfo._Exp / lInfo._MaxExp : 1f;
	}
}
