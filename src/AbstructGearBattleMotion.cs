using UnityEngine;
using UniRx;
using DG.Tweening;

/// <summary>
/// Base for a vehicle's battle tweens. Each motion keeps at most one Sequence. The Kill methods
/// stop it and null the field, so calling them twice, or before any motion has run, does nothing.
/// </summary>
public abstract class AbstructGearBattleMotion : MonoBehaviour
{
	Sequence seqDriveVibration;

	Sequence seqNormalFireKnockback;
	Sequence seqSkillShotFireMotion;
	Sequence seqSkillStayFireMotion;

	Sequence seqNormalHitMotion;
	Sequence seqSkillHitMotion;

	float endPosYDriveVibration = 0.05f;
	float durationDriveVibration = 0.1f;

	float firstPosZNormalFireKnockback = -2;
	float firstDurationNormalFireKnockback = 0.1f;
	/// <summary>
	/// The second target fields are never assigned, so they stay 0. Each kickback therefore moves
	/// local Z to -2 over 0.1 s, then back to 0 over 1 s.
	/// </summary>
	float secondPosZNormalFireKnockback;
	float secondDurationNormalFireKnockback = 1;

	float firstPosZSkillShotFireKnockback = -2;
	float firstDurationSkillShotFireKnockback = 0.1f;
	float secondPosZSkillShotFireKnockback;
	float secondDurationSkillShotFireKnockback = 1;

	float firstPosZSkillStayFireKnockback = -2;
	float firstDurationSkillStayFireKnockback = 0.1f;
	float secondPosZSkillStayFireKnockback;
	float secondDurationSkillStayFireKnockback = 1;

	float normalHitDuration = 0.5f;
	float normalHitPosX = 0.3f;

	float skillHitDuration = 0.5f;
	float skillHitPosX = 0.7f;

	/// <summary>
	/// Subclasses call this from OnDestroy so that no sequence outlives the transform it moves.
	/// </summary>
	protected void AbstructDestroy()
	{
		KillSeqDriveVibration();

		KillSeqNormalFireKnockback();
		KillSeqSkillShotFireKnockback();
		KillSeqSkillStaytFireKnockback();

		KillSeqNormalHit();
		KillSeqSkillHit();
	}

	#region 駆動ガタガタ. Drive vibration

	/// <summary>
	/// 駆動ガタガタY座標　移動終点
	/// </summary>
	protected float EndPosYDriveVibration { get { return endPosYDriveVibration; } }
	/// <summary>
	/// 駆動ガタガタY座標　時間
	/// </summary>
	protected float DurationDriveVibration { get { return durationDriveVibration; } }

	/// <summary>
	/// 駆動ガタガタモーション　キル. Kill drive vibration
	/// </summary>
	protected void KillSeqDriveVibration()
	{
		if (seqDriveVibration != null)	{
			// Kill(false) leaves the transform where the tween stopped instead of jumping to the
			// end values. The hit motions restore X in their OnKill.
			seqDriveVibration.Kill(false);
		}
		seqDriveVibration = null;
	}
	/// <summary>
	/// 駆動ガタガタモーション. Drive vibration
	/// </summary>
	/// <param name="_endPosY"></param>
	/// <param name="_duration"></param>
	protected void ExecMotionDriveVibration(float _endPosY, float _duration)
	{
		// Loops forever (-1), swinging between the current local Y and _endPosY, so it ends only
		// when killed. It does not kill an earlier loop itself; callers must do that first.
		seqDriveVibration = DOTween.Sequence().Append(
			transform.DOLocalMoveY(_endPosY, _duration)
			.SetEase(Ease.Linear)
			.SetLoops(-1, LoopType.Yoyo)
		);
	}
	#endregion

	#region 通常射撃のけぞり. Normal firing flinch

	/// <summary>
	/// 通常射撃のけぞりZ座標 最初の移動終点
	/// </summary>
	protected float FirstPosZNormalFireKnockback { get { return firstPosZNormalFireKnockback; } }
	/// <summary>
	/// 通常射撃のけぞり Z座標 最初の時間
	/// </summary>
	protected float FirstDurationNormalFireKnockback { get { return firstDurationNormalFireKnockback; } }
	/// <summary>
	/// 通常射撃のけぞりZ座標 最後の移動終点
	/// </summary>
	protected float SecondPosZNormalFireKnockback { get { return secondPosZNormalFireKnockback; } }
	/// <summary>
	/// 通常射撃のけぞり Z座標 最後の時間
	/// </summary>
	protected float SecondDurationNormalFireKnockback { get { return secondDurationNormalFireKnockback; } }

	/// <summary>
	/// 通常射撃のけぞりモーション　キル. Kill normal shooting kickback
	/// </summary>
	protected void KillSeqNormalFireKnockback()
	{
		if (seqNormalFireKnockback != null) {
			seqNormalFireKnockback.Kill(false);
		}
		seqNormalFireKnockback = null;
	}

	/// <summary>
	/// 通常射撃のけぞりモーション. Normal shooting kickback
	/// </summary>
	/// <param name="_firstPosZ"></param>
	/// <param name="_firstDuration"></param>
	/// <param name="_secondPosZ"></param>
	/// <param name="_secondDuration"></param>
	protected void ExecMotionNormalFireKnockback(float _firstPosZ, float _firstDuration, float _secondPosZ, float _secondDuration)
	{
		// A kickback still running is stopped first so that two tweens never drive local Z at
		// once.
		KillSeqNormalFireKnockback();
		seqNormalFireKnockback = DOTween.Sequence().Append(
			transform.DOLocalMoveZ(_firstPosZ, _firstDuration)
			.SetEase(Ease.OutQuint)
		).Append(
			transform.DOLocalMoveZ(_secondPosZ, _secondDuration)
			.SetEase(Ease.OutQuint)
		);
	}
	#endregion

	#region スキル射撃のけぞり. Skill shooting kickback

	/// <summary>
	/// スキル射撃のけぞりZ座標 最初の移動終点
	/// </summary>
	protected float FirstPosZSkillShotFireKnockback { get { return firstPosZSkillShotFireKnockback; } }
	/// <summary>
	/// スキル射撃のけぞり Z座標 最初の時間
	/// </summary>
	protected float FirstDurationSkillShotFireKnockback { get { return firstDurationSkillShotFireKnockback; } }
	/// <summary>
	/// スキル射撃のけぞりZ座標 最後の移動終点
	/// </summary>
	protected float SecondPosZSkillShotFireKnockback { get { return secondPosZSkillShotFireKnockback; } }
	/// <summary>
	/// スキル射撃のけぞり Z座標 最後の時間
	/// </summary>
	protected float SecondDurationSkillShotFireKnockback { get { return secondDurationSkillShotFireKnockback; } }

	/// <summary>
	/// スキル射撃のけぞりモーション　キル. Kill skill shooting kick
	/// </summary>
	protected void KillSeqSkillShotFireKnockback()
	{
		if (seqSkillShotFireMotion != null) {
			seqSkillShotFireMotion.Kill(false);
		}
		seqSkillShotFireMotion = null;
	}

	/// <summary>
	/// スキル射撃のけぞりモーション. Skill shooting kick
	/// </summary>
	/// <param name="_firstPosZ"></param>
	/// <param name="_firstDuration"></param>
	/// <param name="_secondPosZ"></param>
	/// <param name="_secondDuration"></param>
	protected void ExecMotionSkillShotFireKnockback(float _firstPosZ, float _firstDuration, float _secondPosZ, float _secondDuration)
	{
		KillSeqSkillShotFireKnockback();
		seqSkillShotFireMotion = DOTween.Sequence().Append(
			transform.DOLocalMoveZ(_firstPosZ, _firstDuration)
			.SetEase(Ease.OutQuint)
		).Append(
			transform.DOLocalMoveZ(_secondPosZ, _secondDuration)
			.SetEase(Ease.OutQuint)
		);
	}
	#endregion

	#region スキルのためうち射撃のけぞり.

	/// <summary>
	/// スキルのためうち射撃のけぞりZ座標 最初の移動終点
	/// </summary>
	protected float FirstPosZSkillStayFireKnockback { get { return firstPosZSkillStayFireKnockback; } }
	/// <summary>
	/// スキルのためうち射撃のけぞり Z座標 最初の時間
	/// </summary>
	protected float FirstDurationSkillStayFireKnockback { get { return firstDurationSkillStayFireKnockback; } }
	/// <summary>
	/// スキルのためうち射撃のけぞりZ座標 最後の移動終点
	/// </summary>
	protected float SecondPosZSkillStayFireKnockback { get { return secondPosZSkillStayFireKnockback; } }
	/// <summary>
	/// スキルのためうち射撃のけぞり Z座標 最後の時間
	/// </summary>
	protected float SecondDurationSkillStayFireKnockback { get { return secondDurationSkillStayFireKnockback; } }

	/// <summary>
	/// スキルのためうち射撃のけぞりモーション　キル.
	/// </summary>
	protected void KillSeqSkillStaytFireKnockback()
	{
		if (seqSkillStayFireMotion != null) {
			seqSkillStayFireMotion.Kill(false);
		}
		seqSkillStayFireMotion = null;
	}

	/// <summary>
	/// スキルのためうち射撃のけぞりモーション.
	/// </summary>
	/// <param name="_firstPosZ"></param>
	/// <param name="_firstDuration"></param>
	/// <param name="_secondPosZ"></param>
	/// <param name="_secondDuration"></param>
	protected void ExecMotionSkillStayFireKnockback(float _firstPosZ, float _firstDuration, float _secondPosZ, float _secondDuration)
	{
		seqSkillStayFireMotion = DOTween.Sequence().Append(
			transform.DOLocalMoveZ(_firstPosZ, _firstDuration)
			.SetEase(Ease.OutQuint)
		).Append(
			transform.DOLocalMoveZ(_secondPosZ, _secondDuration)
			.SetEase(Ease.OutQuint)
		);
	}
	#endregion

	#region 通常被弾モーション. Normal Hit Motion

	/// <summary>
	/// 通常被弾時間
	/// </summary>
	protected float NormalHitDuration { get { return normalHitDuration; } }
	/// <summary>
	/// 通常被弾振動 最後の移動終点
	/// </summary>
	protected float NormalHitPosX { get { return normalHitPosX; } }

	/// <summary>
	/// 通常被弾モーション　キル. Kill normal hit motion
	/// </summary>
	protected void KillSeqNormalHit()
	{
		if (seqNormalHitMotion != null)	{
			seqNormalHitMotion.Kill(false);
		}
		seqNormalHitMotion = null;
	}
	/// <summary>
	/// 通常被弾モーション. Normal hit motion
	/// </summary>
	/// <param name="_posX"></param>
	/// <param name="_duration"></param>
	protected void ExecMotionNormalHit(float _posX, float _duration)
	{
		// Shakes along X with 10 vibrations and elasticity 1. OnKill also runs when the sequence
		// finishes and auto-kills, so X ends at local 0 whether the shake completes or is cut
		// short.
		seqNormalHitMotion = DOTween.Sequence()
			.Append(
				transform.DOPunchPosition(new Vector3(_posX, 0), _duration, 10, 1.0f)
			).OnKill(() => {
				transform.SetLocalPositionX(0f);
			});
	}
	#endregion

	#region スキル被弾モーション. Skill Hit Motion

	/// <summary>
	/// スキル被弾時間
	/// </summary>
	protected float SkillHitDuration { get { return skillHitDuration; } }
	/// <summary>
	/// スキル被弾振動 最後の移動終点
	/// </summary>
	protected float SkillHitPosX { get { return skillHitPosX; } }

	/// <summary>
	/// スキル被弾モーション　キル. Kill SKill hit motion
	/// </summary>
	protected void KillSeqSkillHit()
	{
		if (seqSkillHitMotion != null) {
			seqSkillHitMotion.Kill(false);
		} 
		seqSkillHitMotion = null;
	}
	/// <summary>
	/// スキル被弾モーション. Skill hit motion
	/// </summary>
	/// <param name="_posX"></param>
	/// <param name="_duration"></param>
	protected void ExecMotionSkillHit(float _posX, float _duration)
	{
		seqSkillHitMotion = DOTween.Sequence()
			.Append(
				transform.DOPunchPosition(new Vector3(_posX, 0), _duration, 10, 1.0f)
			).OnKill(() => {
				transform.SetLocalPositionX(0f);
			});
	}
	#endregion
	#region Quest Enemy

	/// <summary>
	/// Same punch as the skill hit, but vibration, elasticity and snapping can be set. On kill,
	/// this object's world X is written into local X rather than 0.
	/// </summary>
	protected void SkillHit_QuestEnemy(
		float _posX,
		float _duration = 0.5f,
		int vibrate = 10,
		float elasticity = 1.0f,
		bool snapping = false) {
		seqSkillHitMotion = DOTween.Sequence()
			.Append(
				transform.DOPunchPosition(new Vector3(_posX, 0), _duration, vibrate, elasticity, snapping)
			).OnKill(() => {
				transform.SetLocalPositionX(gameObject.transform.position.x);
			});
	}
	/// <summary>
	/// Null until a skill hit has run, and again after KillSeqSkillHit.
	/// </summary>
	protected Sequence GetSeqSkillHitMotion() {
		return seqSkillHitMotion;
	}
	#endregion
}
