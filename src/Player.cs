using System.Collections.Generic;
using DB.Master;
using UnityEngine;

/// <summary>
/// The logged-in user (GameApi.Login fills it) with what only the player has: items, materials,
/// facilities, friends, guild requests, expeditions, and preferences kept per user.
/// </summary>
public class Player : TUser
{
    static Player _Instance;

    public static Player Instance
    {
        get
        {
            if (_Instance == null)
            {
                _Instance = new Player();
            }
            return _Instance;
        }
    }

    public List<TItem> Items = new List<TItem>();
    public List<TMaterial> Materials = new List<TMaterial>();
    public List<TFacility> Facilitys = new List<TFacility>();
    public List<TUser> FriendPlayer = new List<TUser>();
    public List<TUser> FriendBattleHistry = new List<TUser>();
    public List<TUser> FriendPending = new List<TUser>();
    public List<TUser> FriendApplying = new List<TUser>();
    public List<TUser> FriendSupporters = new List<TUser>();
    public List<TUser> OtherSupporters = new List<TUser>();
    public List<GameApi.TGuildDetail> RequestingGuildList = new List<GameApi.TGuildDetail>();
    public List<ExpeditionInfo> ExpeditionInfos = new List<ExpeditionInfo>();
    public BattleInfo Battle = new BattleInfo();
    // Quests and areas as GameApi.QuestClearlist last gave them.
    public List<QuestInfo> QuestsInfos = new List<QuestInfo>();
    public List<int> ClearQuests = new List<int>();
    public List<int> OpenArea = new List<int>();

    /// <summary>
    /// Forgets everything the last login gave; the reactive values keep their subscribers.
    /// </summary>
    public void Clear()
    {
        uid = 0;
        Name = string.Empty;
        Lv.Value = 1;
        Exp = 0;
        Coin.Value = 0;
        Stone.Value = 0;
        Stamina.Value = 0;
        MaxStamina = 0;
        _gearCapcity = 0;
        _charaCapcity = 0;
        lastlogin = 0;
        guild_uid = 0;
        Guild = null;
        guild_point = user_guild_point = user_rank = EmblemId = MaxGvGConsecutiveWins = GvGSimRating = GvGSimRateRanking = 0;
        main_gear = new Uidlink();
        Charas = new List<TChara>();
        Gears = new List<TGear>();
        Parts = new List<TParts>();
        Items = new List<TItem>();
        Materials = new List<TMaterial>();
        Facilitys = new List<TFacility>();
        FriendPlayer = new List<TUser>();
        FriendBattleHistry = new List<TUser>();
        FriendPending = new List<TUser>();
        FriendApplying = new List<TUser>();
        RequestingGuildList = new List<GameApi.TGuildDetail>();
        ExpeditionInfos = new List<ExpeditionInfo>();
        Battle = new BattleInfo();
        QuestsInfos = new List<QuestInfo>();
        ClearQuests = new List<int>();
        OpenArea = new List<int>();
    }

    public bool _isGuildMaster
    {
        get { return _guildRole == Def.Enum.GuildRole.Master; }
    }

    /// <summary>
    /// The user level guilds open at: the guild house's level-1 cap_lv (1 without that row).
    /// </summary>
    public int GetGuildEnableLevel()
    {
        var dev = m_facility_development.FindIgnoreNull(a => a.type == (int)Def.Enum.FacilityType.GuildHouse && a.lv == 1);
        return dev != null ? dev.cap_lv : 1;
    }

    /// <summary>
    /// The gear factory's (facility type 2) assembly discount in 1/10000; 0 without a factory.
    /// </summary>
    public int _gearCapcityFactory
    {
        get
        {
            if (!Facilitys.Exists(a => a.type == 2))
            {
                return 0;
            }
            return m_facility_development._factoryDisctount;
        }
    }

    /// <summary>
    /// Whether a free part (not on a gear, not on the bazaar) of that gear and slot is held.
    /// </summary>
    public bool HaveParts(int aGearId, int aPartsType)
    {
        return Parts.Exists(a => a._mParts.gear_id == aGearId && a._mParts.gear_parts_type == aPartsType && !a._isEquipped && !a.IsBazaar);
    }

    public bool HaveRequiredMaterial(int aMaterialId, int aQuantity)
    {
        var mat = Materials.Find(a => a.Id == aMaterialId);
        return mat != null && mat.Count >= aQuantity;
    }

    // Preferences of this user: PlayerPrefs keys prefixed with the user id.
    string Key(string aKey)
    {
        return uid + "_" + aKey;
    }

    public int GetInt(string aKey, int aDefault = 0)
    {
        return PlayerPrefs.GetInt(Key(aKey), aDefault);
    }

    public void SetInt(string aKey, int aValue)
    {
        PlayerPrefs.SetInt(Key(aKey), aValue);
    }

    public float GetFloat(string aKey, float aDefault = 0)
    {
        return PlayerPrefs.GetFloat(Key(aKey), aDefault);
    }

    public void SetFloat(string aKey, float aValue)
    {
        PlayerPrefs.SetFloat(Key(aKey), aValue);
    }

    public string GetString(string aKey, string aDefault = "")
    {
        return PlayerPrefs.GetString(Key(aKey), aDefault);
    }

    public void SetString(string aKey, string aValue)
    {
        PlayerPrefs.SetString(Key(aKey), aValue);
    }

    public bool HasKey(string aKey)
    {
        return PlayerPrefs.HasKey(Key(aKey));
    }

    public void DeleteKey(string aKey)
    {
        PlayerPrefs.DeleteKey(Key(aKey));
    }

    public void Save()
    {
        PlayerPrefs.Save();
    }

    public bool IsFriendCheck(ulong aUid)
    {
        return FriendPlayer.Exists(a => a.uid == aUid);
    }

    /// <summary>
    /// The user level a facility opens at: its level-1 cap_lv (1 without that row).
    /// </summary>
    public int GetFacilityMinimumLv(Def.Enum.FacilityType aType)
    {
        var dev = m_facility_development.FindIgnoreNull(a => a.type == (int)aType && a.lv == 1);
        return dev != null ? dev.cap_lv : 1;
    }

    public bool IsFacilityEnable(Def.Enum.FacilityType aType)
    {
        return Lv.Value >= GetFacilityMinimumLv(aType);
    }
}
