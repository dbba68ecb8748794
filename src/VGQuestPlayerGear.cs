using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// The player's gear in the quest battle. After Create it attacks on its own: every
/// _attackInterval seconds of battle it fires the next crew member's skill (its command skill
/// effect: animation, power, level correction) at the target the generator picks, and the hit
/// does VGQuestDamagecalc.BulletCalc's damage to that enemy. OnDamage takes HP; at 0 the battle
/// is lost.
/// </summary>
public class VGQuestPlayerGear : MonoBehaviour
{
    [NonSerialized] public PlayerGearStatus status;
    [NonSerialized] public int[] _effectIDs = new int[0];
    [NonSerialized] public List<Character_damage> _trueDamage = new List<Character_damage>();
    [NonSerialized] public DB.Master.m_gear _pGear;
    [NonSerialized] public GvGGearUI_DamageText _uI_DamageText;
    [NonSerialized] public bool _ougiSwitch;
    /// <summary>
    /// The gear's special parts in battle, by kind (2: a barrel wheel's shots, 4: the damage text's).
    /// </summary>
    [NonSerialized] public bool[] _special = new bool[5];
    /// <summary>
    /// Seconds a falling shot takes to land.
    /// </summary>
    public float _duration = 1f;
    public float _attackInterval = 1.5f;
    public float _shotSpeed = 0.5f;

    TGear _gear;
    float _coolTime;
    int _skillIndex;
    Tween _move;

    public bool IsDead { get; private set; }

    public void Create(TGear aGear)
    {
        _gear = aGear;
        _pGear = aGear._mGear;
        gameObject.tag = "Player";
        _uI_DamageText = GvGGearUI_DamageText.SetDamageTextComponent(gameObject, VGQuestTPSManager.i._camera, 0, 0, 0);
        Initialize();
    }

    public void Initialize()
    {
        IsDead = false;
        _coolTime = _attackInterval;
        _skillIndex = 0;
    }

    public void Finitialize()
    {
        _move.Kill();
    }

    public void MovePlayer(float aPosZ, float aTime, Ease aEaseType, Action aEndAction)
    {
        _move.Kill();
        _move = transform.DOLocalMoveZ(aPosZ, aTime).SetEase(aEaseType).OnComplete(() =>
        {
            if (aEndAction != null)
            {
                aEndAction();
            }
        });
    }

    public void OnDamage(int damage)
    {
        if (IsDead) return;
        VGQuestTPSManager.i._enemyGenerator._chain.Value = 0;
        status._hp.Value = Mathf.Max(0, status._hp.Value - damage);
        if (status._hp.Value <= 0)
        {
            IsDead = true;
            VGQuestTPSManager.i.ChangeBattleState(VGQuestTPSManager.State.game_over);
        }
    }

    /// <summary>
    /// Ends the special move once its effect is over.
    /// </summary>
    public void OugiSwitch()
    {
        _ougiSwitch = false;
    }

    void Update()
    {
        if (_gear == null || IsDead || VGQuestTPSManager.i == null || !VGQuestTPSManager.i.run
            || !VGQuestTPSManager.i.IsCheckBattleState(VGQuestTPSManager.State.battle))
        {
            return;
        }
        _coolTime -= Time.deltaTime;
        if (_coolTime > 0) return;
        _coolTime = _attackInterval;
        Attack();
    }

    void Attack()
    {
        VGQuestEnemyBase enemy = VGQuestTPSManager.i._enemyGenerator.GetTarget();
        if (enemy == null || _effectIDs.Length == 0) return;
        // A seat without a command skill (an empty one) passes its turn to the next seat that has one.
        int index = _skillIndex;
        for (int n = 0; n < _effectIDs.Length && _effectIDs[index] == 0; n++)
        {
            index = (index + 1) % _effectIDs.Length;
        }
        _skillIndex = (index + 1) % _effectIDs.Length;

        int skillId = _effectIDs[index];
        DB.Master.m_command_skill_effect effect = MasterBase<DB.Master.m_command_skill_effect>.FindIgnoreNull(x => x.skill_id == skillId);
        TChara chara = _gear.GetAttachedChara(index);
        int power = effect != null ? effect.power : 1000;
        int lvCorrection = effect != null ? effect.lv_correction : 0;
        int effectId = effect != null && effect.animation_id != 0 ? effect.animation_id : 20076;
        int cLv = chara != null ? chara.Lv : 1;

        VGQuestEnemyStatus target = enemy._status;
        bool isCritical = VGQuestDamagecalc.Critical(status._luck, 1, target.luck, 1);
        bool isHit = VGQuestDamagecalc.Hitpercent(status._agl, 1, target.mobility, 1);
        int attribute = VGQuestAttributeMagnification.AttributeCalc(_pGear.attribute, target.attribute);
        int damage = VGQuestDamagecalc.BulletCalc(status._atk, 1, 100, attribute, 1,
            VGQuestDamagecalc.ChainBonus(VGQuestTPSManager.i._enemyGenerator._chain.Value), 1, 1, isCritical,
            target.defense, target.mobility, status._luck, status._agl, status._con, power, cLv, lvCorrection);
        Character_damage record = index < _trueDamage.Count ? _trueDamage[index] : null;

        VGQuestEffectMgr.Instanse.StandardShot(transform.position, enemy.transform, () =>
        {
            if (enemy == null || enemy.IsDead) return;
            if (!isHit)
            {
                VGQuestTPSManager.i._enemyGenerator._chain.Value = 0;
                return;
            }
            VGQuestTPSManager.i._enemyGenerator._chain.Value++;
            if (record != null)
            {
                record.damage += damage;
            }
            enemy.OnDamage(damage);
        }, Color.white, effectId, _shotSpeed);
    }
}
