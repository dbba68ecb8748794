using System.Collections.Generic;
using DB.Master;
using UniRx;

/// <summary>
/// A user as the server describes it (the player, friends, guild members). Player is the logged-in
/// one. The base record is the older `user` form; Set copies it in.
/// </summary>
public class TUser
{
    public ulong uid;
    public string Name = string.Empty;
    public ReactiveProperty<int> Lv = new ReactiveProperty<int>(1);
    public int Exp;
    public ReactiveProperty<ulong> Coin = new ReactiveProperty<ulong>(0);
    public ReactiveProperty<ulong> Stone = new ReactiveProperty<ulong>(0);
    public ReactiveProperty<int> Stamina = new ReactiveProperty<int>(0);
    public int MaxStamina;
    public int _gearCapcity;
    public int _charaCapcity;
    /// <summary>
    /// Last login, Unix seconds.
    /// </summary>
    public long lastlogin;
    public ulong guild_uid;
    public GameApi.TGuildDetail Guild;
    public int guild_point;
    public int user_guild_point;
    public int user_rank;
    public int EmblemId;
    public int MaxGvGConsecutiveWins;
    public int GvGSimRating;
    public int GvGSimRateRanking;
    public Uidlink main_gear = new Uidlink();
    // The crew in the main gear's first seat as the server names it (another user's, whose gears are not loaded).
    public int MainCharaId;
    public List<TChara> Charas = new List<TChara>();
    public List<TGear> Gears = new List<TGear>();
    public List<TParts> Parts = new List<TParts>();
    /// <summary>
    /// The token this user's chat posts carry (the chat's way to reach the user's device).
    /// </summary>
    public string ChatToken = string.Empty;
    public string guild_name = string.Empty;
    /// <summary>
    /// When the user registered, Unix seconds.
    /// </summary>
    public long Registered;
    /// <summary>
    /// Set on a supporter who is the player's friend.
    /// </summary>
    public bool IsFriend;

    /// <summary>
    /// The main gear; for a user whose gears are not loaded (another user), one of the main gear's model.
    /// </summary>
    public TGear _mainGear
    {
        get { return Gears.Find(a => a.uId == main_gear.uId) ?? new TGear(this) { uId = main_gear.uId, Id = main_gear.Id }; }
    }

    /// <summary>
    /// Copies the base record (id, name, level, exp, coins, stones, stamina, garage size, main gear).
    /// </summary>
    public void Set(user aUser)
    {
        uid = aUser.id;
        Name = aUser.name;
        Lv.Value = aUser.lv;
        Exp = aUser.exp;
        Coin.Value = (ulong)aUser.mny_coin;
        Stone.Value = (ulong)aUser.mny_aura_stone;
        Stamina.Value = aUser.stamina;
        MaxStamina = aUser.max_stamina;
        _gearCapcity = aUser.max_gear_count;
        main_gear.uId = aUser.main_gear_id;
    }

    /// <summary>
    /// m_level_user.user_next_exp is the total exp that ends a level, so the current level runs
    /// from the previous level's total to its own: exp 1800 at Lv 5 (1600..2500) is 200 of 900.
    /// </summary>
    public int _curExp
    {
        get { return Exp - LevelStartExp; }
    }

    public int _maxExp
    {
        get
        {
            var row = m_level_user.FindIgnoreNull(a => a.user_level == Lv.Value);
            return row == null ? 0 : row.user_next_exp - LevelStartExp;
        }
    }

    int LevelStartExp
    {
        get
        {
            var prev = m_level_user.FindIgnoreNull(a => a.user_level == Lv.Value - 1);
            return prev == null ? 0 : prev.user_next_exp;
        }
    }

    /// <summary>
    /// This user's role in Guild (m_guild_user_role id); None without a guild.
    /// </summary>
    public Def.Enum.GuildRole _guildRole
    {
        get
        {
            if (Guild == null || Guild.member_list == null)
            {
                return Def.Enum.GuildRole.None;
            }
            var me = Guild.member_list.Find(a => a.user_detail != null && a.user_detail.uid == uid);
            return me == null ? Def.Enum.GuildRole.None : (Def.Enum.GuildRole)me.role;
        }
    }

    /// <summary>
    /// Sum of the SPEC of this user's gears (parts, riders and bonuses).
    /// </summary>
    public float _totalSpec
    {
        get
        {
            float ret = 0;
            foreach (var gear in Gears)
            {
                ret += gear._specIncludeCharaAndHq;
            }
            return ret;
        }
    }

    /// <summary>
    /// The crew in the main gear's first seat; for a user whose gears are not loaded (another
    /// user), the first crew held, else the one the server names, else the first crew of the master.
    /// </summary>
    public TChara _mainGearMainChara
    {
        get
        {
            TGear gear = Gears.Find(a => a.uId == main_gear.uId);
            TChara chara = gear != null ? gear.GetMainChara() : null;
            if (chara == null && Charas.Count > 0)
            {
                chara = Charas[0];
            }
            if (chara == null && MainCharaId != 0)
            {
                chara = new TChara(this) { Id = MainCharaId };
            }
            if (chara == null)
            {
                var first = m_character.GetAll().Find(a => a.type == (int)CharacterType.Character);
                chara = new TChara(this) { Id = first != null ? first.id : 0 };
            }
            return chara;
        }
    }
}
