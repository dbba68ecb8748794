/*
 * Drives the shop scene. It loads the shop item masters and the player's purchase history, groups
 * the items into one tab per shop_type, and feeds the selected tab's items to an EnhancedScroller.
 * Tabs start dimmed and become usable once the history request answers. Clicking a tab records it,
 * swaps the tab images and reloads the list. Each cell gets its item and the matching history
 * entry, and its buy action opens the buy popup, which reloads the list when done.
 */
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

using DB.Master;
using System.Security.Cryptography.X509Certificates;

/// <summary>
/// Purchase record for one shop item: id matches m_shop_item.id, and count is compared against
/// limit_count.
/// </summary>
public class ShopHistory
{
  public int id;
  public int count;
}

public class EventPoint
{
  public int event_point_id;
  public int quantity;
}

public class ShopScenePresenter : SceneBehaviour, IEnhancedScrollerDelegate
{
  public override string _uiName { get { return "ショップ"; } }
  public override HeaderMode _headerMode { get { return HeaderMode.common; } }
  public override bool _showSideMenu { get { return true; } }
  public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.shop; } }
  public override Action _onClickBack { get { return () => SceneMan.Push("HomeNew"); } }

  [SerializeField] private BuyPopUp _popUpBuy;
  [SerializeField] private Button[] _btnTab;
  [SerializeField] private Button _btnGoStoneShop;
  [SerializeField] private CanvasGroup[] _canvasGroup;
  [SerializeField] private Image[] _imgOn;
  [SerializeField] private Image[] _imgOff;
  [SerializeField] private Image[] _imgLine;
  [SerializeField] private EnhancedScroller _scroller;
  [SerializeField] private EnhancedScrollerCellView _itemCellView;
  [SerializeField] private int _scrollerSize;

  private List<ShopHistory> _shopHistory = new List<ShopHistory>();
  private List<List<m_shop_item>> _items = new List<List<m_shop_item>>();
  private List<List<m_shop_item_detail>> _itemsDetail = new List<List<m_shop_item_detail>>();
  int _num, _currentNum;

  public override void LoadPreparation(object aArgument)
  {
    base.LoadPreparation(aArgument);
    _popUpBuy.gameObject.SetActive(false);

    var item = MasterBase<m_shop_item>.GetAll();
    var tower = MasterBase<m_event_tower>.GetAll();

    // Counts this request as a pending load job, matched by _LoadJobDone once the reply has been
    // processed.
    _LoadJob++;
    GameApi.ShopInfo(
      ok =>
      {
        _shopHistory = ok;
        // One tab per shop_type from 0 up to the largest value; for example, types 0, 1 and 2 give
        // three tabs. The tab arrays therefore need at least that many entries.
        _num = item.Max(x => x.shop_type).ToInt() + 1;
        // A scene argument, when given, selects the starting tab.
        _currentNum = aArgument == null ? 0 : (int)aArgument;
        SetTab(_currentNum);

        for (int i = 0; i < _num; i++)
        {
          _items.Add(new List<m_shop_item>());
          _items[i].AddRange(item.FindAll(x => x.shop_type == i));
          // Drops items with limit_reset_type 4 whose purchase count has reached limit_count, so
          // sold-out limited items are hidden.
          _items[i].RemoveAll(x => x != null && x.limit_reset_type == 4 && x.limit_count == _shopHistory.Find(y => x.id == y.id).count);
          _items[i] = _items[i].OrderBy(x => x.disp_order).ToList();

          _canvasGroup[i].alpha = 1f;

          _btnTab[i].SetOnClickNoTween(i, a =>
          {
            _currentNum = (int)a;
            SetTab(_currentNum);
            _scroller.ReloadData();
          });
        }
        _LoadJobDone++;
      }
    );

    _btnGoStoneShop.SetOnClick(null, (obj) => {
        SingletonBehaviour<PopUpMan>.i.ShowExchangeStore();
    } );

    // Runs before the history reply arrives, dimming every tab until the reply sets the tabs in
    // use back to full alpha.
    for (int i = 0; i < _btnTab.Length; i++)
    {
      _canvasGroup[i].alpha = 0.5f;
    }
  }

  public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
  {
    base.OnLoaded(aArgument, aOnFadeInDone);
    _scroller.Delegate = this;
  }

  private void SetTab(int index)
  {
    for (int i = 0; i < _btnTab.Length; i++)
    {
      // The selected tab shows its on image. The others show their off image and separator line.
      _imgOn[i].gameObject.SetActive(i == index);
      _imgOff[i].gameObject.SetActive(i != index);
      _imgLine[i].gameObject.SetActive(i != index);
    }
  }

  //ここからスクロ―ル

  public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
  {
    var cellView = _scroller.GetCellView(_itemCellView) as ShopCellView;
    // List.Find returns null for items never bought, so those cells receive no history entry.
    cellView.SetData(_items[_currentNum][dataIndex], _shopHistory.Find(x => x.id == _items[_currentNum][dataIndex].id));

    cellView.buy = (data, shopHistory) =>
    {
      _popUpBuy.Init(data, shopHistory, () => _scroller.ReloadData());

    };

    return cellView;
  }

  public int GetNumberOfCells(EnhancedScroller scroller)
  {
    return _items[_currentNum].Count;
  }

  public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
  {
    return _scrollerSize;
  }
}
