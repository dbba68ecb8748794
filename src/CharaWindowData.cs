/// <summary>
/// One crew of the result's crew gauges (CharaWindow): its uid and what the battle changed on it.
/// </summary>
public class CharaWindowData
{
    public ulong uid;
    public UpCharaInfo info;
}
