/*
 * Plain data linking a special skill id to character and gear ids, name and description.
 */
using DB;
using DB.Master;

/// <summary>
/// 奥義
/// </summary>
public class Ougi
{
    public int MSpecialSkillId;
    public int CharaId;
    public ulong HaveCharaId;
    public int GearId;
    public ulong HaveGearId;
    public string Description = string.Empty;
    public string SkillName = string.Empty;
}
