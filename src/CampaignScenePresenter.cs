using System;
using System.Collections.Generic;
using DB.Master;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Scene "CampaignList": a tab each for the gachas, the events and the packs on sale
/// (CampaignListCellView rows). The argument picks the opening tab. A row whose campaign has ended
/// asks its tab to be built again (UpdateEvent, UpdateGacha, UpdateChargesItemInfo).
/// </summary>
public class CampaignScenePresenter : SceneBehaviour, IEnhancedScrollerDelegate
{
    public enum TabState
    {
        GACHA,
        EVENT,
        OTHER,
    }

    public override string _uiName { get { return "キャンペーン"; } }
    public override HeaderMode _headerMode { get { return HeaderMode.common; } }
    public override Action _onClickBack { get { return () => SceneMan.Push("HomeNew"); } }

    // One per TabState, in its order.
    [SerializeField] private Button[] _btnTab;
    [SerializeField] private EnhancedScroller _scroller;
    [SerializeField] private CampaignListCellView _cellView;
    [SerializeField] private float _cellSize;

    private readonly Dictionary<TabState, List<CampaignInfo>> _campaigns = new Dictionary<TabState, List<CampaignInfo>>();
    private TabState _tab;

    public override void LoadPreparation(object aArgument)
    {
        base.LoadPreparation(aArgument);
        _tab = aArgument is TabState ? (TabState)aArgument : TabState.GACHA;
        CampaignListCellView._campaignScenePresenter = this;
        // The row template is not a row: its countdown would run without a campaign.
        _cellView.gameObject.SetActive(false);
        UpdateEvent(null, false, false);
        UpdateGacha(null, false, false);
        _LoadJob++;
        UpdateChargesItemInfo(() => _LoadJobDone++, false, false);
    }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);
        _scroller.Delegate = this;
        for (int i = 0; i < _btnTab.Length; i++)
        {
            _btnTab[i].SetOnClickNoTween(i, a => SetTab((TabState)(int)a));
        }
        SetTab(_tab);
    }

    private void SetTab(TabState aTab)
    {
        _tab = aTab;
        _scroller.ReloadData(0f);
    }

    // Puts a tab's rows in place; the shown tab is reloaded when aIsReload.
    private void SetList(TabState aTab, List<CampaignInfo> aList, Action aOnDone, bool aIsReload, bool aIsResetPosition)
    {
        _campaigns[aTab] = aList;
        if (aIsReload && _tab == aTab && _scroller.Delegate != null)
        {
            _scroller.ReloadData(aIsResetPosition ? 0f : _scroller.NormalizedScrollPosition);
        }
        if (aOnDone != null)
        {
            aOnDone();
        }
    }

    /// <summary>
    /// The events (m_event without a gacha) until their end of display; the scene button opens
    /// the event's scene, the info button its description page.
    /// </summary>
    public void UpdateEvent(Action aOnDone, bool aIsReload, bool aIsResetPosition)
    {
        var now = GameApiBase.NowServerTimeDateTime;
        var list = new List<CampaignInfo>();
        foreach (var ev in m_event.GetAll())
        {
            if (ev.gacha_id != 0 || !IsOn(ev.enabled_from, ev.enabled_to, now))
            {
                continue;
            }
            var tower = m_event_tower.FindIgnoreNull(a => a.event_id == ev.id);
            string scene = ev.scene_name;
            string url = ev.description_url;
            list.Add(new CampaignInfo
            {
                m_CampaignType = CampaignInfo.CampaignType.EVENT,
                _BannerId = ev.event_banner_id,
                CampaignStart = Date(ev.availabled_from),
                CampaignEnd = Date(ev.availabled_to),
                RankingFixedAt = tower != null && !string.IsNullOrEmpty(tower.ranking_fixed_at) ? Date(tower.ranking_fixed_at) : Date(ev.availabled_to),
                CampaignFrom = Date(ev.enabled_from),
                CampaignTo = Date(ev.enabled_to),
                m_Desription = ev.discription,
                OnClickScene = _ => SceneMan.Push(scene),
                OnClickDescription = string.IsNullOrEmpty(url) ? (Action<object>)null : _ => WebViewManager.Show(url),
            });
        }
        SetList(TabState.EVENT, list, aOnDone, aIsReload, aIsResetPosition);
    }

    /// <summary>
    /// The gacha campaigns (m_event with a gacha) while they are on; the scene button opens the
    /// gacha.
    /// </summary>
    public void UpdateGacha(Action aOnDone, bool aIsReload, bool aIsResetPosition)
    {
        var now = GameApiBase.NowServerTimeDateTime;
        var list = new List<CampaignInfo>();
        foreach (var ev in m_event.GetAll())
        {
            if (ev.gacha_id == 0 || !IsOn(ev.enabled_from, ev.enabled_to, now))
            {
                continue;
            }
            list.Add(new CampaignInfo
            {
                m_CampaignType = CampaignInfo.CampaignType.GACHA,
                _BannerId = ev.event_banner_id,
                CampaignFrom = Date(ev.enabled_from),
                CampaignTo = Date(ev.enabled_to),
                m_Desription = ev.discription,
                OnClickScene = _ => SceneMan.Push("Gacha"),
            });
        }
        SetList(TabState.GACHA, list, aOnDone, aIsReload, aIsResetPosition);
    }

    /// <summary>
    /// The packs on sale (billing items with a purchase term) while the player's term since
    /// registration lasts, with the purchases left; the scene button opens the exchange store.
    /// </summary>
    public void UpdateChargesItemInfo(Action aOnDone, bool aIsReload, bool aIsResetPosition)
    {
        GameApi.ChargesItemInfo(bought =>
        {
            var now = GameApiBase.NowServerTimeDateTime;
            var list = new List<CampaignInfo>();
            foreach (var item in m_billing_shop_item.GetAll())
            {
                if (item.purchaseable_term_days <= 0)
                {
                    continue;
                }
                var limit = Util.UnixTime.FromUnixTime(Player.Instance.Registered + 3600L * 24 * item.purchaseable_term_days);
                var done = bought.Find(a => a.item_id == item.id);
                int left = item.purchase_limit_count - (done != null ? done.purchase_num : 0);
                if (now > limit || left <= 0)
                {
                    continue;
                }
                list.Add(new CampaignInfo
                {
                    m_CampaignType = CampaignInfo.CampaignType.OTHER,
                    _BannerId = item.banner_img_id,
                    CampaignFrom = Date(item.enabled_from),
                    CampaignTo = Date(item.enabled_to),
                    ElapsedTime = limit - now,
                    m_ItemPurchaseable_term_days = item.purchaseable_term_days,
                    m_Purchaselimit = left,
                    m_Desription = item.description,
                    OnClickScene = _ => SingletonBehaviour<PopUpMan>.i.ShowExchangeStore(),
                });
            }
            SetList(TabState.OTHER, list, aOnDone, aIsReload, aIsResetPosition);
        }, e =>
        {
            SetList(TabState.OTHER, new List<CampaignInfo>(), aOnDone, aIsReload, aIsResetPosition);
        });
    }

    static DateTime Date(string aText)
    {
        return string.IsNullOrEmpty(aText) ? DateTime.MaxValue : DateTime.Parse(aText);
    }

    static bool IsOn(string aFrom, string aTo, DateTime aNow)
    {
        return (string.IsNullOrEmpty(aFrom) || Date(aFrom) <= aNow) && aNow <= Date(aTo);
    }

    public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
    {
        var cell = scroller.GetCellView(_cellView) as CampaignListCellView;
        cell.Init(_campaigns[_tab][dataIndex]);
        return cell;
    }

    public int GetNumberOfCells(EnhancedScroller scroller)
    {
        return _campaigns.ContainsKey(_tab) ? _campaigns[_tab].Count : 0;
    }

    public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
    {
        return _cellSize;
    }
}
