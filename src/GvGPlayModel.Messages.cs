// The GvG battle socket's message bodies (payload "data", JsonUtility). The bot parses each event it
// handles into its model and reads only the remaining time of gvg_end_timer; the fields of the others
// are the GvG battle screen's, which is not in the project.
using System;

namespace GvGPlayModel
{
    [Serializable]
    public class GvGPlayPhoenixReceiveAutoAttackFireAllModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveAutoAttackImpactAllModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveBattleEnd { }

    [Serializable]
    public class GvGPlayPhoenixReceiveCampGearInfoModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveCeasefireTimerModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveChatAllModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveCheerAllModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveDefenseAllModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveDefenseSelfModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveEscapeEndModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveFireAllModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveGearRepairSelfModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveImpactAllModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveItemSelfModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveMasterDataModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveOugiAllModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveOugiSettingAllModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveOugiTimerModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveResultSelfModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveSkillSelfModel { }

    [Serializable]
    public class GvGPlayPhoenixReceiveSpecialCancelModel { }

    /// <summary>
    /// gvg_end_timer: the seconds left in the battle.
    /// </summary>
    [Serializable]
    public class GvGPlayPhoenixReceiveTimerModel
    {
        public int Timer;
    }

    [Serializable]
    public class GvGPlayPhoenixSendNullDataModel { }
}
