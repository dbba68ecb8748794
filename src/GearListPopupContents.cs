/*
 * Fills a scrolling gear list inside a popup and acts as the EnhancedScroller's delegate. Factory
 * modes list master gear records, and garage, expedition and deck list the player's owned gears.
 * OnPopupOpen builds three filter groups and registers Reload with SortFilter2. Reload rebuilds
 * the active list from GearSortButton's sorted output, narrows it, toggles the empty message and
 * reloads the scroller, which then calls GetNumberOfCells and GetCellView. Init must set the mode
 * before Start reads it to choose tab visibility and the sort type.
 */
using DB;
using DB.Master;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class GearListPopupContents : PopupContentsListBase
{
	/// <summary>
	/// Set in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static GearListPopupContents i;

	public GearListPopupContents.Mode _Mode;

	public GameObject _GoTabRoot;

	public ButtonInstantiater _BtnGearTab;

	public ButtonInstantiater _BtnMaetialTab;

	public ButtonInstantiater _BtnPartsTab;

	public Instantiater _gearSortButtonInstantiater;

	private GearSortButton _gearSortButton;

	public GameObject _GoNothing;

	/// <summary>
	/// Holds the last non-null filter list given to Reload. Tab clicks pass null, so the earlier
	/// selection is applied again.
	/// </summary>
	private List<int> _FilterList;

	/// <summary>
	/// Master gears shown in the factory modes; Reload replaces it on each call.
	/// </summary>
	private List<m_gear> _MGearList = new List<m_gear>();

	/// <summary>
	/// Owned gears shown in garage, expedition and deck modes; in garage mode it may hold null
	/// padding entries.
	/// </summary>
	private List<TGear> _TGearList = new List<TGear>();

	public GearListPopupContents()
	{
	}

	protected override void Awake()
	{
		base.Awake();
		GearListPopupContents.i = this;
		this._GoNothing.SetActive(false);
	}

	/// <summary>
	/// Index 0 filters attribute, 1 battle style and 2 rarity, matching the order of the groups
	/// built in OnPopupOpen. A 0 means the first option ("all"); any other value v keeps gears
	/// whose field equals v-1. Each filter narrows the previous result, e.g. {2,0,3} keeps
	/// attribute 1 and rarity 2 gears.
	/// </summary>
	private void AppllyFilter(List<int> aFilterList)
	{
		if (aFilterList[0] != 0)
		{
			this._MGearList = this._MGearList.FindAll((m_gear a) => a.attribute == aFilterList[0] - 1);
		}
		if (aFilterList[1] != 0)
		{
			this._MGearList = this._MGearList.FindAll((m_gear a) => a.battle_style == aFilterList[1] - 1);
		}
		if (aFilterList[2] != 0)
		{
			this._MGearList = this._MGearList.FindAll((m_gear a) => a.rarity == aFilterList[2] - 1);
		}
	}

	/// <summary>
	/// aFilterList is not read. number_ 0 to 2 keeps that one attribute, 3 keeps attributes 0
	/// through 4, and any other value leaves the list unchanged.
	/// </summary>
	private void AppllyFilterAttribute(List<int> aFilterList, int number_)
	{
		if (number_ == 0)
		{
			this._MGearList = this._MGearList.FindAll((m_gear a) => a.attribute == 0);
		}
		else if (number_ == 1)
		{
			this._MGearList = this._MGearList.FindAll((m_gear a) => a.attribute == 1);
		}
		else if (number_ == 2)
		{
			this._MGearList = this._MGearList.FindAll((m_gear a) => a.attribute == 2);
		}
		else if (number_ == 3)
		{
			this._MGearList = this._MGearList.FindAll((m_gear a) => a.attribute == 0 || a.attribute == 1 || a.attribute == 2 || a.attribute == 3 || a.attribute == 4);
		}
	}

	/// <summary>
	/// Same index convention as AppllyFilter, but reads each owned gear's master record through
	/// _mGear.
	/// </summary>
	private void AppllyFilterTGear(List<int> aFilterList)
	{
		if (aFilterList[0] != 0)
		{
			this._TGearList = this._TGearList.FindAll((TGear a) => a._mGear.attribute == aFilterList[0] - 1);
		}
		if (aFilterList[1] != 0)
		{
			this._TGearList = this._TGearList.FindAll((TGear a) => a._mGear.battle_style == aFilterList[1] - 1);
		}
		if (aFilterList[2] != 0)
		{
			this._TGearList = this._TGearList.FindAll((TGear a) => a._mGear.rarity == aFilterList[2] - 1);
		}
	}

	public override int GetNumberOfCells(EnhancedScroller scroller)
	{
		int count;
		GearListPopupContents.Mode mMode = this._Mode;
		// The mode decides which list the scroller counts; friend and any other mode give 0 cells.
		switch (mMode)
		{
			case GearListPopupContents.Mode.factory_gear:
			case GearListPopupContents.Mode.factory_material:
			case GearListPopupContents.Mode.factory_parts:
			{
				if (this._MGearList == null)
				{
					// When the list is null, it is filled with every master gear except id 104.
					this._MGearList = MasterBase<m_gear>.GetAll(false);
					this._MGearList = this._MGearList.FindAll((m_gear a) => a.id != 104);
				}
				count = this._MGearList.Count;
				break;
			}
			case GearListPopupContents.Mode.garage:
			case GearListPopupContents.Mode.expedition:
			case GearListPopupContents.Mode.deck:
			{
				count = this._TGearList.Count;
				break;
			}
			default:
			{
				return 0;
			}
		}
		return count;
	}

	public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		// Cells are pooled by the scroller, so the layer and hidden children are set again each
		// time a cell is handed out.
		GearCellView component = scroller.GetCellView(this._CellView) as GearCellView;
		component.gameObject.SetLayerRecursively(LayerMask.NameToLayer("POPUP"), true);
		GearListPopupContents.Mode mMode = this._Mode;
		switch (mMode)
		{
			case GearListPopupContents.Mode.factory_gear:
			case GearListPopupContents.Mode.factory_material:
			case GearListPopupContents.Mode.factory_parts:
			{
				// dataIndex indexes the list chosen by the same mode switch as GetNumberOfCells,
				// so the two switches must stay in step.
				component.SetGear(this._MGearList[dataIndex], this._Mode);
				break;
			}
			case GearListPopupContents.Mode.garage:
			case GearListPopupContents.Mode.expedition:
			case GearListPopupContents.Mode.deck:
			{
				component.SetGear(this._TGearList[dataIndex], this._Mode);
				break;
			}
		}
		// Hides three children picked by fixed child indices, so this depends on the cell prefab's
		// child order.
		component.gameObject.transform.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false);
		component.gameObject.transform.GetChild(0).GetChild(2).GetChild(2).gameObject.SetActive(false);
		component.gameObject.transform.GetChild(0).GetChild(2).GetChild(7).gameObject.SetActive(false);
		return component;
	}

	public override float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		// Every row has the same 140-unit height whatever the index.
		return 140f;
	}

	public void Init(GearListPopupContents.Mode aMode)
	{
		// Only stores the mode; OnPopupOpen, Reload and Start all read it.
		this._Mode = aMode;
	}

	public override void OnPopupOpen()
	{
		base.OnPopupOpen();
		// The groups are added in order attribute, type, grade, and that order sets the indices
		// AppllyFilter reads. The grade group's seven options map filter values 1 to 6 onto rarity
		// 0 to 5.
		List<SortFilter2.SortFilterInfo> sortFilterInfos = new List<SortFilter2.SortFilterInfo>();
		SortFilter2.SortFilterInfo sortFilterInfo = new SortFilter2.SortFilterInfo(){
			_Mode = SortFilter2.Mode.filter,
			_Title = "-------------------　　属性　　-------------------"
		};
		sortFilterInfo._List.AddRange(new string[] { "全て", "火", "水", "風" });
		sortFilterInfos.Add(sortFilterInfo);
		sortFilterInfo = new SortFilter2.SortFilterInfo()
		{
			_Mode = SortFilter2.Mode.filter,
			_Title = "------------------　　タイプ　　------------------"
		};
		sortFilterInfo._List.AddRange(new string[] { "全て", "バランス", "アタック", "ガード", "サポート" });
		sortFilterInfos.Add(sortFilterInfo);
		sortFilterInfo = new SortFilter2.SortFilterInfo()
		{
			_Mode = SortFilter2.Mode.filter,
			_Title = "-----------------　　グレード　　-----------------"
		};
		sortFilterInfo._List.AddRange(new string[] { "全て", "グレード0", "グレード1", "グレード2", "グレード3", "グレード4", "グレード5" });
		sortFilterInfos.Add(sortFilterInfo);
		// Each list mode passes its own key to SortFilter2.Init, and non-factory modes also hide
		// the tab root. Friend mode registers no filter callback.
		switch (this._Mode)
		{
			case GearListPopupContents.Mode.factory_gear:
			case GearListPopupContents.Mode.factory_material:
			case GearListPopupContents.Mode.factory_parts:
			{
				this._SortFilter2.Init("factory", sortFilterInfos, (List<int> sort, List<int> filer) => this.Reload(0f, sort, filer, 0), new Vector3());
				break;
			}
			case GearListPopupContents.Mode.expedition:
			{
				this._GoTabRoot.SetActive(false);
				this._SortFilter2.Init("expedition", sortFilterInfos, (List<int> sort, List<int> filer) => this.Reload(0f, sort, filer, 0), new Vector3());
				break;
			}
			case GearListPopupContents.Mode.garage:
			{
				this._GoTabRoot.SetActive(false);
				this._SortFilter2.Init("garage", sortFilterInfos, (List<int> sort, List<int> filer) => this.Reload(0f, sort, filer, 0), new Vector3());
				break;
			}
			case GearListPopupContents.Mode.deck:
			{
				this._GoTabRoot.SetActive(false);
				this._SortFilter2.Init("deck", sortFilterInfos, (List<int> sort, List<int> filer) => this.Reload(0f, sort, filer, 0), new Vector3());
				break;
			}
			case GearListPopupContents.Mode.friend:
			{
				break;
			}
			default:
			{
				return;
			}
		}
	}

	/// <summary>
	/// aSortList is not read here, because ordering comes from GearSortButton's sorted lists. A
	/// non-zero number switches to the attribute-only filter with number-1, e.g. number 1 keeps
	/// attribute 0.
	/// </summary>
	public void Reload(float aScrollPos, List<int> aSortList, List<int> aFilterList = null, int number = 0)
	{
		List<m_gear> mGears = new List<m_gear>();
		if (aFilterList != null)
		{
			this._FilterList = aFilterList;
		}
		GearListPopupContents.Mode mMode = this._Mode;
		switch (mMode)
		{
			case GearListPopupContents.Mode.factory_gear:
			case GearListPopupContents.Mode.factory_material:
			case GearListPopupContents.Mode.factory_parts:
			{
				// While the garage tutorial runs, only gear id 124 is listed; otherwise rarity-0
				// gears are dropped.
				if (TutorialMan._runningIndividualTutorialType != TutorialMan.IndividualTutorialType.Garage)
				{
					this._MGearList = GearSortButton.GetSortedMGearList().FindAll((m_gear a) => a.rarity != 0);
				}
				else
				{
					this._MGearList = GearSortButton.GetSortedMGearList().FindAll((m_gear a) => a.id == 124);
				}
				if (number != 0)
				{
					this.AppllyFilterAttribute(this._FilterList, number - 1);
				}
				else
				{
					this.AppllyFilter(this._FilterList);
				}
				// The second pass keeps what the current tab can produce, using the gear's parts,
				// blueprint or required-parts flag, and its result replaces _MGearList.
				GearListPopupContents.Mode mMode1 = this._Mode;
				switch (mMode1)
				{
					case GearListPopupContents.Mode.factory_gear:
					{
						mGears.AddRange(this._MGearList.FindAll((m_gear a) => a._haveAnyParts));
						break;
					}
					case GearListPopupContents.Mode.factory_material:
					{
						mGears.AddRange(this._MGearList.FindAll((m_gear a) => a._haveBlueprint));
						break;
					}
					default:
					{
						if (mMode1 == GearListPopupContents.Mode.factory_parts)
						{
							mGears.AddRange(this._MGearList.FindAll((m_gear a) => a._haveSomeRequiredPartsForParts));
						}
						break;
					}
				}
				this._MGearList = mGears;
				// The tab picks the empty-list message, which is shown only when no gears remain.
				string empty = string.Empty;
				GearListPopupContents.Mode mMode2 = this._Mode;
				if (mMode2 == GearListPopupContents.Mode.factory_gear)
				{
					empty = "生産できるギアがありません。\r\nパーツを7つ集めてください。\r\nパーツは生産するか、\r\nバザーなどで手に入ります";
				}
				else if (mMode2 == GearListPopupContents.Mode.factory_material)
				{
					empty = "生産できるパーツがありません。\r\n素材から生産では設計図が必要です。\r\n設計図と素材はクエストで手に入ります。";
				}
				else if (mMode2 == GearListPopupContents.Mode.factory_parts)
				{
					empty = "生産できるパーツがありません。\r\nパーツから生産では素材となるパーツが必要です。\r\n素材となるパーツは生産するか、\r\nバザーなどで手に入ります";
				}
				this._GoNothing.GetComponentInChildren<Text>(true).text = empty;
				this._GoNothing.SetActive(this._MGearList.Count == 0);
				break;
			}
			case GearListPopupContents.Mode.garage:
			case GearListPopupContents.Mode.expedition:
			case GearListPopupContents.Mode.deck:
			{
				// The owned-gear list is rebuilt in place from the sorted list and then filtered.
				this._TGearList.Clear();
				this._TGearList.AddRange(GearSortButton.GetSortedTGearList());
				this.AppllyFilterTGear(this._FilterList);
				if (this._Mode == GearListPopupContents.Mode.garage)
				{
					// Garage mode pads with nulls up to capacity, so empty slots show as cells.
					// For example, capacity 10 and 6 filtered gears add 4 nulls. Because padding
					// comes after filtering, the empty message stays hidden whenever capacity is
					// above zero.
					while (Player.Instance._gearCapcity > this._TGearList.Count)
					{
						this._TGearList.Add(null);
					}
				}
				this._GoNothing.GetComponentInChildren<Text>(true).text = "表示できるギアがありません";
				this._GoNothing.SetActive(this._TGearList.Count == 0);
				break;
			}
		}
		// The delegate is assigned before ReloadData so the scroller asks this object for counts
		// and cells.
		this._Scroller.Delegate = this;
		this._Scroller.ReloadData(aScrollPos);
	}

	/// <summary>
	/// The active factory tab's graphics tween to white and the other two to gray over 0.3 seconds,
	/// or at once when aImmediate is set. Non-factory modes leave all colors unchanged.
	/// </summary>
	private void SetTabColor(bool aImmediate)
	{
		float single = 0.3f;
		if (aImmediate)
		{
			single = 0f;
		}
		Graphic[] componentsInChildren = this._BtnGearTab.GetComponentsInChildren<Graphic>();
		Graphic[] graphicArray = this._BtnMaetialTab.GetComponentsInChildren<Graphic>();
		Graphic[] componentsInChildren1 = this._BtnPartsTab.GetComponentsInChildren<Graphic>();
		for (int i = 0; i < componentsInChildren.Length; i++)
		{
			switch (this._Mode)
			{
				case GearListPopupContents.Mode.factory_gear:
				{
					componentsInChildren[i].DOColor(Color.white, single);
					continue;
				}
				case GearListPopupContents.Mode.factory_material:
				case GearListPopupContents.Mode.factory_parts:
				{
					componentsInChildren[i].DOColor(Color.gray, single);
					continue;
				}
				default:
				{
					continue;
				}
			}
		}
		for (int j = 0; j < graphicArray.Length; j++)
		{
			switch (this._Mode)
			{
				case GearListPopupContents.Mode.factory_material:
				{
					graphicArray[j].DOColor(Color.white, single);
					continue;
				}
				case GearListPopupContents.Mode.factory_gear:
				case GearListPopupContents.Mode.factory_parts:
				{
					graphicArray[j].DOColor(Color.gray, single);
					continue;
				}
				default:
				{
					continue;
				}
			}
		}
		for (int k = 0; k < componentsInChildren1.Length; k++)
		{
			switch (this._Mode)
			{
				case GearListPopupContents.Mode.factory_parts:
				{
					componentsInChildren1[k].DOColor(Color.white, single);
					continue;
				}
				case GearListPopupContents.Mode.factory_gear:
				case GearListPopupContents.Mode.factory_material:
				{
					componentsInChildren1[k].DOColor(Color.gray, single);
					continue;
				}
				default:
				{
					continue;
				}
			}
		}
	}

	private void Start()
	{
		// The tab row is shown only in the three factory modes.
		this._GoTabRoot.SetActive((this._Mode == GearListPopupContents.Mode.factory_gear || this._Mode == GearListPopupContents.Mode.factory_material ? true : this._Mode == GearListPopupContents.Mode.factory_parts));
		// Each tab switches the mode, recolors the tabs and reloads with null filters, so the
		// stored _FilterList is applied again.
		this._BtnGearTab._button.SetOnClick(null, (object _) => {
			this._Mode = GearListPopupContents.Mode.factory_gear;
			this.SetTabColor(false);
			this.Reload(0f, null, null, 0);
		}, false, false);
		this._BtnMaetialTab._button.SetOnClick(null, (object _) => {
			this._Mode = GearListPopupContents.Mode.factory_material;
			this.SetTabColor(false);
			this.Reload(0f, null, null, 0);
		}, false, false);
		this._BtnPartsTab._button.SetOnClick(null, (object _) => {
			this._Mode = GearListPopupContents.Mode.factory_parts;
			this.SetTabColor(false);
			this.Reload(0f, null, null, 0);
		}, false, false);
		this.SetTabColor(true);
		// Friend mode keeps the MGear default, because neither branch matches it.
		GearSortButton.SortType sortType = GearSortButton.SortType.MGear;
		if (this._Mode == GearListPopupContents.Mode.garage || this._Mode == GearListPopupContents.Mode.expedition || this._Mode == GearListPopupContents.Mode.deck)
		{
			sortType = GearSortButton.SortType.TGear;
		}
		else if (this._Mode == GearListPopupContents.Mode.factory_gear || this._Mode == GearListPopupContents.Mode.factory_material || this._Mode == GearListPopupContents.Mode.factory_parts)
		{
			sortType = GearSortButton.SortType.MGear;
		}
		// The sort button is added to the instantiated button's object. A change of sort type runs
		// OnPopupOpen again, which rebuilds the filter groups.
		this._gearSortButton = this._gearSortButtonInstantiater._GoInst.GetComponentInChildren<Button>().gameObject.AddComponent<GearSortButton>();
		this._gearSortButton.Init(sortType);
		if (sortType == GearSortButton.SortType.TGear)
		{
			this._gearSortButton._onSortTypeChangeTGear = (GearSortButton.GearSortTypeTGear type) => {
				this.OnPopupOpen();
			};
		}
		else if (sortType == GearSortButton.SortType.MGear)
		{
			this._gearSortButton._onSortTypeChangeMGear = (GearSortButton.GearSortTypeMGear type) => this.OnPopupOpen();
		}
		// Fixed layout tweaks: the popup moves to y 50, child 1/0 is hidden and child 1/2 moves to
		// y -288. These rely on the prefab's child order.
		Vector2 anchoredPosition = base.GetComponent<RectTransform>().anchoredPosition;
		anchoredPosition.y = 50f;
		base.GetComponent<RectTransform>().anchoredPosition = anchoredPosition;
		GameObject goNoGEAR = base.transform.GetChild(1).GetChild(0).gameObject;
		goNoGEAR.SetActive(false);
		GameObject gameObject = base.transform.GetChild(1).GetChild(2).gameObject;
		Vector2 vector2 = gameObject.GetComponent<RectTransform>().anchoredPosition;
		vector2.y = -288f;
		gameObject.GetComponent<RectTransform>().anchoredPosition = vector2;
	}

	public enum Mode
	{
		/// <summary>
		/// The first three modes are factory tabs listing master gears; garage, expedition and deck
		/// list owned gears; friend lists nothing.
		/// </summary>
		factory_gear,
		factory_material,
		factory_parts,
		garage,
		expedition,
		deck,
		friend
	}
}
