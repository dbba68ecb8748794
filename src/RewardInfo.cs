/// <summary>
/// What a battle paid (BattleResultData.Reward).
/// </summary>
public class RewardInfo
{
}
