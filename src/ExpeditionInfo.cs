using System;
using DB.Master;

/// <summary>
/// A gear on an expedition: the quest, the gear and when it ends (local time).
/// </summary>
public class ExpeditionInfo
{
    public int uid;
    public m_quest quest;
    public TGear gear;
    public DateTime time;
}
