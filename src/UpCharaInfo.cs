/// <summary>
/// What a training changed on a crew (GameApi.UpdateChara).
/// </summary>
public class UpCharaInfo
{
    public ulong CharaUid;
    public int CharaId;
    public ulong GearUid;
    public UpdateData max_lv;
    public UpdateData lv;
    public UpdateData exp;
}
