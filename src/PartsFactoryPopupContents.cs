/*
 * Drives the popup that shows how one gear part is made: a material tab and a parts tab, a
 * two-column scroller listing what the chosen recipe needs, the discounted cost, and buttons to
 * create, search the bazaar or find quests. SetParts must run first, because it calls SetButton,
 * which caches the scroller and the UISysMPartsRoot that every later method reads. The enabled
 * flag of the first recipe button is the tab state: when that button is disabled the material tab
 * is active, and UpdateCost, GetNumberOfCells, GetCellView and the create button all branch on it.
 * Every live instance is kept in a static list so that a creation can also refresh the popup
 * beneath.
 */
using System;
using System.Collections.Generic;
using DB.Master;
using DG.Tweening;
using EnhancedUI.EnhancedScroller;
using MiniJSON;
using UnityEngine;
using UnityEngine.UI;

public class PartsFactoryPopupContents : MonoBehaviour, IEnhancedScrollerDelegate
{
	/// <summary>
	/// Holds instances in Awake order: each is added in Awake and removed in OnDestroy, so the
	/// entry second from the end belongs to the factory popup opened before the newest one.
	/// </summary>
	private static List<PartsFactoryPopupContents> gPartsFactoryPopupContentsList;
	/// <summary>
	/// Rates are in ten-thousandths: UpdateCost subtracts the player's factory rate from this and
	/// divides by 10000.
	/// </summary>
	private const int BASE_DISCOUNT_LATE = 10000;
	[SerializeField]
	private ButtonInstantiater[] _BtnRecipeArr;
	[SerializeField]
	private ButtonInstantiater _BtnVerChange;
	[SerializeField]
	private ButtonInstantiater _BtnGenerationChange;
	[SerializeField]
	private ButtonInstantiater _BtnCreate;
	[SerializeField]
	private Text _Cost;
	[SerializeField]
	private Text _HaveGold;
	public EnhancedScrollerCellView _CellViewMaterial;
	public EnhancedScrollerCellView _CellViewParts;
	public EnhancedScroller _Scroller;
	private UISysMPartsRoot _UISysMPartsRoot;
	public ButtonInstantiater _BtnFavQuestList;
	public m_gear_parts _MParts;
	public int _Ver;

	/// <summary>
	/// Null before any instance has woken or after all have been destroyed; otherwise whatever Peek
	/// returns from the instance list.
	/// </summary>
	public static PartsFactoryPopupContents i
	{
		get
		{
			if (PartsFactoryPopupContents.gPartsFactoryPopupContentsList == null)
			{
				return null;
			}
			if (PartsFactoryPopupContents.gPartsFactoryPopupContentsList.Count == 0)
			{
				return null;
			}
			return PartsFactoryPopupContents.gPartsFactoryPopupContentsList.Peek<PartsFactoryPopupContents>();
		}
	}

	private void Awake()
	{
		if (PartsFactoryPopupContents.gPartsFactoryPopupContentsList == null)
		{
			PartsFactoryPopupContents.gPartsFactoryPopupContentsList = new List<PartsFactoryPopupContents>();
		}
		PartsFactoryPopupContents.gPartsFactoryPopupContentsList.Add(this);
	}

	/// <summary>
	/// Clears every owned part's _IsPartsMergeFeedHave flag before the recipe is shown, so marks
	/// left from an earlier popup do not carry over.
	/// </summary>
	public void SetParts(m_gear_parts aMParts)
	{
		this._MParts = aMParts;
		base.GetComponent<UISysMPartsRoot>()._data = this._MParts;
		for (int i = 0; i < Player.Instance.Parts.Count; i++)
		{
			Player.Instance.Parts[i]._IsPartsMergeFeedHave = false;
		}
		Transform transform = base.transform.Find("PartsInfo/PartsInfoLarge/btnBazaar");
		Button component = transform.GetComponent<ButtonInstantiater>()._button;
		// Pressing the bazaar button stores the master part as the bazaar search target and pushes
		// the Bazaar scene.
		component.SetOnClick(null, delegate(object obj)
		{
			Debug.Log("バザーで探そう:" + aMParts.id);
			BazaarPerts.SearchPerts = aMParts;
			SceneMan.Push("Bazaar", null, true, true);
		}, false);
		int facilityMinimumLv = Player.Instance.GetFacilityMinimumLv(Def.Enum.FacilityType.GearBazaar);
		// The button is hidden rather than disabled while the player's level is below the lowest
		// level of the gear bazaar facility.
		if (Player.Instance.Lv.Value < facilityMinimumLv)
		{
			component.gameObject.SetActive(false);
		}
		this.SetButton();
	}

	/// <summary>
	/// Switches the shown data to the variation at index _Ver and rebuilds tabs, cells and cost for
	/// it. SetButton must already have cached _UISysMPartsRoot and _Scroller, and _Ver must be a
	/// valid index into _variationPartsList.
	/// </summary>
	public void OnToggleVer()
	{
		// GetComponent returns the same component that SetButton cached, so the reads that follow
		// see the new variation.
		base.GetComponent<UISysMPartsRoot>()._data = this._MParts._variationPartsList[this._Ver];
		bool canCreateFromMaterial = this._UISysMPartsRoot._data._canCreateFromMaterial;
		bool canCreateFromParts = this._UISysMPartsRoot._data._canCreateFromParts;
		bool haveAllRequiredMaterial = this._UISysMPartsRoot._data._haveAllRequiredMaterial;
		bool haveAllRequiredParts = this._UISysMPartsRoot._data._haveAllRequiredParts;
		this._BtnRecipeArr[0].gameObject.SetActive(canCreateFromMaterial);
		this._BtnRecipeArr[1].gameObject.SetActive(canCreateFromParts);
		this.SetTab(canCreateFromMaterial, canCreateFromParts, haveAllRequiredMaterial, haveAllRequiredParts);
		// The cells are cleared and the merge flags reset before the reload, so rows built for the
		// new recipe start fresh; the reload scrolls back to the top.
		this._Scroller.ClearAll();
		this.ResetIsPartsMergeFeedHave();
		this._Scroller.ReloadData(0f);
		this.UpdateCost();
	}

	private void OnDestroy()
	{
		PartsFactoryPopupContents.gPartsFactoryPopupContentsList.Remove(this);
	}

	public void ReloadScroll()
	{
		this._Scroller.Delegate = this;
		this._Scroller.ReloadData(0f);
	}

	/// <summary>
	/// aParts false selects the material tab by disabling button 0; true selects the parts tab by
	/// disabling button 1. The disabled button is the selected one and is drawn in its active
	/// color, tweened when aTweenColor is set.
	/// </summary>
	private void SelectTab(bool aParts, bool aTweenColor)
	{
		if (!aParts)
		{
			this._BtnRecipeArr[0]._button.enabled = false;
			this._BtnRecipeArr[1]._button.enabled = true;
			this._BtnRecipeArr[0]._button.SetActiveColor(true, aTweenColor);
			this._BtnRecipeArr[1]._button.SetActiveColor(false, aTweenColor);
		}
		else
		{
			this._BtnRecipeArr[0]._button.enabled = true;
			this._BtnRecipeArr[1]._button.enabled = false;
			this._BtnRecipeArr[0]._button.SetActiveColor(false, aTweenColor);
			this._BtnRecipeArr[1]._button.SetActiveColor(true, aTweenColor);
		}
	}

	/// <summary>
	/// Picks the starting tab. With both recipes available, factory_gear mode chooses the material
	/// tab unless materials are short while all parts are held, in which case it chooses parts;
	/// factory_material mode chooses material; any other mode chooses parts. With one recipe that
	/// one is chosen; with none, the button states stay as they were.
	/// </summary>
	private void SetTab(bool canCreateFromMaterial, bool canCreateFromParts, bool haveAllRequiredMaterial, bool haveAllRequiredParts)
	{
		if (canCreateFromMaterial && canCreateFromParts)
		{
			// Reads GearListPopupContents.i, so a gear list popup must exist whenever both recipes
			// are available.
			if (GearListPopupContents.i._Mode == GearListPopupContents.Mode.factory_gear)
			{
				if (haveAllRequiredMaterial)
				{
					if (haveAllRequiredParts)
					{
						this.SelectTab(false, false);
					}
					else
					{
						this.SelectTab(false, false);
					}
				}
				else if (haveAllRequiredParts)
				{
					this.SelectTab(true, false);
				}
				else
				{
					this.SelectTab(false, false);
				}
			}
			else if (GearListPopupContents.i._Mode == GearListPopupContents.Mode.factory_material)
			{
				this.SelectTab(false, false);
			}
			else
			{
				this.SelectTab(true, false);
			}
		}
		else if (canCreateFromMaterial)
		{
			this.SelectTab(false, false);
		}
		else if (canCreateFromParts)
		{
			this.SelectTab(true, false);
		}
	}

	private void SetButton()
	{
		// Caches the scroller and root component that every later method uses, so this must run
		// before OnToggleVer, UpdateCost or any scroller callback.
		this._Scroller = base.GetComponentInChildren<EnhancedScroller>();
		this._UISysMPartsRoot = base.GetComponent<UISysMPartsRoot>();
		// Each tab click selects its tab with a color tween, then rebuilds the list and the cost
		// through OnToggleRecipe.
		this._BtnRecipeArr[0]._button.SetOnClick(null, delegate(object _)
		{
			this.SelectTab(false, true);
			this.OnToggleRecipe();
		}, false);
		this._BtnRecipeArr[1]._button.SetOnClick(null, delegate(object _)
		{
			this.SelectTab(true, true);
			this.OnToggleRecipe();
		}, false);
		bool canCreateFromMaterial = this._UISysMPartsRoot._data._canCreateFromMaterial;
		bool canCreateFromParts = this._UISysMPartsRoot._data._canCreateFromParts;
		bool haveAllRequiredMaterial = this._UISysMPartsRoot._data._haveAllRequiredMaterial;
		bool haveAllRequiredParts = this._UISysMPartsRoot._data._haveAllRequiredParts;
		this._BtnRecipeArr[0].gameObject.SetActive(canCreateFromMaterial);
		this._BtnRecipeArr[1].gameObject.SetActive(canCreateFromParts);
		this.SetTab(canCreateFromMaterial, canCreateFromParts, haveAllRequiredMaterial, haveAllRequiredParts);
		// Checks _MParts itself, not the variation currently held in _data.
		if (!this._MParts._canCreateFromMaterial && !this._MParts._canCreateFromParts)
		{
			this._BtnCreate._button.enabled = false;
			this._BtnCreate._button.SetActiveColor(false, false);
		}
		this._BtnCreate._button.SetOnClick(null, delegate(object _)
		{
			if (!this._BtnRecipeArr[0]._button.enabled)
			{
				SingletonBehaviour<PopUpMan>.i.ShowPartsCreateFromMaterial(this._UISysMPartsRoot._data, delegate
				{
					// After a material creation, every owned part's selection is cleared to -1,
					// then the gear list, the parts list, the factory popup beneath and this one
					// are refreshed, each reload keeping its scroll position.
					for (int i = 0; i < Player.Instance.Parts.Count; i++)
					{
						Player.Instance.Parts[i]._isSelected = -1;
					}
					if (GearListPopupContents.i)
					{
						GearListPopupContents.i._scroller.ReloadData(GearListPopupContents.i._scroller.NormalizedScrollPosition);
					}
					if (PartsListPopupContents.i)
					{
						PartsListPopupContents.i.Reload(null, null);
					}
					// A factory popup beneath exists only while at least two instances are alive;
					// it is read from the entry second from the end of the list.
					if (PartsFactoryPopupContents.gPartsFactoryPopupContentsList.Count >= 2)
					{
						PartsFactoryPopupContents partsFactoryPopupContents = PartsFactoryPopupContents.gPartsFactoryPopupContentsList[PartsFactoryPopupContents.gPartsFactoryPopupContentsList.Count - 2];
						partsFactoryPopupContents._UISysMPartsRoot.CheckAndUpdate();
						partsFactoryPopupContents._Scroller.ReloadData(partsFactoryPopupContents._Scroller.NormalizedScrollPosition);
					}
					this._UISysMPartsRoot.CheckAndUpdate();
					this._Scroller.ReloadData(this._Scroller.NormalizedScrollPosition);
				});
			}
			else
			{
				// The parts recipe passes an empty completion callback, so nothing is refreshed
				// after that creation.
				SingletonBehaviour<PopUpMan>.i.ShowPartsCreateFromParts(this._UISysMPartsRoot._data, delegate
				{
				});
			}
		}, false);
		// The cost text is recomputed each time the root component runs its check.
		this._UISysMPartsRoot._OnCheck = delegate
		{
			this.UpdateCost();
		};
		this.UpdateCost();
		this._BtnFavQuestList._button.SetOnClick(null, delegate(object _)
		{
			// The quest button stays non-interactable from the click until the quest popup's
			// callback runs, which blocks repeated searches; the search notice stays up for 0.5
			// seconds, then the popup opens and the notice is hidden.
			this._BtnFavQuestList._button.interactable = false;
			GameObject systemNoticeNode = SingletonBehaviour<SystemNoticeManager>.i.ShowNotice(SystemNoticeManager.PositionType.Center, "クエストを検索しています。", 0f, true);
			this.WaitForSeconds(0.5f, delegate
			{
				SingletonBehaviour<PopUpMan>.i.ShowFavMaterialQuest(delegate
				{
					this._BtnFavQuestList._button.interactable = true;
				});
				SingletonBehaviour<SystemNoticeManager>.i.HideNotice(systemNoticeNode);
			});
		}, false);
	}

	/// <summary>
	/// Uses the creation price on the material tab and the composition price on the parts tab,
	/// scales it by (10000 - _gearCapcityFactory) / 10000 and rounds half away from zero. For
	/// example, a price of 25 with a rate of 5000 gives 12.5, shown as 13; a price of 1500 with a
	/// rate of 2000 gives 1200.
	/// </summary>
	private void UpdateCost()
	{
		double price;
		if (!this._BtnRecipeArr[0]._button.enabled)
		{
			price = Math.Round((double)(this._UISysMPartsRoot._data.creation_price * ((BASE_DISCOUNT_LATE - Player.Instance._gearCapcityFactory) / 10000f)), MidpointRounding.AwayFromZero);
		}
		else
		{
			price = Math.Round((double)(this._UISysMPartsRoot._data.composition_price * ((BASE_DISCOUNT_LATE - Player.Instance._gearCapcityFactory) / 10000f)), MidpointRounding.AwayFromZero);
		}
		// Turns the cost red when it exceeds the player's coins.
		if ((ulong)price > Player.Instance.Coin.Value)
		{
			this._Cost.color = Color.red;
		}
		string text = price.ToString();
		this._Cost.text = text;
		this._HaveGold.text = Player.Instance.Coin.ToString() + " G";
	}

	/// <summary>
	/// Runs after a tab click has changed the button states; it does the same rebuild as
	/// OnToggleVer without switching variation.
	/// </summary>
	private void OnToggleRecipe()
	{
		this._Scroller.ClearAll();
		this.ResetIsPartsMergeFeedHave();
		this._Scroller.ReloadData(0f);
		this.UpdateCost();
	}

	private void ResetIsPartsMergeFeedHave()
	{
		for (int i = 0; i < Player.Instance.Parts.Count; i++)
		{
			Player.Instance.Parts[i]._IsPartsMergeFeedHave = false;
		}
	}

	/// <summary>
	/// Two entries share a row, so the count is halved and rounded up: 5 entries give 2 + 1 = 3
	/// rows, and 0 entries give 0.
	/// </summary>
	public int GetNumberOfCells(EnhancedScroller scroller)
	{
		if (!this._BtnRecipeArr[0]._button.enabled)
		{
			int count = this._UISysMPartsRoot._data._mGearPartsCreationDetailList.Count;
			return count / 2 + count % 2;
		}
		int count2 = this._UISysMPartsRoot._data._requiredPartsList.Count;
		return count2 / 2 + count2 % 2;
	}

	public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return 92f;
	}

	/// <summary>
	/// Row cellIndex shows entries 2*cellIndex and 2*cellIndex+1; when the count is odd, the last
	/// row's right slot gets null. Views are moved to the POPUP layer so they draw with the popup.
	/// </summary>
	public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		if (!this._BtnRecipeArr[0]._button.enabled)
		{
			MaterialCellView materialCellView = scroller.GetCellView(this._CellViewMaterial) as MaterialCellView;
			materialCellView.gameObject.SetLayerRecursively(LayerMask.NameToLayer("POPUP"), true);
			int num = cellIndex * 2;
			m_gear_parts_creation_detail mGearPartsCreationDetail = this._UISysMPartsRoot._data._mGearPartsCreationDetailList[num];
			m_gear_parts_creation_detail anMCreation = null;
			if (this._UISysMPartsRoot._data._mGearPartsCreationDetailList.Count > num + 1)
			{
				anMCreation = this._UISysMPartsRoot._data._mGearPartsCreationDetailList[num + 1];
			}
			materialCellView.SetMaterialReq(mGearPartsCreationDetail, anMCreation);
			return materialCellView;
		}
		PartsCellView partsCellView = scroller.GetCellView(this._CellViewParts) as PartsCellView;
		partsCellView.gameObject.SetLayerRecursively(LayerMask.NameToLayer("POPUP"), true);
		int num2 = cellIndex * 2;
		m_gear_parts mParts = this._UISysMPartsRoot._data._requiredPartsList[num2];
		m_gear_parts anMParts = null;
		if (this._UISysMPartsRoot._data._requiredPartsList.Count > num2 + 1)
		{
			anMParts = this._UISysMPartsRoot._data._requiredPartsList[num2 + 1];
		}
		partsCellView.SetPartsMergeRequiredParts(mParts, anMParts);
		return partsCellView;
	}
}
