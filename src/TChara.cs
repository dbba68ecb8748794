using DB.Master;
using UnityEngine;

/// <summary>
/// A crew the player (or another user) owns. _mChara is its m_character row; its stats are that
/// row's at its level. The gear it rides is kept by TGear.SetAttachedChara.
/// </summary>
public class TChara
{
    public ulong uId;
    public int Id;
    public int Rank;
    public int Lv;
    public int Exp;
    /// <summary>
    /// The level this crew can reach at its rank (raised by a limit break).
    /// </summary>
    public int MaxLv;
    public TUser OwnerUserDetail;
    /// <summary>
    /// The gear this crew rides; null when it rides none.
    /// </summary>
    public TGear _AttachedGear;

    public TChara(TUser owner = null)
    {
        OwnerUserDetail = owner != null ? owner : Player.Instance;
    }

    /// <summary>
    /// A crew from the older `user_character` form (id is the crew's uid, character_id its master
    /// id).
    /// </summary>
    public static TChara FromUserCharacter(user_character aChara, TUser owner = null)
    {
        var c = new TChara(owner);
        c.uId = aChara.id;
        c.Id = (int)aChara.character_id;
        c.Rank = aChara.rank;
        c.Lv = aChara.lv;
        c.Exp = aChara.exp;
        c.MaxLv = aChara.max_lv;
        return c;
    }

    /// <summary>
    /// Picked in the crew list (the crew to train, or the one for a seat).
    /// </summary>
    public bool _isSelected;

    /// <summary>
    /// Takes the pick from the same crew member in another list (the crew list's copy).
    /// </summary>
    public void CopySlected(TChara aChara)
    {
        _isSelected = aChara._isSelected;
    }

    /// <summary>
    /// 0 when not picked as a training material, else its place in the picks (1 = first).
    /// </summary>
    public int _isSelectedAsMergeFeed;

    /// <summary>
    /// Picked as a limit-break material.
    /// </summary>
    public bool New_isLimitBreakMergeFeed;

    /// <summary>
    /// A locked crew cannot be used as a material. Kept on this device by crew uid.
    /// </summary>
    public bool _isLocked
    {
        get { return PlayerPrefs.GetInt("CharaLock_" + uId) == 1; }
        set
        {
            PlayerPrefs.SetInt("CharaLock_" + uId, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Rides one of its owner's gears.
    /// </summary>
    public bool _isAttachedOnMyGear
    {
        get { return _AttachedGear != null && OwnerUserDetail != null && OwnerUserDetail.Gears.Contains(_AttachedGear); }
    }

    /// <summary>
    /// The evolution stage its level has opened: 0 below Lv10, 1 from Lv10, 2 at Lv50.
    /// </summary>
    public int _evLv
    {
        get { return Lv < 10 ? 0 : Lv < 50 ? 1 : 2; }
    }

    public ulong _attachedGearUid
    {
        get { return _AttachedGear != null ? _AttachedGear.uId : 0; }
    }

    m_character _MChara;
    /// <summary>
    /// Looked up on first use and kept once found; an id with no row gives null.
    /// </summary>
    /// <summary>
    /// The command skill of the character's m_character_skill row of skill_type 1; null without one.
    /// </summary>
    public m_command_skill _commandSkill
    {
        get
        {
            m_character_skill row = m_character_skill.FindIgnoreNull(a => a.character_id == Id && a.skill_type == 1);
            return row != null ? row._mNormalSkill : null;
        }
    }

    /// <summary>
    /// The total exp the next level takes (m_character_exp of the crew's rarity); the current
    /// level's when it is the last.
    /// </summary>
    public float _nextLvRequiredExp
    {
        get
        {
            int rarity = _mChara != null ? _mChara.rarity : 0;
            m_character_exp next = m_character_exp.FindIgnoreNull(a => a.rarity == rarity && a.lv == Lv + 1)
                ?? m_character_exp.FindIgnoreNull(a => a.rarity == rarity && a.lv == Lv);
            return next != null && next.required_exp > 0 ? next.required_exp : 1f;
        }
    }

    public m_character _mChara
    {
        get
        {
            if (_MChara == null || _MChara.id != Id)
            {
                _MChara = m_character.FindIgnoreNull(a => a.id == Id);
            }
            return _MChara;
        }
    }

    public int _totalHp { get { return _mChara.GetHp(Lv); } }
    public int _totalAttack { get { return _mChara.GetAttack(Lv); } }
    public int _totalDefense { get { return _mChara.GetDefense(Lv); } }
    public int _totalLuck { get { return _mChara.GetLuck(Lv); } }
    public int _totalMobility { get { return _mChara.GetMobility(Lv); } }
    public int _totalConversion { get { return _mChara.GetConversion(Lv); } }

    /// <summary>
    /// The stats in SPEC units, each divided by its factor as a part's _specIncludeHq is.
    /// </summary>
    public float _spec
    {
        get
        {
            float ret = 0;
            ret += (float)_totalHp / m_system_config._hpFactor;
            ret += (float)_totalAttack / m_system_config._attackFactor;
            ret += (float)_totalDefense / m_system_config._defenseFactor;
            ret += (float)_totalLuck / m_system_config._luckFactor;
            ret += (float)_totalMobility / m_system_config._mobilityFactor;
            ret += (float)_totalConversion / m_system_config._conversionFactor;
            return ret;
        }
    }
}
