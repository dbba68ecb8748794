using System;
using UniRx;
using UnityEngine;

/// <summary>
/// An enemy of the quest battle: its status, its cooldown to the next attack, and its damage and
/// death. OnAction attacks the target (the player's gear) with the action its AI picks; a boss
/// fires its beam. The generator (VGQuestEnemyGenerator) places it in a lane and counts it out
/// when it dies.
/// </summary>
public class VGQuestEnemyBase : MonoBehaviour
{
	[NonSerialized] public VGQuestEnemyStatus _status;
	[NonSerialized] public Transform _enemModel;
	[NonSerialized] public GearBattleMotion _gearMotion;
	[NonSerialized] public float _stanTime;
	[NonSerialized] public bool _stan;
	[NonSerialized] public bool _active;
	[NonSerialized] public Transform target;
	[NonSerialized] public int laneNum;
	[NonSerialized] public int _originHP;

	/// <summary>
	/// Seconds to the next attack.
	/// </summary>
	public FloatReactiveProperty _coolTime = new FloatReactiveProperty();

	/// <summary>
	/// Where its shots start.
	/// </summary>
	public Transform _shotPos;

	/// <summary>
	/// The effect of a plain shot, when the AI's action names none.
	/// </summary>
	public int _shotEffectId = 20076;

	public bool IsDead { get; private set; }

	public void SetCoolTime(float aTime)
	{
		_coolTime.Value = aTime;
	}

	public virtual void Initialize()
	{
		IsDead = false;
		_originHP = _status.maxHp;
	}

	public virtual void OnAction()
	{
		VGQuestBossEnemy boss = this as VGQuestBossEnemy;
		if (boss != null)
		{
			boss.Beam();
			return;
		}
		if (target == null) return;
		VGQuestPlayerGear player = target.GetComponent<VGQuestPlayerGear>();
		if (player == null) return;

		int effectId = _shotEffectId;
		if (_status.ais.Length > 0)
		{
			DB.Master.m_command_skill_effect effect = _status.dicSkills[_status.GetActionAI().id];
			if (effect != null && effect.animation_id != 0)
			{
				effectId = effect.animation_id;
			}
		}

		bool isCritical = VGQuestDamagecalc.Critical(_status.luck, 1, player.status._luck, 1);
		int damage = -1;
		if (VGQuestDamagecalc.Hitpercent(_status.mobility, 1, player.status._agl, 1))
		{
			damage = VGQuestDamagecalc.EnemyBulletCalc(_status.attack, 1, 100, 1, 1, 1, 1, 1, isCritical,
				player.status._def, player.status._agl, _status.luck, _status.agility, _status.mobility);
		}
		bool isWeak = VGQuestAttributeMagnification.IsWeak(_status.attribute, player._pGear.attribute);
		VGQuestEffectMgr.Instanse.EnemyStandardBullet(effectId, _shotPos.position, target, () =>
		{
			if (player == null) return;
			if (damage < 0)
			{
				player._uI_DamageText.ShowMissText();
				return;
			}
			player.OnDamage(damage);
			player._uI_DamageText.ShowNormalDamageText(damage, isCritical, isWeak);
		}, 1f);
	}

	public virtual void OnDamage(int damage)
	{
		if (IsDead) return;
		_status.SetParamValue(Def.Enum.ParamType.hp, Mathf.Max(0, _status.hp.Value - damage));
		if (_status.hp.Value <= 0)
		{
			Dead();
		}
	}

	public virtual void Dead()
	{
		IsDead = true;
		_active = false;
		VGQuestEffectMgr.Instanse.Explosion(transform.position);
		VGQuestEnemyGenerator.i.OnEnemyGone(this);
		gameObject.SetActive(false);
	}
}
