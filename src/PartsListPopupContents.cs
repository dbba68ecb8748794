/*
 * Shows a two-column popup list of owned parts that the caller fills through the reload callback
 * and SetList, filtered by attribute, type and grade from a SortFilter2 panel. Init fixes the mode
 * and callbacks. The mode decides which header objects are hidden, where the open tween lands and
 * what the OK button passes back. The static i points at the most recently woken instance, which
 * other popups use to reload it after a change.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

public class PartsListPopupContents : PopupContentsListBase
{
	public enum Mode
	{
		parts_list,
		gear_garage,
		gear_factory,
		parts_factory
	}

	/// <summary>
	/// Set in Awake and never cleared here, so it keeps the last instance that woke.
	/// </summary>
	public static PartsListPopupContents i;
	private Action<object> _OnClickParts;
	private Action<TParts> _OnClickOk;
	private List<TParts> _TPartsList;
	[SerializeField]
	private ButtonInstantiater _BtnOK;
	[SerializeField]
	private UISysTPartsRoot _PartsL;
	[SerializeField]
	private UISysTPartsRoot _PartsR;
	private Action<PartsListPopupContents> _OnReload;
	[SerializeField]
	private GameObject _GearName;
	[SerializeField]
	private GameObject _PartsRoot;
	[SerializeField]
	private GameObject _GoNothing;
	[SerializeField]
	private TweenPos _TweenPos;
	[SerializeField]
	private GameObject _GoPleaseSelectPartsMsg;
	[SerializeField]
	private CanvasGroup _BtnOKCanvas;
	/// <summary>
	/// Working copy rebuilt by Reload; the scroller reads only this list.
	/// </summary>
	private List<TParts> _TPartsListFilterd = new List<TParts>();
	private PartsListPopupContents.Mode _Mode;
	/// <summary>
	/// The part handed to the OK callback in gear_factory and parts_factory modes; it is set by
	/// outside code.
	/// </summary>
	public TParts _PartsFactorySelected;

	protected override void Awake()
	{
		base.Awake();
		PartsListPopupContents.i = this;
		this._GoNothing.SetActive(false);
	}

	/// <summary>
	/// Must run before Reload, which calls _OnReload without a null check. The OK button is shown
	/// only when aOnClickOk is given, and each call shows the select-parts message again.
	/// </summary>
	public void Init(Action<PartsListPopupContents> aOnReload, Action<object> aOnClickParts, PartsListPopupContents.Mode aMode, Action<TParts> aOnClickOk = null)
	{
		this._Mode = aMode;
		this._OnReload = aOnReload;
		this._OnClickParts = aOnClickParts;
		this._OnClickOk = aOnClickOk;
		this._BtnOK.gameObject.SetActive(aOnClickOk != null);
		this._BtnOKCanvas.alpha = 1f;
		this._GoPleaseSelectPartsMsg.SetActive(true);
		switch (this._Mode)
		{
		case PartsListPopupContents.Mode.parts_list:
			this._GearName.SetActive(false);
			this._PartsRoot.SetActive(false);
			break;
		case PartsListPopupContents.Mode.parts_factory:
			this._PartsRoot.SetActive(false);
			break;
		}
		this._BtnOK._button.SetOnClick(null, delegate(object _)
		{
			// parts_list mode has no case, so OK does nothing there.
			switch (this._Mode)
			{
			case PartsListPopupContents.Mode.gear_garage:
				if (this._OnClickOk != null)
				{
					// In gear_garage mode, every owned part's selection is cleared to -1 before
					// the right slot's part is returned.
					for (int i = 0; i < Player.Instance.Parts.Count; i++)
					{
						Player.Instance.Parts[i]._isSelected = -1;
					}
					this._OnClickOk(this._PartsR._data);
				}
				break;
			case PartsListPopupContents.Mode.gear_factory:
				if (this._OnClickOk != null)
				{
					this._OnClickOk(this._PartsFactorySelected);
				}
				break;
			case PartsListPopupContents.Mode.parts_factory:
				if (this._OnClickOk != null)
				{
					this._OnClickOk(this._PartsFactorySelected);
				}
				break;
			}
		}, false);
	}

	public void SetList(List<TParts> aTPartsList)
	{
		this._TPartsList = aTPartsList;
	}

	public void SetLeftParts(TParts aTParts)
	{
		this._PartsL.GetComponentInChildren<TweenPos>(true).Run(false);
		this._PartsL._data = aTParts;
	}

	public void SetRightParts(TParts aTParts)
	{
		this._PartsR.GetComponentInChildren<TweenPos>(true).Run(false);
		this._PartsR._data = aTParts;
		// OK fades to full opacity once a right part is chosen and to half while the slot is
		// empty, over 0.25 seconds; Refresh then redraws the visible cells with the new choice.
		if (aTParts != null)
		{
			this._BtnOKCanvas.DOFade(1f, 0.25f);
		}
		else
		{
			this._BtnOKCanvas.DOFade(0.5f, 0.25f);
		}
		this.Refresh();
	}

	protected override void OnBeforeOpenTween()
	{
		// Sets where the open tween ends before it runs: 340 units up for list and parts factory
		// modes, and 70 up for the garage, which also shows the garage's current gear.
		// gear_factory leaves the target unchanged.
		switch (this._Mode)
		{
		case PartsListPopupContents.Mode.parts_list:
		case PartsListPopupContents.Mode.parts_factory:
			this._TweenPos._V3Target = Vector3.up * 340f;
			break;
		case PartsListPopupContents.Mode.gear_garage:
			this._TweenPos._V3Target = Vector3.up * 70f;
			base.GetComponentInChildren<UISysTGearRoot>()._data = GearGarageScenePresenter.i._tGear;
			break;
		}
	}

	public void Refresh()
	{
		this._Scroller.RefreshActiveCellViews();
	}

	public void Reload(List<int> aSortList = null, List<int> aFilterList = null)
	{
		// The reload callback runs first so the caller can supply a fresh list through SetList
		// before it is copied.
		this._OnReload(this);
		this._TPartsListFilterd.Clear();
		this._TPartsListFilterd.AddRange(this._TPartsList);
		// Index 0 of each filter means all; any other choice n keeps parts whose value is n - 1,
		// so choosing 2 for attribute keeps attribute 1. The filters combine. The zero check reads
		// the argument, but the compared value is read from _filterInfo when FindAll runs.
		if (aFilterList != null && aFilterList[0] != 0)
		{
			this._TPartsListFilterd = this._TPartsListFilterd.FindAll((TParts a) => a._mGear.attribute == this._filterInfo[0] - 1);
		}
		if (aFilterList != null && aFilterList[1] != 0)
		{
			this._TPartsListFilterd = this._TPartsListFilterd.FindAll((TParts a) => a._mGear.battle_style == this._filterInfo[1] - 1);
		}
		if (aFilterList != null && aFilterList[2] != 0)
		{
			this._TPartsListFilterd = this._TPartsListFilterd.FindAll((TParts a) => a._mGear.rarity == this._filterInfo[2] - 1);
		}
		this._Scroller.Delegate = this;
		this._Scroller.ReloadData(0f);
		// An empty result shows the nothing marker.
		this._GoNothing.SetActive(this._TPartsListFilterd.Count == 0);
	}

	public override void OnPopupOpen()
	{
		base.OnPopupOpen();
		// Builds three filter groups in the order Reload indexes them: attribute, type, grade.
		// Each starts with the all entry at index 0, which matches the zero check and the
		// minus-one offset in Reload.
		List<SortFilter2.SortFilterInfo> list = new List<SortFilter2.SortFilterInfo>();
		SortFilter2.SortFilterInfo sortFilterInfo = new SortFilter2.SortFilterInfo();
		sortFilterInfo._Mode = SortFilter2.Mode.filter;
		sortFilterInfo._Title = "-------------------　　属性　　-------------------";
		sortFilterInfo._List.AddRange(new string[]
		{
			"全て",
			"火",
			"水",
			"風"
		});
		list.Add(sortFilterInfo);
		sortFilterInfo = new SortFilter2.SortFilterInfo();
		sortFilterInfo._Mode = SortFilter2.Mode.filter;
		sortFilterInfo._Title = "------------------　　タイプ　　------------------";
		sortFilterInfo._List.AddRange(new string[]
		{
			"全て",
			"バランス",
			"アタック",
			"ガード",
			"サポート"
		});
		list.Add(sortFilterInfo);
		sortFilterInfo = new SortFilter2.SortFilterInfo();
		sortFilterInfo._Mode = SortFilter2.Mode.filter;
		sortFilterInfo._Title = "-------------------　グレード　------------------";
		sortFilterInfo._List.AddRange(new string[]
		{
			"全て",
			"グレード0",
			"グレード1",
			"グレード2",
			"グレード3",
			"グレード4",
			"グレード5"
		});
		list.Add(sortFilterInfo);
		// Any change in the panel calls Reload with the chosen sort and filter lists.
		this._SortFilter2.Init("parts_list", list, delegate(List<int> sort, List<int> filer)
		{
			this.Reload(sort, filer);
		}, default(Vector3));
	}

	/// <summary>
	/// Each row holds two parts, so 7 filtered parts give 4 rows.
	/// </summary>
	public override int GetNumberOfCells(EnhancedScroller scroller)
	{
		return this._TPartsListFilterd.Count / 2 + this._TPartsListFilterd.Count % 2;
	}

	public override float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return 92f;
	}

	/// <summary>
	/// Row cellIndex shows part 2*cellIndex and the next one, which is null at an odd end; both get
	/// the click callback passed to Init.
	/// </summary>
	public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		PartsCellView partsCellView = scroller.GetCellView(this._CellView) as PartsCellView;
		partsCellView.gameObject.SetLayerRecursively(LayerMask.NameToLayer("POPUP"), true);
		int num = cellIndex * 2;
		TParts parts = this._TPartsListFilterd[num];
		TParts mergeParts = null;
		if (this._TPartsListFilterd.Count > num + 1)
		{
			mergeParts = this._TPartsListFilterd[num + 1];
		}
		partsCellView.SetParts(parts, mergeParts, this._OnClickParts);
		return partsCellView;
	}
}
