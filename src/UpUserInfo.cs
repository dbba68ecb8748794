/// <summary>
/// What a battle changed on the user (BattleResultData.update_user).
/// </summary>
public class UpUserInfo
{
}
