using System;

namespace GvGPlayModel
{
    /// <summary>
    /// A gear as the GvG field's Phoenix messages give it (JsonUtility): its master id, rank and
    /// battle stats.
    /// </summary>
    [Serializable]
    public class GvGPlayPhoenixGearInfoModel
    {
        public int GearId;
        public int Rank;
        public long HPMax;
        public long Atk;
        public long Def;
        public long Luck;
        public long Speed;
        public long Torque;
    }

    /// <summary>
    /// One gear the player has on the GvG field.
    /// </summary>
    [Serializable]
    public class GvGPlayPhoenixHaveGearInfoModel
    {
        public GvGPlayPhoenixGearInfoModel GearInfo;
    }
}
