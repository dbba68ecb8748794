/// <summary>
/// What a battle changed on one part of a gear: each value before and after.
/// </summary>
public class UpPartsInfo
{
    public ulong GearUid;
    public ulong PartsUid;
    public int PartsId;
    public int GearId;
    public UpdateData Exp = new UpdateData();
    public UpdateData Upgrade = new UpdateData();
    public UpdateData MaxUpgrade = new UpdateData();
    public UpdateData Evaluation = new UpdateData();
    public UpdateData MaxEvaluation = new UpdateData();
    public UpdateData Hp = new UpdateData();
    public UpdateData Attack = new UpdateData();
    public UpdateData Def = new UpdateData();
    public UpdateData Luck = new UpdateData();
    public UpdateData Mobility = new UpdateData();
    public UpdateData Conversion = new UpdateData();

    /// <summary>
    /// The stat at a result screen's index: 0 HP, 1 attack, 2 defense, 3 mobility, 4 conversion, 5 luck.
    /// </summary>
    public UpdateData GetStatusToIndex(int index)
    {
        switch (index)
        {
            case 0: return Hp;
            case 1: return Attack;
            case 2: return Def;
            case 3: return Mobility;
            case 4: return Conversion;
            default: return Luck;
        }
    }
}
