using System.Collections.Generic;

/// <summary>
/// The player's choices for the next or running battle (Player.Battle): the quest and its area,
/// the gears sent (uids, 0 for an empty slot), the supporter, the raid joined, the battle the
/// server started, and the areas the last clear opened.
/// </summary>
public class BattleInfo
{
    public int SelectedAreaId;
    public int SelectedQuestId;
    public ulong[] BattleGears = new ulong[] { 0, 0, 0 };
    public QuestInfo SelectQuestInfo = new QuestInfo();
    public TUser SelectSupportUser;
    public int SelectRaidHelperId;
    public ExpeditionInfo CurrentExpeditionInfo;
    public int CurrentBattleId;
    public int CurrentBattleMetaNum;
    public List<int> NewOpenAreaIds = new List<int>();
}
