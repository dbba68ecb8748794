using System;

/// <summary>
/// The area battle cycle as the server last gave it (GameApi.GetGvGCycle): its phase and when lobby
/// entry opens.
/// </summary>
public class UnionTimeManager
{
    public static Def.Enum.UnionCycleType _cycleType;
    public static DateTime _readyTime;

    public DateTime ReadyTime
    {
        get { return _readyTime; }
    }

    public Def.Enum.UnionCycleType GetUnionCycleType()
    {
        return _cycleType;
    }
}
