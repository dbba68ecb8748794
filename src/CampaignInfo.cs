using System;
using UnityEngine;

/// <summary>
/// One row of the campaign list (CampaignListCellView): an event, a gacha or a pack on sale, its
/// banner, its dates and what its buttons do. The state is worked out by the cell from the dates.
/// </summary>
public class CampaignInfo
{
    public enum CampaignType
    {
        NONE,
        EVENT,
        GACHA,
        OTHER,
        MAX,
    }

    public enum CampaignState
    {
        NONE,
        EVENT_OPEN,
        EVENT_RANKINGAGGREGATE,
        EVENT_RANKINGFIXED,
        GACHA_OPEN,
        MONEY_CONTENTS_OPEN,
    }

    public CampaignType m_CampaignType;
    public CampaignState m_CampaignState;
    public int _BannerId;
    public Sprite CampaignImage;
    public Action<object> OnClickScene;
    public Action<object> OnClickDescription;
    // An event runs from CampaignStart to CampaignEnd, its ranking is fixed at RankingFixedAt and
    // it is shown until CampaignTo; a gacha or a pack is on from CampaignFrom to CampaignTo.
    public DateTime CampaignStart;
    public DateTime CampaignEnd;
    public DateTime RankingFixedAt;
    public DateTime CampaignFrom;
    public DateTime CampaignTo;
    // A pack's time left before the player's own deadline (registration plus its term).
    public TimeSpan ElapsedTime;
    public int m_ItemPurchaseable_term_days;
    public int m_Purchaselimit;
    public string m_Desription = string.Empty;
}
