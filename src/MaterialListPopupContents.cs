/*
 * Shows the material list popup as a two-column scroller, filtered to owned materials, unowned
 * master materials or favourites. On open, one filter group is registered with _SortFilter2, whose
 * callback calls Reload. Reload fills either the player list or the master list, toggles the
 * empty-state object, and has the scroller ask this class for its row count and views. A separate
 * button opens the favourite-material quest search behind a short notice.
 */
using DB.Master;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class MaterialListPopupContents : PopupContentsListBase
{
	/// <summary>
	/// Values match the positions of the three filter options added in OnPopupOpen, because the
	/// selected index is cast straight to this enum.
	/// </summary>
	public enum Mode
	{
		have = 0,
		dont_have = 1,
		favorite = 2
	}

	private Button _BtnMode;

	public ButtonInstantiater _BtnFavQuestList;

	[SerializeField]
	private GameObject _GoNothing;

	/// <summary>
	/// Filled in have mode; _MMatList serves the other two modes.
	/// </summary>
	private List<TMaterial> _TMatList;

	private List<m_material> _MMatList;

	protected override void Awake()
	{
		base.Awake();
		// Hidden until a Reload finds nothing to show.
		_GoNothing.SetActive(false);
	}

	private void Start()
	{
		_BtnFavQuestList._button.SetOnClick(null, delegate(object _)
		{
			// The button stays disabled until the quest popup reports back through its callback,
			// which blocks repeated clicks. The notice is hidden 0.5 seconds after it appears,
			// once the popup is requested.
			_BtnFavQuestList._button.interactable = false;
			GameObject systemNoticeNode = SingletonBehaviour<SystemNoticeManager>.i.ShowNotice(SystemNoticeManager.PositionType.Center, "クエストを検索しています。", 0f, true);
			this.WaitForSeconds(0.5f, delegate
			{
				SingletonBehaviour<PopUpMan>.i.ShowFavMaterialQuest(delegate
				{
				_BtnFavQuestList._button.interactable = true;
				});
				SingletonBehaviour<SystemNoticeManager>.i.HideNotice(systemNoticeNode);
			});
		});
	}

	public override void OnPopupOpen()
	{
		base.OnPopupOpen();
		List<SortFilter2.SortFilterInfo> list = new List<SortFilter2.SortFilterInfo>();
		SortFilter2.SortFilterInfo item = new SortFilter2.SortFilterInfo
		{
			_Mode = SortFilter2.Mode.filter,
			_Title = "フィルタ",
			_List = {
				"所持している",
				"所持していない",
				"お気に入り"
			}
		};
		list.Add(item);
		_SortFilter2.Init("material_list", list, delegate(List<int> sort, List<int> filer)
		{
			Reload(sort, filer);
			});
	}

	private void Reload(List<int> aSortList, List<int> aFilterList)
	{
		// Only the first filter entry is read, so one mode applies at a time.
		switch ((Mode)aFilterList[0])
		{
		case Mode.have:
			_TMatList = Player.Instance.Materials.FindAll((TMaterial a) => a.Count != 0);
			_GoNothing.SetActive((_TMatList.Count) == 0);
			break;
		case Mode.dont_have:
			_MMatList = MasterBase<m_material>.GetAll(false);
			_MMatList = _MMatList.FindAll((m_material a) => a._haveCount == 0);
			_GoNothing.SetActive((_MMatList.Count) == 0);
			break;
		case Mode.favorite:
			{
				_MMatList = MasterBase<m_material>.GetAll(false);
				_MMatList = _MMatList.FindAll((m_material a) => a._isFavorite);
				break;
			}
		}
		// Setting the delegate before ReloadData makes the scroller call back into
		// GetNumberOfCells and GetCellView below.
		base._Scroller.Delegate = this;
		base._Scroller.ReloadData();
	}

	public override int GetNumberOfCells(EnhancedScroller scroller)
	{
		switch ((Mode)_filterInfo[0])
		{
		case Mode.have:
			// Two materials per row, rounding up: 5 materials give 5/2 + 5%2 = 2 + 1 = 3 rows.
			return _TMatList.Count / 2 + _TMatList.Count % 2;
		case Mode.dont_have:
		case Mode.favorite:
			return _MMatList.Count / 2 + _MMatList.Count % 2;
		default:
			return 0;
		}
	}

	public override float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
	{
		return 92f;
	}

	public override EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
	{
		MaterialCellView materialCellView = scroller.GetCellView(_CellView) as MaterialCellView;
		// Puts the recycled view and all its children on the POPUP layer.
		materialCellView.gameObject.SetLayerRecursively(LayerMask.NameToLayer("POPUP"));
		// Row n shows items 2n and 2n+1. On the last row of an odd count, the second slot is
		// passed as null; e.g. row 2 of 5 items gets index 4 and null.
		int num = cellIndex * 2;
		switch ((Mode)_filterInfo[0])
		{
		case Mode.have:
			{
				TMaterial tMaterial = _TMatList[num];
				TMaterial tMat2 = null;
				if (_TMatList.Count > num + 1)
				{
					tMat2 = _TMatList[num + 1];
				}
				materialCellView.SetMaterial(tMaterial, tMat2);
				return materialCellView;
			}
		case Mode.dont_have:
		case Mode.favorite:
			{
				m_material m_material = _MMatList[num];
				m_material m_mat2 = null;
				if (_MMatList.Count > num + 1)
				{
					m_mat2 = _MMatList[num + 1];
				}
				materialCellView.SetMaterial(m_material, m_mat2);
				return materialCellView;
			}
		default:
			return null;
		}
	}
}
