using System.Collections.Generic;

/// <summary>
/// The player's choices for the next quest battle (area, quest, gears, supporter) and what the last
/// one left behind (areas it opened, the expedition shown).
/// </summary>
public class TBattle
{
    public int SelectedAreaId;
    public int SelectedQuestId;
    public ulong[] BattleGears = new ulong[] { 0, 0, 0 };
    public List<int> NewOpenAreaIds = new List<int>();
    public TUser SelectSupportUser;
    public QuestInfo SelectQuestInfo;
    public ExpeditionInfo CurrentExpeditionInfo;
}
