namespace Def.Enum
{
    /// <summary>
    /// A stat of a character, part or gear.
    /// </summary>
    public enum ParamType
    {
        None,
        hp,
        attack,
        defense,
        luck,
        mobility,
        conversion,
        coolingTime,
        avoidance,
        allstate,
    }

    /// <summary>
    /// A gear's, crew's or enemy's element (m_gear.attribute); the values index
    /// VGQuestAttributeMagnification's table.
    /// </summary>
    public enum Attribute
    {
        Fire,
        Water,
        Wind,
        Light,
        Dark,
    }

    /// <summary>
    /// A gear's or crew's battle type (m_gear.battle_style), in the gear list filter's order.
    /// </summary>
    public enum StyleType
    {
        Balance,
        Attack,
        Guard,
        Support,
    }

    /// <summary>
    /// A part's slot on its gear (m_gear_parts.gear_parts_type).
    /// </summary>
    public enum PartsType
    {
        Front = 0,
        Rear = 1,
        Right = 2,
        Left = 3,
        Top = 4,
        Engine = 5,
        Wheel = 6,
    }

    /// <summary>
    /// A guild member's role: the m_guild_user_role id the server sends (0: none).
    /// </summary>
    public enum GuildRole
    {
        None = 0,
        Master = 1,
        SubMaster = 2,
        Member = 3,
    }

    /// <summary>
    /// A guild's policy, as the number the server sends (0: not set; no caller names others yet).
    /// </summary>
    public enum GuildPolicy
    {
        None = 0,
    }

    /// <summary>
    /// A guild's member level range, as the number the server sends (0: not set; no caller names
    /// others yet).
    /// </summary>
    public enum GuildLVRange
    {
        None = 0,
    }

    /// <summary>
    /// An asset-bundle category: its folder name on the asset host and on this device.
    /// </summary>
    public enum ABCategory
    {
        Enemy,
        Gear,
        QuestMap,
        BaseTown,
        Effect,
        Bg,
        Tutorial,
        VgQuest,
        Voice,
        Bgm,
        Se,
        Icon,
        OpFukidashi,
        OpBg,
        BattleEnvironment,
        Comic,
        Anime,
        Performance,
        CharaIcon,
        GearIcon,
        GearAtlas,
        Sprite,
        Material,
        Chara,
        Banner,
        Prefab,
        TitleImage,
        BossBanner,
        BackGround,
        UI,
    }

    /// <summary>
    /// A character voice line; its name is part of the voice asset's name.
    /// </summary>
    public enum VoiceType
    {
        standby,
        hit,
        skill,
        skillname,
        ultimateskill,
        ultimateskillname,
        levelup,
        win,
        lose,
    }

    /// <summary>
    /// A town facility (m_facility.type). Button i of the town is type i + 1.
    /// </summary>
    public enum FacilityType
    {
        none,
        Garage,
        Factory,
        CustomLabo,
        CrewStorage,
        TrainingCenter,
        ChatCafe,
        Shop,
        Gacha,
        GuildHouse,
        GearBazaar,
        QuestGate,
        GvgGate,
        EventBoard,
        DataBase,
        ExpeditionControlOffice,
        Guild,
        ExchangeStore,
        max,
        BAZAAR = GearBazaar,
    }

    /// <summary>
    /// The currency of a price (m_facility_development.mny_type).
    /// </summary>
    public enum MnyType
    {
        None,
        Coin,
        Stone,
    }

    /// <summary>
    /// Effects that are not tied to a crew or a skill (ResourceMan.GetEffect).
    /// </summary>
    public enum ETCEffectType
    {
        OpeningProduction_Explosion,
        OpeningProduction_Bullet,
        OpeningProduction_BeamCharge,
        OpeningProduction_BeamRipple,
        OpeningProduction_BulletRipple,
        GvGGearExplosion,
        Repair,
    }

    /// <summary>
    /// What a reward or a price is (possession_type of the master rows). Money with
    /// possession_id 0 is gold, any other id the aura stone.
    /// </summary>
    public enum PossessionType
    {
        None,
        Money,
        Item,
        Material,
        Gear,
        GearParts,
        Character,
        EventPoint,
    }

    /// <summary>
    /// The kind of an event (m_event.type).
    /// </summary>
    public enum EventType
    {
        None,
        Tower,
        GvgSim = 3,
    }

    /// <summary>
    /// The phase of the area battle (GvG) cycle, as the server's GvG cycle answer names it.
    /// </summary>
    public enum UnionCycleType
    {
        None,
        InAuction,
        InAuctionAfter,
        InLobby,
        InBattle,
    }

    /// <summary>
    /// The ways a gacha can be drawn; m_gacha.draw_type is a mask of these bits.
    /// </summary>
    public enum GachaDrawType
    {
        None = 0,
        MoneyDrawOne = 1,
        MoneyDrawTen = 2,
        ItemDrawOne = 4,
        ItemDrawTen = 8,
    }

    /// <summary>
    /// The currency of a gacha (m_gacha.money_type).
    /// </summary>
    public enum MoneyType
    {
        Coin = 0,
        Stone = 1,
    }

    /// <summary>
    /// What an item does (m_item.effect_type); a gacha ticket's effect_value is the gacha's series_id.
    /// </summary>
    public enum ItemEffectType
    {
        None = 0,
        GachaOneShot = 10,
        GachaTenShot = 11,
    }
}

namespace Def.Enum
{
    /// <summary>
    /// A battle field's background kind.
    /// </summary>
    public enum StageBackgroundType
    {
        STAGE_NONE,
        STAGE,
    }

    /// <summary>
    /// The path a skill's shot takes, and the height of the gear it aims at.
    /// </summary>
    public enum SkillTrajectory
    {
        Horizontal,
        Parabola,
        Head,
        Middle,
        Foot,
    }
}
