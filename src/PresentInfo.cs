using System.Collections.Generic;

/// <summary>
/// One present of the present box (GameApi.GetPresentInfo): coins, stones, items, materials,
/// parts and crews, with its limit and distribution times (Unix seconds).
/// </summary>
public class PresentInfo
{
    /// <summary>
    /// Page count of the box, from the last GetPresentInfo answer.
    /// </summary>
    public static int MaxPageCount;

    public ulong uid;
    public ulong mny_coin;
    public ulong mny_aura_stone;
    public long LmitTime;
    public long DistributionDate;
    public string Msg = string.Empty;
    public List<TItem> Items = new List<TItem>();
    public List<TMaterial> Materials = new List<TMaterial>();
    public List<BaseData> Parts = new List<BaseData>();
    public List<BaseData> Chara = new List<BaseData>();
}
