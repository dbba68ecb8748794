/*
 * Fills a raid row from the quest and boss masters: the name, the time left on the server clock,
 * and the HP left with its gauge against the boss's full HP.
 */
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine.UI;

/// <summary>
/// A raid's row: the quest, the time left and the boss's HP left; btnSally joins it.
/// </summary>
public class RaidCellView : EnhancedScrollerCellView
{
    public Text txtQuestName;
    public Text txtTime;
    public Text txtHp;
    public Image imgHpGauge;
    public Button btnSally;

    public void SetData(RaidQuest.RaidData aData)
    {
        DB.Master.m_quest quest = MasterBase<DB.Master.m_quest>.Instance.ById(aData.quest_id);
        DB.Master.m_quest_boss boss = MasterBase<DB.Master.m_quest_boss>.Instance.ById(quest.boss_id);
        txtQuestName.text = quest.name;
        TimeSpan left = aData.time - GameApiBase.NowServerTimeDateTime;
        // An ended raid shows 00:00:00, never a negative time.
        if (left < TimeSpan.Zero)
        {
            left = TimeSpan.Zero;
        }
        // TotalHours keeps whole days, so 26h 5m 3s shows 26:05:03.
        txtTime.text = string.Format("{0:D2}:{1:D2}:{2:D2}", (int)left.TotalHours, left.Minutes, left.Seconds);
        txtHp.text = "HP " + aData.hp;
        // Zero boss HP gives an empty gauge.
        imgHpGauge.fillAmount = boss.hp > 0 ? (float)aData.hp / boss.hp : 0f;
    }
}
