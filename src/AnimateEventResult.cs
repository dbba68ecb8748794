using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An event's result once it has ended: the ranking it was counted in, the place and the points;
/// a tap closes it.
/// </summary>
public class AnimateEventResult : MonoBehaviour
{
    public Text txtEventName;
    public Text txtRankingName;
    public Text txtRanking;
    public Text txtPoint;
    public Button btnClose;

    public void Open(DB.Master.m_event aEvent, EventUserInfoData aInfo, EventRankingData aRanking, Action aOnClose)
    {
        gameObject.SetActive(true);
        txtEventName.text = aEvent.name;
        txtRankingName.text = aRanking.name;
        txtRanking.text = aInfo.ranking > 0 ? string.Format("{0:#,0}位", aInfo.ranking) : "圏外";
        txtPoint.text = string.Format("{0:#,0}", aInfo.totalPoint);
        btnClose.SetOnClick(null, _ =>
        {
            gameObject.SetActive(false);
            if (aOnClose != null)
            {
                aOnClose();
            }
        });
    }
}
