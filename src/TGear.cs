/*
 * Models a user's gear and the parts and characters fitted to it. Its constructor fills seven part
 * slots (keys 0–6) and five character slots (keys 0–4). Every stat is recomputed on each access:
 * part stats come from the owner's Parts list by uId and character stats from each TChara. A
 * battle-style bonus is added on the part stats and a perfect-match bonus on the combined sum, and
 * each stat can be converted to spec units through per-stat factors in m_system_config. TParts
 * holds one part's precomputed stats plus the market fields of BazaarInfo, and looks up its master
 * records lazily, while ApplyAssenble sends the current slots to the server.
 */
using DB.Master;
using Master = DB.Master;
using System.Collections.Generic;
using System;
using DB;
using UniRx;
using System.Linq;
using UnityEngine;

public class TGear : ICloneable
{
    /// <summary>
    /// Per-instance id of this gear, compared against the owner's main_gear.uId and sent to
    /// GearAssemble; Id below is the master gear id used for m_gear and command-skill lookups.
    /// </summary>
    public ulong uId;
    public int Id;
    public int Price;
    public bool is_expedition;
    /// <summary>
    /// Part slots keyed 0–6; the constructor creates every key with a null value, so ContainsKey is
    /// true for all seven even when no part is fitted.
    /// </summary>
    public Dictionary<int, TParts> AttachPartsEx = new Dictionary<int, TParts>();
    /// <summary>
    /// Character slots keyed 0–4, created by the constructor through SetAttachedChara so each key
    /// exists with a null value.
    /// </summary>
    public Dictionary<int, TChara> AttachCharaEx = new Dictionary<int, TChara>();
    public TUser OwnerUserDetail;
    /// <summary>
    /// Cache for _commandSkill; stays null, and so is queried again, until a lookup succeeds.
    /// </summary>
    Master.m_command_skill _m_command_skill;
    private CompositeDisposable disposables = new CompositeDisposable();

    /// <summary>
    /// Owner falls back to Player.Instance when none is given. Slots are created up front because
    /// several getters index AttachPartsEx[0..6] directly and would throw on a missing key.
    /// </summary>
    public TGear(TUser owner = null)
    {// OwnerUserDetail は元々Player.Instanceでやっていたので互換性のためにnullの場合はそっち

        if (owner != null)
        {
            OwnerUserDetail = owner;
        }
        else
        {
            OwnerUserDetail = Player.Instance;
        }

        for (int lLoop = 0; lLoop < 7; lLoop++)
        {
            AttachPartsEx[lLoop] = null;
        }
        for (int lLoop = 0; lLoop < 5; lLoop++)
        {
            SetAttachedChara(lLoop, null);
        }
    }
    /// <summary>
    /// The uid lists and main flag are built once, at call time, from the current slots. On success
    /// the server's uid is logged and passed to aOnDone; on failure the error text goes to
    /// aOnError. Either callback may be null.
    /// </summary>
    public void ApplyAssenble(System.Action<ulong> aOnDone = null, Action<string> aOnError = null)
    {
        // リスト用意
        GameApi.GearAssemble(uId, Id, _partsUidList, _charaUidList, _isMainGear, (ulong uid) => {
            Debug.Log("ギアパーツ登録完了");

            if (aOnDone != null)
                aOnDone(uid);
        }, (string strError) =>
        {
            if (aOnError != null)
                aOnError(strError);
        });
    }

    /// <summary>
    /// Returns the first slot that is empty or equals select, whichever comes first. With slots
    /// [A,B,0,0,0]: select -1 gives 2, select 1 gives 1, and select 4 gives 2 because the empty
    /// slot is reached first. If no slot is empty and select is out of range, select itself is
    /// returned.
    /// </summary>
    public int GetRidePosition(int select = -1)
    {
        for (int i = 0; i < _charaUidList.Count; i++)
        {

            if (_charaUidList[i] == 0 || i == select)
            {
                return i;
            }
        }
        return select;
    }
    /// <summary>
    /// Moves characters toward the lowest slots, one at a time, so empty slots end up at the back.
    /// _charaUidList is rebuilt on every access, so each move is seen by the next check. Example:
    /// [0,A,0,B,0] becomes [A,0,0,B,0], then [A,B,0,0,0]. At i=2 the inner scan reaches the last
    /// slot without finding anyone and sets is_break, which ends the outer loop.
    /// </summary>
    public void ReloadPosition()
    {
        bool is_break = false;
        for (int i = 0; i < _charaUidList.Count; i++)
        {
            if (_charaUidList[i] == 0)
            {
                for (int j = i; j < _charaUidList.Count; j++)
                {
                    if(_charaUidList[j] != 0)
                    {
                        TChara moved = GetAttachedChara(j);
                        SetAttachedChara(j, null);
                        SetAttachedChara(i, moved);
                        // Only the first occupied slot found after i is moved per outer step.
                        break;
                    }
                    // Reaching the last index means no occupied slot remains from i onward, so
                    // nothing more can be moved.
                    if(j == _charaUidList.Count - 1)
                    {
                        is_break = true;
                    }
                }
            }
            if (is_break)
                break;
        }
    }
    /// <summary>
    /// Looks up the command skill linked to this gear's Id through m_character_skill rows with
    /// skill_type 1, then resolves it through m_command_skill.Instance.ById. A missing row or id
    /// key leaves the cache null.
    /// </summary>
    public Master.m_command_skill _commandSkill
    {
        get
        {
            if(_m_command_skill != null)
                return _m_command_skill;
            // Id is concatenated into the SQL text, and only the first row is used.
            var rq = GameMaster.Instance.Query("SELECT command.id FROM m_character as chara left join m_character_skill as  mcs  on chara.id = mcs.character_id left join m_command_skill as command  on command.id = mcs.skill_id and mcs.skill_type = 1 where chara.id is not null and chara.id = " + Id).FirstOrDefault();
            if(rq != null && rq.ContainsKey("id"))
            {
                int m_command_skill_id = int.Parse(rq["id"].ToString());
                _m_command_skill = Master.m_command_skill.Instance.ById(m_command_skill_id);
            }

            return _m_command_skill;
        }
    }

    /// <summary>
    /// Returns the master variation of the part in each of the seven slots, in slot order; a slot
    /// without a key stays 0.
    /// </summary>
    public int[] _partsVariationArr
    {
        get
        {
            int[] lRet = new int[7];
            // 付けているパーツの番号を見る
            for (int lLoop = 0; lLoop < 7; lLoop++)
            {
                if (AttachPartsEx.ContainsKey(lLoop))
                {
                    lRet[lLoop] = AttachPartsEx[lLoop]._mParts.variation;
                }
            }
            return lRet;
        }
    }
    /// <summary>
    /// Returns the value in the lowest-numbered slot key present. Because the constructor creates
    /// keys 0–4, this is whatever sits in slot 0, including null.
    /// </summary>
    public TChara GetMainChara()
    {
        for (int pos = 0; pos < 5; pos++)
        {
            if (AttachCharaEx.ContainsKey(pos))
            {
                return AttachCharaEx[pos];
            }
        }
        return null;
    }

    public TChara GetAttachedChara(int aPos)
    {
        if (AttachCharaEx.ContainsKey(aPos))
        {
            return AttachCharaEx[aPos];
        }
        else
        {
            return null;
        }
    }
    /// <summary>
    /// Keeps the character's back-reference to its gear in step with the slot. Attaching sets
    /// aChara._AttachedGear to this gear. Clearing a slot with null resets the current occupant's
    /// reference. When one character replaces another, the earlier occupant's reference is left as
    /// it was.
    /// </summary>
    public void SetAttachedChara(int aPos, TChara aChara)
    {
        // アタッチしようとしてるキャラのギア情報を自分に置き換える
        if (aChara != null)
        {
            aChara._AttachedGear = this;
        }
        // 存在するキャラを無効に出来るのは設定されているギアから外す時に1回だけ
        else if (AttachCharaEx.ContainsKey(aPos) && AttachCharaEx[aPos] != null)
        {
            AttachCharaEx[aPos]._AttachedGear = null;
        }

        // Adds the key the first time a position is used, which is how the constructor creates
        // slots 0–4.
        if (AttachCharaEx.ContainsKey(aPos))
        {
            AttachCharaEx[aPos] = aChara;
        }
        else
        {
            AttachCharaEx.Add(aPos, aChara);
        }
    }

    /// <summary>
    /// The finalizer disposes the shared subscription container once and nulls it, so a second run
    /// does nothing.
    /// </summary>
    ~TGear(){
		if (disposables != null) {
			disposables.Dispose ();
			disposables = null;
		}
    }
    /// <summary>
    /// Reads uId from every one of the seven part slots in order, and dereferences each slot
    /// directly.
    /// </summary>
    public List<ulong> _partsUidList
    {
        get {
            List<ulong> lRet = new List<ulong>();
            for (int i = 0; i < 7; i++)
            {
                lRet.Add(AttachPartsEx[i].uId);
            }
            return lRet;
        }   
    }
    /// <summary>
    /// Always five entries in slot order; an empty or missing slot yields 0, the value
    /// GetRidePosition and ReloadPosition treat as free.
    /// </summary>
    public List<ulong> _charaUidList
    {
        get
        {
            List<ulong> lRet = new List<ulong>();
            for (int i = 0; i < 5; i++)
            {
                if (AttachCharaEx.ContainsKey(i))
                {
                    if (AttachCharaEx[i] == null)
                    {
                        lRet.Add(0);
                    }
                    else
                    {
                        lRet.Add(AttachCharaEx[i].uId);
                    }
                }
                else
                {
                    lRet.Add(0);
                }
            }
            return lRet;
        }
    }

    /// <summary>
    /// True when the owner's main gear has this uId. Setting true writes this uId into main_gear;
    /// setting false changes nothing.
    /// </summary>
    public bool _isMainGear
    {
        get {
            return OwnerUserDetail.main_gear.uId == uId;
        }
        set {
            if (value)
            {
                OwnerUserDetail.main_gear.uId = uId;
            }
        }
    }

    /// <summary>
    /// Counts filled slots only; a character with uId 0 is not counted.
    /// </summary>
    public int _attachCharaCount
    {
        get
        {
            int lRet = 0;
            for (int i = 0; i < 5; i++)
            {
                if (GetAttachedChara(i) != null && GetAttachedChara(i).uId > 0)
                    lRet++;
            }
            return lRet;
        }
    }

    // ギアのスペックを算出
    public int _spec
    {
        get
        {
            int lRet = 0;
            for (int lLoop = 0; lLoop < 7; lLoop++)
            {
                lRet += AttachPartsEx[lLoop].Spec;
            }
            return lRet;
        }
    }
    // ギアの強さはそのパーツのステータスの合算
	public float _specIncludeCharaAndHq
	{
		get
		{
			float lRet = 0;

			for (int lLoop = 0; lLoop < 7; lLoop++)
			{
				lRet += AttachPartsEx [lLoop]._specIncludeHq;
			}

			for (int lLoop = 0; lLoop < 5; lLoop++)
			{
				if (AttachCharaEx.ContainsKey (lLoop) && AttachCharaEx [lLoop] != null)
				{
					lRet += AttachCharaEx [lLoop]._spec;
				}
			}

			lRet += _specStyleBounus;
			lRet += _specPerfectBonus;
			return lRet;
		}
	}
    public int _maxSpec
    {
        get
        {
            int lRet = 0;
            for (int lLoop = 0; lLoop < 7; lLoop++)
            {
                lRet += AttachPartsEx[lLoop].MaxSpec;
            }
            return lRet;
        }
    }

    /// <summary>
    /// Counts the characters whose master attribute equals the gear's; empty slots never match, so
    /// the range is 0–5.
    /// </summary>
    public int _attributeMatchCnt
    {
        get
        {
            var match = AttachCharaEx.ToList().FindAll((a) =>
            {
                if (a.Value != null)
                    return a.Value._mChara.attribute == _mGear.attribute;
                else
                    return false;
            });
            return match.Count;
        }
    }
    /// <summary>
    /// Same count for battle_style. The result, 0–5, indexes the coefficient table below.
    /// </summary>
    public int _battleStyleMatchCnt
    {
        get
        {
            var match = AttachCharaEx.ToList().FindAll((a) =>
            {
                if (a.Value != null)
                    return a.Value._mChara.battle_style == _mGear.battle_style;
                else
                    return false;
            });
            return match.Count;
        }
    }
    /// <summary>
    /// Shared by all gears and filled on first use, so changes to the config after that are not
    /// seen.
    /// </summary>
    static int[] _BattleStyleMatchBonusCoffArr;
    static int[] _battleStyleMatchBonusCoffArr
    {
        get
        {
            if (_BattleStyleMatchBonusCoffArr == null)
            {
                // Index 0 is a zero coefficient for no matches. Indexes 1–5 come from the config
                // keys battle_style.coefficient1 to battle_style.coefficient5. Find runs inside
                // each iteration, so the lambda sees the current i.
                _BattleStyleMatchBonusCoffArr = new int[6];
                _BattleStyleMatchBonusCoffArr[0] = 0;

                for (int i = 0; i < 5; i++)
                {
                    _BattleStyleMatchBonusCoffArr[i + 1] = Master.m_system_config.Find((a) =>
                    {
                        return a.key == "battle_style.coefficient" + (i + 1);
                    }).value.ToInt();
                }
            }

            return _BattleStyleMatchBonusCoffArr;
        }

    }
    /// <summary>
    /// A percentage applied to part stats. For example, 3 matching characters select entry 3.
    /// </summary>
    public int _battleStyleMatchBonusCoff
    {

        get
        {
            return _battleStyleMatchBonusCoffArr[_battleStyleMatchCnt];
        }
    }
    /// <summary>
    /// Requires all five slots to be filled with characters matching the gear on both attribute and
    /// battle style.
    /// </summary>
    public bool _isPerfectMatch
    {
        get
        {
            return _attributeMatchCnt == 5 && _battleStyleMatchCnt == 5;
        }

    }
    /// <summary>
    /// Percentage read from the complete_match config entry on every access.
    /// </summary>
    public int _perfectMatchBonusCoff
    {
        get
        {
            return Master.m_system_config.Find((a) =>
            {
                return a.key == "complete_match";
            }).value.ToInt();
        }

    }

    /// <summary>
    /// Each final stat is the total plus the friend bonus, rounded up.
    /// </summary>
    public int _finalHp { get { return Mathf.CeilToInt(_totalHp + _friendBonusHp); } }
    public int _finalAttack { get { return Mathf.CeilToInt(_totalAttack + _friendBonusAttack); } }
    public int _finalDefense { get { return Mathf.CeilToInt(_totalDefense + _friendBonusDefense); } }
    public int _finalLuck { get { return Mathf.CeilToInt(_totalLuck + _friendBonusLuck); } }
    public int _finalMobilitye { get { return Mathf.CeilToInt(_totalMobility + _friendBonusMobilitye); } }
    public int _finalConversion { get { return Mathf.CeilToInt(_totalConversion + _friendBonusConversion); } }

    /// <summary>
    /// The total is an int, so dividing by 100 truncates before the multiply. For example, 250 HP
    /// with 3 friends gives 2 × 3 = 6. The friend count always comes from Player.Instance, whoever
    /// owns the gear.
    /// </summary>
    public int _friendBonusHp { get { return Mathf.CeilToInt((_totalHp / 100) * Player.Instance.FriendPlayer.Count); } }
    public int _friendBonusAttack { get { return Mathf.CeilToInt((_totalAttack / 100) * Player.Instance.FriendPlayer.Count); } }
    public int _friendBonusDefense { get { return Mathf.CeilToInt((_totalDefense / 100) * Player.Instance.FriendPlayer.Count); } }
    public int _friendBonusLuck { get { return Mathf.CeilToInt((_totalLuck / 100) * Player.Instance.FriendPlayer.Count); } }
    public int _friendBonusMobilitye { get { return Mathf.CeilToInt((_totalMobility / 100) * Player.Instance.FriendPlayer.Count); } }
    public int _friendBonusConversion { get { return Mathf.CeilToInt((_totalConversion / 100) * Player.Instance.FriendPlayer.Count); } }

    /// <summary>
    /// Parts plus characters plus battle-style bonus plus perfect-match bonus. The bonus terms are
    /// already integers, so the ceiling has no rounding to do.
    /// </summary>
    public int _totalHp { get { return Mathf.CeilToInt((_partsHp + _charaHp + _battleStyleBonusHp + _perfectBonusHP)); } }
    public int _totalAttack { get { return Mathf.CeilToInt((_partsAttack + _charaAttack + _battleStyleBonusAttack + _perfectBonusAttack)); } }
    public int _totalDefense { get { return Mathf.CeilToInt((_partsDeffense + _charaDeffense + _battleStyleBonusDeffense + _perfectBonusDefense)); } }
    public int _totalLuck { get { return Mathf.CeilToInt((_partsLuck + _charaLuck + _battleStyleBonusLuck + _perfectBonusLuck)); } }
    public int _totalMobility { get { return Mathf.CeilToInt((_partsMobility + _charaMobility + _battleStyleBonusMobility + _perfectBonusMobility)); } }
    public int _totalConversion { get { return Mathf.CeilToInt((_partsConversion + _charaConversion + _battleStyleBonusConversion + _perfectBonusConversion)); } }

    /// <summary>
    /// 完全一致のHpボーナス
    /// </summary>
    public int _perfectBonusHP { get { return _isPerfectMatch ? Mathf.CeilToInt((_partsHp + _charaHp + _battleStyleBonusHp) * _perfectMatchBonusCoff / 100f) - (_partsHp + _charaHp + _battleStyleBonusHp) : 0; } }
    /// <summary>
    /// 完全一致の攻撃ボーナス
    /// </summary>
    public int _perfectBonusAttack { get { return _isPerfectMatch ? Mathf.CeilToInt((_partsAttack + _charaAttack + _battleStyleBonusAttack) * _perfectMatchBonusCoff / 100f) - (_partsAttack + _charaAttack + _battleStyleBonusAttack) : 0; } }
    /// <summary>
    /// 完全一致の防御ボーナス
    /// </summary>
    public int _perfectBonusDefense { get { return _isPerfectMatch ? Mathf.CeilToInt((_partsDeffense + _charaDeffense + _battleStyleBonusDeffense) * _perfectMatchBonusCoff / 100f) - (_partsDeffense + _charaDeffense + _battleStyleBonusDeffense) : 0; } }
    /// <summary>
    /// 完全一致の運ボーナス
    /// </summary>
    public int _perfectBonusLuck { get { return _isPerfectMatch ? Mathf.CeilToInt((_partsLuck + _charaLuck + _battleStyleBonusLuck) * _perfectMatchBonusCoff / 100f) - (_partsLuck + _charaLuck + _battleStyleBonusLuck) : 0; } }
    /// <summary>
    /// 完全一致の機動ボーナス
    /// </summary>
    public int _perfectBonusMobility { get { return _isPerfectMatch ? Mathf.CeilToInt((_partsMobility + _charaMobility + _battleStyleBonusMobility) * _perfectMatchBonusCoff / 100f) - (_partsMobility + _charaMobility + _battleStyleBonusMobility) : 0; } }
    /// <summary>
    /// 完全一致の変換ボーナス
    /// </summary>
    public int _perfectBonusConversion { get { return _isPerfectMatch ? Mathf.CeilToInt((_partsConversion + _charaConversion + _battleStyleBonusConversion) * _perfectMatchBonusCoff / 100f) - (_partsConversion + _charaConversion + _battleStyleBonusConversion) : 0; } }

    /// <summary>
    /// Converts the six perfect-match stat bonuses to spec units by dividing each by its own factor
    /// from m_system_config.
    /// </summary>
    public float _specPerfectBonus
    {
        get
        {
            float rRet = 0;
            rRet += (float)_perfectBonusHP / Master.m_system_config._hpFactor;
            rRet += (float)_perfectBonusAttack / Master.m_system_config._attackFactor;
            rRet += (float)_perfectBonusDefense / Master.m_system_config._defenseFactor;
            rRet += (float)_perfectBonusLuck / Master.m_system_config._luckFactor;
            rRet += (float)_perfectBonusMobility / Master.m_system_config._mobilityFactor;
            rRet += (float)_perfectBonusConversion / Master.m_system_config._conversionFactor;

            return rRet;
        }


    }

    /// <summary>
    /// パーツ
    /// </summary>
    public int _partsHp
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachPartsEx)
            {
                var attachParts = OwnerUserDetail.Parts.Where(x => parts.Value != null && x.uId == parts.Value.uId).FirstOrDefault();

                if (attachParts != null)
                    rtn += attachParts.HpIncludeHqBonus;
            }
            return rtn;
        }
    }
    public int _partsAttack
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachPartsEx)
            {
                var attachParts = OwnerUserDetail.Parts.Where(x => parts.Value != null && x.uId == parts.Value.uId).FirstOrDefault();

                if (attachParts != null)
                    rtn += attachParts.AttackIncludeHqBonus;
            }
            return rtn;
        }
    }
    public int _partsDeffense
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachPartsEx)
            {
                var attachParts = OwnerUserDetail.Parts.Where(x => parts.Value != null && x.uId == parts.Value.uId).FirstOrDefault();

                if (attachParts != null)
                    rtn += attachParts.DefenseIncludeHqBonus;
            }
            return rtn;
        }
    }
    public int _partsLuck
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachPartsEx)
            {
                var attachParts = OwnerUserDetail.Parts.Where(x => parts.Value != null && x.uId == parts.Value.uId).FirstOrDefault();

                if (attachParts != null)
                    rtn += attachParts.LuckIncludeHqBonus;
            }
            return rtn;
        }
    }
    public int _partsMobility
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachPartsEx)
            {
                var attachParts = OwnerUserDetail.Parts.Where(x => parts.Value != null && x.uId == parts.Value.uId).FirstOrDefault();

                if (attachParts != null)
                    rtn += attachParts.MobilityIncludeHqBonus;
            }
            return rtn;
        }
    }
    public int _partsConversion
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachPartsEx)
            {
                var attachParts = OwnerUserDetail.Parts.Where(x => parts.Value != null && x.uId == parts.Value.uId).FirstOrDefault();

                if (attachParts != null)
                    rtn += attachParts.ConversionIncludeHqBonus;
            }
            return rtn;
        }
    }

    /// <summary>
    /// キャラ
    /// </summary>
    public int _charaHp
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachCharaEx)
            {
                if (parts.Value != null)
                    rtn += parts.Value._totalHp;
            }
            return rtn;
        }
    }
    public int _charaAttack
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachCharaEx)
            {
                if (parts.Value != null)
                    rtn += parts.Value._totalAttack;
            }
            return rtn;
        }
    }
    public int _charaDeffense
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachCharaEx)
            {
                if (parts.Value != null)
                    rtn += parts.Value._totalDefense;
            }
            return rtn;
        }
    }
    public int _charaLuck
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachCharaEx)
            {
                if (parts.Value != null)
                    rtn += parts.Value._totalLuck;
            }
            return rtn;
        }
    }
    public int _charaMobility
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachCharaEx)
            {
                if (parts.Value != null)
                    rtn += parts.Value._totalMobility;
            }
            return rtn;
        }
    }
    public int _charaConversion
    {
        get
        {
            int rtn = 0;
            foreach (var parts in AttachCharaEx)
            {
                if (parts.Value != null)
                    rtn += parts.Value._totalConversion;
            }
            return rtn;
        }
    }

    /// <summary>
    /// ボーナス
    /// </summary>
    public int _battleStyleBonusHp
    {
        get
        {
            return Mathf.CeilToInt(_partsHp * _battleStyleMatchBonusCoff / 100f);
        }
    }
    public int _battleStyleBonusAttack
    {
        get
        {
            return Mathf.CeilToInt(_partsAttack * _battleStyleMatchBonusCoff / 100f);
        }
    }
    public int _battleStyleBonusDeffense
    {
        get
        {
            return Mathf.CeilToInt(_partsDeffense * _battleStyleMatchBonusCoff / 100f);
        }
    }
    public int _battleStyleBonusLuck
    {
        get
        {
            return Mathf.CeilToInt(_partsLuck * _battleStyleMatchBonusCoff / 100f);
        }
    }
    public int _battleStyleBonusMobility
    {
        get
        {
            return Mathf.CeilToInt(_partsMobility * _battleStyleMatchBonusCoff / 100f);
        }
    }
    public int _battleStyleBonusConversion
    {
        get
        {
            return Mathf.CeilToInt(_partsConversion * _battleStyleMatchBonusCoff / 100f);
        }
    }

    /// <summary>
    /// Same spec-unit conversion as _specPerfectBonus, applied to the battle-style bonuses.
    /// </summary>
    public float _specStyleBounus
    {
        get
        {
            float rRet = 0;

            rRet += (float)_battleStyleBonusHp / Master.m_system_config._hpFactor;
            rRet += (float)_battleStyleBonusAttack / Master.m_system_config._attackFactor;
            rRet += (float)_battleStyleBonusDeffense / Master.m_system_config._defenseFactor;
            rRet += (float)_battleStyleBonusLuck / Master.m_system_config._luckFactor;
            rRet += (float)_battleStyleBonusMobility / Master.m_system_config._mobilityFactor;
            rRet += (float)_battleStyleBonusConversion / Master.m_system_config._conversionFactor;

            return rRet;
        }
    }

    /// <summary>
    /// Sums the Spec values from the owner's list copies, so slots whose part is not in that list
    /// are skipped; _totalLvMax does the same with MaxSpec.
    /// </summary>
    public int _totalLv
    {
        get
        {
            int rRet = 0;
            foreach (var parts in AttachPartsEx)
            {
                var attachParts = OwnerUserDetail.Parts.Where(x => parts.Value != null && x.uId == parts.Value.uId).FirstOrDefault();
                if (attachParts != null)
                    rRet += attachParts.Spec;
            }
            return rRet;
        }
    }
    public int _totalLvMax
    {
        get
        {
            int rRet = 0;
            foreach (var parts in AttachPartsEx)
            {
                var attachParts = OwnerUserDetail.Parts.Where(x => parts.Value != null && x.uId == parts.Value.uId).FirstOrDefault();
                if (attachParts != null)
                    rRet += attachParts.MaxSpec;
            }
            return rRet;
        }
    }
    m_gear _MGear;
    /// <summary>
    /// Cached once found. An Id with no m_gear row leaves it null, so it is searched again next
    /// time and ToString would dereference null.
    /// </summary>
    public m_gear _mGear
    {
        get
        {
            if (_MGear == null)
            {
                List<m_gear> molst = Master.m_gear.GetAll();
                m_gear mo = molst.Where(x => x.id == Id).FirstOrDefault();
                if (mo != null)
                {
                    _MGear = mo;
                }
            }
            return _MGear;
        }
    }

    public override string ToString()
    {
        return "UID:" + uId + " ID:" + Id + " name:" + _mGear.name;
    }

    /// <summary>
    /// A shallow copy: both the slot dictionaries and the owner are shared with the original, so
    /// changing a slot on one also changes the other.
    /// </summary>
    public object Clone()
    {
        return this.MemberwiseClone();
    }
}

/// <summary>
/// A bare pair of instance uid and master id.
/// </summary>
public class Uidlink
{
    public ulong uId;
    public int Id;
}

/// <summary>
/// 市場の情報
/// </summary>
public class BazaarInfo
{
    /// <summary>
    /// 市場で利用しているid
    /// </summary>
    public ulong BazaarUid;
    /// <summary>
    /// Starts as an empty string rather than null.
    /// </summary>
    public string BazaarDate = string.Empty;
    public int BazaarPrice;
    public ulong BazaarUserUid;
    public bool IsBazaar;
}

/// <summary>
/// One owned part. Its stat fields already include the HQ bonus and are read directly by TGear's
/// stat getters.
/// </summary>
public class TParts : BazaarInfo
{
    public ulong uId;
    public int Id;
    public int Exp;
    public int Upgrade;
    public int MaxUpgrade;

    public int Spec;
    public int MaxSpec;
    public int HpIncludeHqBonus;
    public int AttackIncludeHqBonus;
    public int DefenseIncludeHqBonus;
    public int LuckIncludeHqBonus;
    public int MobilityIncludeHqBonus;
    public int ConversionIncludeHqBonus;
    //ultimoの加算された数値
    public int HQ;

    //m_partsがなくなったためこちらでデータを保持
    public TUser OwnerUserDetail;

    //パーツ合成で、素材にしたパーツを持っているかどうか
    public bool _IsPartsMergeFeedHave = false;

    //m_gear_partsを取得しなくなったため
    public TParts(TUser owner = null) {

        // Same owner fallback to Player.Instance as TGear.
        if (owner != null)
        {
            OwnerUserDetail = owner;
        }
        else
        {
            OwnerUserDetail = Player.Instance;
        }
        
    }

    /// <summary>
    /// Divides each stat by its per-stat factor from m_system_config and sums the results. This is
    /// the part's share of TGear._specIncludeCharaAndHq.
    /// </summary>
    public float _specIncludeHq
    {
        get
        {
            float rRet = 0;
            rRet += (float)HpIncludeHqBonus / Master.m_system_config._hpFactor;
            rRet += (float)AttackIncludeHqBonus / Master.m_system_config._attackFactor;
            rRet += (float)DefenseIncludeHqBonus / Master.m_system_config._defenseFactor;
            rRet += (float)LuckIncludeHqBonus / Master.m_system_config._luckFactor;
            rRet += (float)MobilityIncludeHqBonus / Master.m_system_config._mobilityFactor;
            rRet += (float)ConversionIncludeHqBonus / Master.m_system_config._conversionFactor;

            return rRet;
        }
    }

    /// <summary>
    /// The plain sum of the six stats, with no factor applied.
    /// </summary>
    public int _totalPartsStatus
    {
        get
        {
            int rRet = 0;

            rRet += HpIncludeHqBonus;
            rRet += AttackIncludeHqBonus;
            rRet += DefenseIncludeHqBonus;
            rRet += LuckIncludeHqBonus;
            rRet += MobilityIncludeHqBonus;
            rRet += ConversionIncludeHqBonus;

            return rRet;
        }
    }

    /// <summary>
    /// -1 is the starting value and stands for not selected.
    /// </summary>
    private int _IsSelected = -1;
    public int _isSelected
    {
        get
        {
            return _IsSelected;
        }
        set
        {
            _IsSelected = value;
        }
    }

    //m_parts_hqを取得しなくなったため
    private Master.m_gear_parts _m_gear_parts = new Master.m_gear_parts();
    /// <summary>
    /// The field starts as a placeholder instance, and id 0 marks it as not yet loaded. The lookup
    /// runs only while Id is nonzero. If no row matches, the placeholder is returned, so callers
    /// never get null from here.
    /// </summary>
    public Master.m_gear_parts _mParts
    {
        get
        {
            if(_m_gear_parts != null && _m_gear_parts.id == 0 && Id != 0)
            {
                List<m_gear_parts> molst = m_gear_parts.GetAll();
                m_gear_parts mo = molst.Where(x => x.id == Id).FirstOrDefault();
                if (mo != null)
                {
                    _m_gear_parts = mo;
                }
            }
            return _m_gear_parts;
        }
    }

    private m_gear _m_gear = new m_gear();
    /// <summary>
    /// Resolved from _mParts.gear_id and cached the same way as _mParts, so it depends on the part
    /// record loading first.
    /// </summary>
    public m_gear _mGear
    {
        get
        {
            if (_m_gear.id == 0 && _mParts.gear_id != 0)
            {
                List<m_gear> molst = m_gear.GetAll();
                m_gear mo = molst.Where(x => x.id == _mParts.gear_id).FirstOrDefault();
                if (mo != null)
                {
                    _m_gear = mo;
                }
            }
            return _m_gear;
        }
    }

    /// <summary>
    /// Scans every slot of every gear the owner has. A match on uId means the part is fitted
    /// somewhere, not necessarily on a specific gear.
    /// </summary>
    public bool _isEquipped
    {
        get
        {
            if (OwnerUserDetail != null && OwnerUserDetail.Gears != null)
            {
                foreach (var gear in OwnerUserDetail.Gears)
                {
                    foreach (var parts in gear.AttachPartsEx)
                    {
                        if(parts.Value != null && parts.Value.uId == uId) {
                            return true;
                        }
                    }
                }
            }
            return false;
        }
    }

    /// <summary>
    /// FirstOrDefault returns 0 when no entry matches. This makes a part whose uId is 0 always
    /// report false, even if 0 is in the list.
    /// </summary>
    public bool IsInUids(List<ulong> uids)
    {
        ulong uid = uids.Where(u => u == uId).FirstOrDefault();

        if (uid == 0) return false;
        return true;
    }

    public override string ToString()
    {
        // Exp is shown over a fixed 1000.
        return "UID:" + uId + " ID:" + _mParts.id + " name:" + _mParts._partsTypeName + " LV:" + Spec + "/" + MaxSpec + " Exp:" + Exp + "/" + 1000;
    }

    /// <summary>
    /// パーツを壊すとき
    /// </summary>
    public TParts Clone()
    {
        // A shallow copy that shares OwnerUserDetail and the cached master records with the
        // original.
        return (TParts)MemberwiseClone();
    }
}
