/// <summary>
/// What a battle changed on the user (BattleResultData.update_user): level, exp and coins.
/// </summary>
public class UpUserInfo
{
    public UpdateData lv = new UpdateData();
    public UpdateData exp = new UpdateData();
    public UpdateData coin = new UpdateData();
}
