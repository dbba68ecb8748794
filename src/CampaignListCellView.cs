/*
 * Fills one scroller row with a campaign's banner, type label, date range, countdown and status
 * badge, then keeps the countdown and status current. Init takes a CampaignInfo and fetches its
 * banner if the info has none cached. It resets the parts of the date row that an earlier gacha
 * may have changed, computes the remaining time spans, and writes the campaign state back onto the
 * CampaignInfo before painting labels from it. After that, Update calls UpdataTime and then
 * UpdateStatus about once a second; the order matters because UpdateStatus reads the spans that
 * UpdataTime sets. When a campaign's window has passed, UpdateStatus asks the shared static
 * presenter to refresh that category.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using System;

public class CampaignListCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private Image m_CampaignImage;
    [SerializeField]
    private Text m_CampaignRemainingTime;
    /// <summary>
    /// The parent of this text holds the date row. Its child 0 is the period label, and children 1
    /// to 3 are hidden when a gacha spans calendar years.
    /// </summary>
    [SerializeField]
    private Text m_CampaignTo;  //カンパニー終了
    [SerializeField]
    private Text m_CampaignFrom; //カンパニー開始
    [SerializeField]
    private Button m_CampaignSceneButton;
    [SerializeField]
    private Button m_CampaignOnClickDescriptionButton;
    [SerializeField]
    private Text m_CampaignTypeText;
    [SerializeField]
    private Text m_CampaignStateText;
    /// <summary>
    /// Its parent row is made visible only for OTHER campaigns; the other types hide it.
    /// </summary>
    [SerializeField]
    private Text m_Purchaselimit;


    /// <summary>
    /// This field is static, so every cell shares one presenter. It is used only when a campaign
    /// has expired, to ask for that category to be reloaded.
    /// </summary>
    public static CampaignScenePresenter _campaignScenePresenter = null;
    /// <summary>
    /// These three spans are first filled by Init and then recomputed on every tick by UpdataTime.
    /// UpdateStatus reads them for both the countdown text and the status badge.
    /// </summary>
    private TimeSpan RemainingTimeEvent;
    private TimeSpan RemainingTimeGacha;
    private TimeSpan RemainingTimeShopItem;

    private CampaignInfo m_CampaignInfo;

    private System.DateTime m_TimeNow;
    /// <summary>
    /// This holds the player's registration time plus m_SevenDaySecond, and it is the deadline that
    /// OTHER campaigns count down to.
    /// </summary>
    private System.DateTime m_PlayerLimitTime;

    /// <summary>
    /// Holds the purchasable term converted to seconds, for example 7 days gives 3600 × 24 × 7 =
    /// 604800. The 3600L literal keeps the product in long arithmetic.
    /// </summary>
    public long m_SevenDaySecond;
    /// <summary>
    /// Counts down by frame time, and Update refreshes the row each time it reaches zero, which is
    /// roughly once a second.
    /// </summary>
    public float m_Time = 1f;

    void OnDestroy()
    {
        m_CampaignImage = null;
        m_CampaignInfo = null;
        // The field is static, so clearing it here clears it for every cell, not only this one.
        _campaignScenePresenter = null;
    }

    /// <summary>
    /// Must run before the first Update, because UpdataTime and UpdateStatus read m_CampaignInfo
    /// and m_PlayerLimitTime, which are set here.
    /// </summary>
    public void Init(CampaignInfo _campaignInfo)
    {
        m_CampaignInfo = _campaignInfo;

        if (m_CampaignInfo.CampaignImage == null)
        {
            // The callback caches the sprite on the info for later rows. It applies the sprite to
            // this image only if the image still exists and the cell still shows the same info,
            // since the cell may have been rebound while the load was pending.
            SingletonBehaviour<ResourceMan>.i.GetBannerSpriteAsync(_campaignInfo._BannerId, (spr) =>
            {
                _campaignInfo.CampaignImage = spr;
                if (m_CampaignImage && m_CampaignInfo == _campaignInfo)
                {
                    m_CampaignImage.sprite = spr;
                }
            }, m_CampaignImage);
        }
        else
        {
            m_CampaignImage.sprite = m_CampaignInfo.CampaignImage;
        }
        // This reassignment makes the sprite null whenever the info has no banner yet. A null
        // sprite is what triggers the loading indicator below, and the async callback replaces it
        // later.
        m_CampaignImage.sprite = _campaignInfo.CampaignImage;
        if (m_CampaignImage.sprite == null)
        {
            SingletonBehaviour<ResourceMan>.i.SetLoadingGear(m_CampaignImage);
        }

        //ビジュアルシーン
        m_CampaignSceneButton.SetOnClick(null, _campaignInfo.OnClickScene);

        //情報表示
        m_CampaignOnClickDescriptionButton.SetOnClick(null, _campaignInfo.OnClickDescription);

        // The description button is shown only when the info provides a click handler.
        if (_campaignInfo.OnClickDescription == null)
        {
            m_CampaignOnClickDescriptionButton.gameObject.SetActive(false);
        }
        else
        {
            m_CampaignOnClickDescriptionButton.gameObject.SetActive(true);
        }

        //終了期限表示
        m_CampaignRemainingTime.transform.parent.gameObject.SetActive(true);
        // Restores the date row's label and children 1 to 3, which the cross-year gacha branch
        // renames or hides. Without this, a reused row would keep that altered layout.
        m_CampaignTo.transform.parent.GetChild(0).GetComponent<Text>().text = "開催期間：";
        m_CampaignTo.transform.parent.GetChild(1).gameObject.SetActive(true);
        m_CampaignTo.transform.parent.GetChild(2).gameObject.SetActive(true);
        m_CampaignTo.transform.parent.GetChild(3).gameObject.SetActive(true);

        var now = GameApiBase.NowServerTimeDateTime;

        m_TimeNow = now;
        m_SevenDaySecond = 3600L * 24 * _campaignInfo.m_ItemPurchaseable_term_days;
        // Registered is treated as a Unix time in seconds, so the deadline is the registration
        // time plus the term, converted to DateTime.
        m_PlayerLimitTime = Util.UnixTime.FromUnixTime(Player.Instance.Registered + m_SevenDaySecond);

        RemainingTimeEvent = m_CampaignInfo.CampaignEnd - m_TimeNow;

        RemainingTimeGacha = m_CampaignInfo.CampaignTo - m_TimeNow;

        // Only until the first tick: after that, UpdataTime replaces this span with
        // m_PlayerLimitTime minus now.
        RemainingTimeShopItem = m_CampaignInfo.ElapsedTime;

        // The state is written onto the shared CampaignInfo, not onto the cell. When no time
        // window matches, the state keeps whatever value it already had.
        switch (_campaignInfo.m_CampaignType)
        {
            case CampaignInfo.CampaignType.NONE:
                m_CampaignTypeText.text = string.Empty;
                break;
            case CampaignInfo.CampaignType.EVENT:
                // 現在の日付がイベントのスタートより後かつイベントエンドより前だったら
                if ((m_TimeNow >= _campaignInfo.CampaignStart) && (m_TimeNow <= _campaignInfo.CampaignEnd))
                {
                    _campaignInfo.m_CampaignState = CampaignInfo.CampaignState.EVENT_OPEN;
                }
                // 現在の日付がイベントエンドより後でランキングの確定時間より前であったら
                // 現在の日付がイベントランキングの確定時間より後でイベント終了日より前だったら
                else if (m_TimeNow > _campaignInfo.CampaignEnd && m_TimeNow <= _campaignInfo.RankingFixedAt)
                {
                    _campaignInfo.m_CampaignState = CampaignInfo.CampaignState.EVENT_RANKINGAGGREGATE;
                }
                else if (m_TimeNow > _campaignInfo.RankingFixedAt && m_TimeNow <= _campaignInfo.CampaignTo)
                {
                    _campaignInfo.m_CampaignState = CampaignInfo.CampaignState.EVENT_RANKINGFIXED;
                }

                m_CampaignTypeText.text = "イベント";
                // A span at or below zero means the event end has passed, so the results text
                // replaces the countdown. The countdown shows whole components only; for example,
                // 1 day 2 h 30 min 45 s is shown as 1日2時30分.
                if (RemainingTimeEvent.TotalDays <= 0)
                {
                    m_CampaignRemainingTime.text = "結果発表中";
                }
                else
                {
                    m_CampaignRemainingTime.text = "残り：" + RemainingTimeEvent.Days.ToString() + "日" + RemainingTimeEvent.Hours.ToString() + "時" + RemainingTimeEvent.Minutes.ToString() + "分";
                }

                m_CampaignTo.text = _campaignInfo.CampaignEnd.Year.ToString() + "年" + _campaignInfo.CampaignEnd.Month.ToString() + "月" + _campaignInfo.CampaignEnd.Day.ToString() + "日";
                m_CampaignFrom.text = _campaignInfo.CampaignStart.Year.ToString() + "年" + _campaignInfo.CampaignStart.Month.ToString() + "月" + _campaignInfo.CampaignStart.Day.ToString() + "日";

                m_Purchaselimit.transform.parent.gameObject.SetActive(false);
                break;
            case CampaignInfo.CampaignType.GACHA:
                // 現在の日付がイベントのスタートより後かつイベントエンドより前だったら
                if ((m_TimeNow >= _campaignInfo.CampaignFrom) && (m_TimeNow <= _campaignInfo.CampaignTo))
                {
                    _campaignInfo.m_CampaignState = CampaignInfo.CampaignState.GACHA_OPEN;
                }

                m_CampaignTypeText.text = "ガチャ";

                // This compares calendar years only, so a gacha from late December to early
                // January takes the else branch even if it is short.
                if (_campaignInfo.CampaignTo.Year - _campaignInfo.CampaignFrom.Year < 1)
                {
                    m_CampaignRemainingTime.text = "残り：" + RemainingTimeGacha.Days.ToString() + "日" + RemainingTimeGacha.Hours.ToString() + "時" + RemainingTimeGacha.Minutes.ToString() + "分";
                    m_CampaignTo.text = _campaignInfo.CampaignTo.Year.ToString() + "年" + _campaignInfo.CampaignTo.Month.ToString() + "月" + _campaignInfo.CampaignTo.Day.ToString() + "日";
                    m_CampaignFrom.text = _campaignInfo.CampaignFrom.Year.ToString() + "年" + _campaignInfo.CampaignFrom.Month.ToString() + "月" + _campaignInfo.CampaignFrom.Day.ToString() + "日";
                }
                else
                {
                    // Hides the countdown row and puts the description into the period label in
                    // place of the date range. UpdateStatus checks this row's visibility before it
                    // rewrites the countdown.
                    m_CampaignRemainingTime.transform.parent.gameObject.SetActive(false);
                    m_CampaignTo.transform.parent.GetChild(0).GetComponent<Text>().text = _campaignInfo.m_Desription;
                    m_CampaignTo.transform.parent.GetChild(1).gameObject.SetActive(false);
                    m_CampaignTo.transform.parent.GetChild(2).gameObject.SetActive(false);
                    m_CampaignTo.transform.parent.GetChild(3).gameObject.SetActive(false);
                }

                m_Purchaselimit.transform.parent.gameObject.SetActive(false);
                break;
            case CampaignInfo.CampaignType.OTHER:
                // 現在の日付がオトクのスタートより後かつオトクエンドより前だったら
                if ((m_TimeNow >= _campaignInfo.CampaignFrom) && (m_TimeNow <= _campaignInfo.CampaignTo))
                {
                    _campaignInfo.m_CampaignState = CampaignInfo.CampaignState.MONEY_CONTENTS_OPEN;
                }
                m_CampaignTypeText.text = "お得なパック";
                m_CampaignRemainingTime.text = "残り：" + RemainingTimeShopItem.Days.ToString() + "日" + RemainingTimeShopItem.Hours.ToString() + "時" + RemainingTimeShopItem.Minutes.ToString() + "分";
                m_CampaignTo.text = _campaignInfo.CampaignTo.Year.ToString() + "年" + _campaignInfo.CampaignTo.Month.ToString() + "月" + _campaignInfo.CampaignTo.Day.ToString() + "日";
                m_CampaignFrom.text = _campaignInfo.CampaignFrom.Year.ToString() + "年" + _campaignInfo.CampaignFrom.Month.ToString() + "月" + _campaignInfo.CampaignFrom.Day.ToString() + "日";

                m_Purchaselimit.transform.parent.gameObject.SetActive(true);
                // The count is wrapped in a rich-text color tag so that only the number is shown
                // in red.
                m_Purchaselimit.text = "購入可能回数： <color=#ff0000>" + _campaignInfo.m_Purchaselimit.ToString() + "</color> 回";

                break;
            case CampaignInfo.CampaignType.MAX:
                break;
            default:
                break;
        }

        // The badge shows "ending soon" in yellow when one day or less remains, and "ongoing" in
        // green when more than one day remains. Event ranking states use fixed texts and colors.
        switch (_campaignInfo.m_CampaignState)
        {
            case CampaignInfo.CampaignState.NONE:
                m_CampaignStateText.text = string.Empty;
                break;
            case CampaignInfo.CampaignState.EVENT_OPEN:
                if (RemainingTimeEvent.TotalDays <= 1)
                {
                    m_CampaignStateText.text = "間もなく終了します！！！";
                    m_CampaignStateText.color = new Color(1, 1, 0, 1);
                }
                else if (RemainingTimeEvent.TotalDays > 1)
                {
                    m_CampaignStateText.text = "絶賛開催中！";
                    m_CampaignStateText.color = new Color(0, 1, 0.5f, 1);
                }
                break;
            case CampaignInfo.CampaignState.EVENT_RANKINGFIXED:
                m_CampaignStateText.text = "集計完了！結果発表！！！";
                m_CampaignStateText.color = new Color(1, 0, 0.2f, 1);
                break;
            case CampaignInfo.CampaignState.EVENT_RANKINGAGGREGATE:
                m_CampaignStateText.text = "イベント終了！集計中...";
                m_CampaignStateText.color = new Color(0.7f, 0.5f, 0, 1);
                break;
            case CampaignInfo.CampaignState.GACHA_OPEN:
                if (RemainingTimeGacha.TotalDays <= 1)
                {
                    m_CampaignStateText.text = "間もなく終了します！！！";
                    m_CampaignStateText.color = new Color(1, 1, 0, 1);
                }
                else if (RemainingTimeGacha.TotalDays > 1)
                {
                    m_CampaignStateText.text = "絶賛開催中！";
                    m_CampaignStateText.color = new Color(0, 1, 0.5f, 1);
                }
                break;
            case CampaignInfo.CampaignState.MONEY_CONTENTS_OPEN:
                if (RemainingTimeShopItem.TotalDays <= 1)
                {
                    m_CampaignStateText.text = "間もなく終了します！！！";
                    m_CampaignStateText.color = new Color(1, 1, 0, 1);
                }
                else if (RemainingTimeShopItem.TotalDays > 1)
                {
                    m_CampaignStateText.text = "絶賛販売中！";
                    m_CampaignStateText.color = new Color(0, 1, 0.5f, 1);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The timer is reset to a full second instead of carrying over the overshoot, so a long frame
    /// delays the next refresh rather than bunching refreshes together.
    /// </summary>
    public void Update()
    {
        m_Time -= Time.deltaTime;
        if (m_Time <= 0)
        {
            m_Time = 1f;

            UpdataTime();

            UpdateStatus();
        }
    }

    /// <summary>
    /// Reads the server clock once, so all three spans are computed from the same instant.
    /// </summary>
    public void UpdataTime()
    {
        // 現在の時間を取得
        m_TimeNow = GameApiBase.NowServerTimeDateTime;

        var elapsedTime = m_PlayerLimitTime - m_TimeNow;

        RemainingTimeEvent = m_CampaignInfo.CampaignEnd - m_TimeNow;
        RemainingTimeGacha = m_CampaignInfo.CampaignTo - m_TimeNow;
        // From now on, OTHER campaigns count down to the player's personal deadline instead of
        // ElapsedTime.
        RemainingTimeShopItem = elapsedTime;
    }

    /// <summary>
    /// Repeats the type and state logic of Init, but rewrites only the texts that change over time,
    /// plus the purchase count. It does not touch the dates, the banner or the visibility of rows.
    /// </summary>
    public void UpdateStatus()
    {
        // 現在の時間を取得
        var toJpTime = GameApiBase.NowServerTimeDateTime;

        switch (m_CampaignInfo.m_CampaignType)
        {
            case CampaignInfo.CampaignType.NONE:
                m_CampaignTypeText.text = string.Empty;
                break;
            case CampaignInfo.CampaignType.EVENT:
                // 現在の日付がイベントのスタートより後かつイベントエンドより前だったら
                if ((toJpTime >= m_CampaignInfo.CampaignStart) && (toJpTime <= m_CampaignInfo.CampaignEnd))
                {
                    m_CampaignInfo.m_CampaignState = CampaignInfo.CampaignState.EVENT_OPEN;
                }
                // 現在の日付がイベントエンドより後でランキングの確定時間より前であったら
                // 現在の日付がイベントランキングの確定時間より後でイベント終了日より前だったら
                else if (toJpTime > m_CampaignInfo.CampaignEnd && toJpTime <= m_CampaignInfo.RankingFixedAt)
                {
                    m_CampaignInfo.m_CampaignState = CampaignInfo.CampaignState.EVENT_RANKINGAGGREGATE;
                }
                else if(toJpTime > m_CampaignInfo.RankingFixedAt && toJpTime <= m_CampaignInfo.CampaignTo)
                {
                    m_CampaignInfo.m_CampaignState = CampaignInfo.CampaignState.EVENT_RANKINGFIXED;
                }
                else if (toJpTime > m_CampaignInfo.CampaignTo)
                {
                    _campaignScenePresenter.UpdateEvent(null,true,true);
                }

                m_CampaignTypeText.text = "イベント";
                if (RemainingTimeEvent.TotalDays <= 0)
                {
                    m_CampaignRemainingTime.text = "結果発表中";
                }
                else if (RemainingTimeEvent.TotalMinutes < 1)
                {
                    m_CampaignRemainingTime.text = "残り：" + RemainingTimeEvent.Days.ToString() + "日" + RemainingTimeEvent.Hours.ToString() + "時" + RemainingTimeEvent.Minutes.ToString() + "分" + RemainingTimeEvent.Seconds.ToString() + "秒";
                }
                else
                {
                    m_CampaignRemainingTime.text = "残り：" + RemainingTimeEvent.Days.ToString() + "日" + RemainingTimeEvent.Hours.ToString() + "時" + RemainingTimeEvent.Minutes.ToString() + "分";
                }

                break;
            case CampaignInfo.CampaignType.GACHA:
                // 現在の日付がイベントのスタートより後かつイベントエンドより前だったら
                if ((toJpTime >= m_CampaignInfo.CampaignFrom) && (toJpTime <= m_CampaignInfo.CampaignTo))
                {
                    m_CampaignInfo.m_CampaignState = CampaignInfo.CampaignState.GACHA_OPEN;
                }
                else if (toJpTime > m_CampaignInfo.CampaignTo)
                {
                    _campaignScenePresenter.UpdateGacha(null, true, true);
                }

                m_CampaignTypeText.text = "ガチャ";

                // Skipped for the cross-year layout, where Init hid the countdown row. It is also
                // skipped whenever the cell itself is inactive.
                if (m_CampaignRemainingTime.transform.parent.gameObject.activeInHierarchy)
                {
                    if (RemainingTimeGacha.TotalMinutes < 1)
                    {
                        m_CampaignRemainingTime.text = "残り：" + RemainingTimeGacha.Days.ToString() + "日" + RemainingTimeGacha.Hours.ToString() + "時" + RemainingTimeGacha.Minutes.ToString() + "分" + RemainingTimeGacha.Seconds.ToString() + "秒";
                    }
                    else
                    {
                        m_CampaignRemainingTime.text = "残り：" + RemainingTimeGacha.Days.ToString() + "日" + RemainingTimeGacha.Hours.ToString() + "時" + RemainingTimeGacha.Minutes.ToString() + "分";
                    }
                }
                break;
            case CampaignInfo.CampaignType.OTHER:
                // 現在の日付がオトクのスタートより後かつオトクエンドより前だったら
                if ((toJpTime >= m_CampaignInfo.CampaignFrom) && (toJpTime <= m_CampaignInfo.CampaignTo))
                {
                    m_CampaignInfo.m_CampaignState = CampaignInfo.CampaignState.MONEY_CONTENTS_OPEN;
                }
                else if (toJpTime > m_PlayerLimitTime)
                {
                    _campaignScenePresenter.UpdateChargesItemInfo(null, true, true);
                }
                
                m_CampaignTypeText.text = "お得なパック";
                if (RemainingTimeShopItem.TotalMinutes < 1)
                {
                    m_CampaignRemainingTime.text = "残り：" + RemainingTimeShopItem.Days.ToString() + "日" + RemainingTimeShopItem.Hours.ToString() + "時" + RemainingTimeShopItem.Minutes.ToString() + "分" + RemainingTimeShopItem.Seconds.ToString() + "秒";
                }
                else
                {
                    m_CampaignRemainingTime.text = "残り：" + RemainingTimeShopItem.Days.ToString() + "日" + RemainingTimeShopItem.Hours.ToString() + "時" + RemainingTimeShopItem.Minutes.ToString() + "分";
                }
                // Rewritten every tick so that a changed purchase count on the info shows up
                // without calling Init again.
                m_Purchaselimit.text = "購入可能回数： <color=#ff0000>" + m_CampaignInfo.m_Purchaselimit.ToString() + "</color> 回";
                break;
            case CampaignInfo.CampaignType.MAX:
                break;
            default:
                break;
        }

        // Uses the same thresholds as the badge logic in Init, but with spans that UpdataTime has
        // just refreshed.
        switch (m_CampaignInfo.m_CampaignState)
        {
            case CampaignInfo.CampaignState.NONE:
                m_CampaignStateText.text = string.Empty;
                break;
            case CampaignInfo.CampaignState.EVENT_OPEN:
                if (RemainingTimeEvent.TotalDays <= 1)
                {
                    m_CampaignStateText.text = "間もなく終了します！！！";
                    m_CampaignStateText.color = new Color(1, 1, 0, 1);
                }
                else if (RemainingTimeEvent.TotalDays > 1)
                {
                    m_CampaignStateText.text = "絶賛開催中！";
                    m_CampaignStateText.color = new Color(0, 1, 0.5f, 1);
                }
                break;
            case CampaignInfo.CampaignState.EVENT_RANKINGFIXED:
                m_CampaignStateText.text = "集計完了！結果発表！！！";
                m_CampaignStateText.color = new Color(1, 0, 0.2f, 1);
                break;
            case CampaignInfo.CampaignState.EVENT_RANKINGAGGREGATE:
                m_CampaignStateText.text = "イベント終了！集計中...";
                m_CampaignStateText.color = new Color(0.7f, 0.5f, 0, 1);
                break;
            case CampaignInfo.CampaignState.GACHA_OPEN:
                if (RemainingTimeGacha.TotalDays <= 1)
                {
                    m_CampaignStateText.text = "間もなく終了します！！！";
                    m_CampaignStateText.color = new Color(1, 1, 0, 1);
                }
                else if (RemainingTimeGacha.TotalDays > 1)
                {
                    m_CampaignStateText.text = "絶賛開催中！";
                    m_CampaignStateText.color = new Color(0, 1, 0.5f, 1);
                }
                break;
            case CampaignInfo.CampaignState.MONEY_CONTENTS_OPEN:
                if (RemainingTimeShopItem.TotalDays <= 1)
                {
                    m_CampaignStateText.text = "間もなく終了します！！！";
                    m_CampaignStateText.color = new Color(1, 1, 0, 1);
                }
                else if (RemainingTimeShopItem.TotalDays > 1)
                {
                    m_CampaignStateText.text = "絶賛販売中！";
                    m_CampaignStateText.color = new Color(0, 1, 0.5f, 1);
                }
                break;
            default:
                break;
        }
    }
}
