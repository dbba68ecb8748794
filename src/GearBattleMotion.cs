using System.Collections.Generic;
using UnityEngine;
using UniRx;
using DG.Tweening;

/// <summary>
/// Public entry points. The parameterless overloads take their values from the base properties; the
/// others pass the caller's values through.
/// </summary>
public class GearBattleMotion : AbstructGearBattleMotion {

	#region IDisposable interface
	/// <summary>
	/// Holds the one delayed wheel-speed subscription. It accepts only one assignment, and after it
	/// is disposed any later assignment is disposed at once.
	/// </summary>
	SingleAssignmentDisposable disposable = new SingleAssignmentDisposable();
	#endregion
	void OnDestroy()
	{
		// Tweens and the pending wheel timer both act on this object, so both are released here.
		AbstructDestroy();
		disposable.Dispose();
	}
	#region 駆動ガタガタ. Drive vibration
	/// <summary>
	/// のけぞりモーション　キル. Kill knockback
	/// </summary>
	public void KillSeqKnockback()
	{
		// All three kickback kinds drive local Z, so all are stopped together.
		KillSeqNormalFireKnockback();
		KillSeqSkillShotFireKnockback();
		KillSeqSkillStaytFireKnockback();
	}
	/// <summary>
	/// 被弾モーション　キル. Kill hit motion
	/// </summary>
	public void KillSeqHit()
	{
		// Both hit kinds drive local X. Killing them runs their OnKill, which puts X back to 0
		// before a new hit begins.
		KillSeqNormalHit();
		KillSeqSkillHit();
	}
	/// <summary>
	/// 駆動ガタガタ. Drive vibration
	/// </summary>
	public void MotionDriveVibration()
	{
		// The base does not kill the old loop, so without this a second endless loop would fight
		// the first over local Y.
		KillSeqDriveVibration();
		ExecMotionDriveVibration(EndPosYDriveVibration, DurationDriveVibration);
	}
	/// <summary>
	/// 駆動ガタガタ. Drive vibration
	/// </summary>
	/// <param name="_posY"></param>
	/// <param name="_duration"></param>
	public void MotionDriveVibration(float _posY, float _duration)
	{
		KillSeqDriveVibration();
		ExecMotionDriveVibration(_posY, _duration);
	}
	/// <summary>
	/// 駆動ガタガタ. Drive vibration
	/// </summary>
	/// <param name="_posY"></param>
	public void MotionDriveVibrationPosY(float _posY)
	{
		KillSeqDriveVibration();
		ExecMotionDriveVibration(_posY, DurationDriveVibration);
	}
	/// <summary>
	/// 駆動ガタガタ. Drive vibration
	/// </summary>
	/// <param name="_duration"></param>
	public void MotionDriveVibrationDuration(float _duration)
	{
		KillSeqDriveVibration();
		ExecMotionDriveVibration(EndPosYDriveVibration, _duration);
	}
	#endregion

	#region 通常射撃のけぞり. Normal firing flinch
	/// <summary>
	/// 通常射撃のけぞり normal shooting kickback
	/// </summary>
	public void MotionNormalFireKnockback()
	{
		ExecMotionNormalFireKnockback(FirstPosZSkillShotFireKnockback, FirstDurationSkillShotFireKnockback, SecondPosZSkillShotFireKnockback, SecondDurationSkillShotFireKnockback);
	}
	/// <summary>
	/// 通常射撃のけぞり normal shooting kickback
	/// </summary>
	/// <param name="_firstPosZ"></param>
	/// <param name="_firstDuration"></param>
	/// <param name="_secondPosZ"></param>
	/// <param name="_secondDuration"></param>
	public void MotionNormalFireKnockback(float _firstPosZ, float _firstDuration, float _secondPosZ, float _secondDuration)
	{
		ExecMotionNormalFireKnockback(_firstPosZ, _firstDuration, _secondPosZ, _secondDuration);
	}
	#endregion

	#region スキル射撃のけぞり. Skill shooting kickback
	/// <summary>
	/// スキル射撃のけぞり. Skill shooting kick
	/// </summary>
	public void MotionSkillShotFireKnockback()
	{
		ExecMotionSkillShotFireKnockback(FirstPosZSkillShotFireKnockback, FirstDurationSkillShotFireKnockback, SecondPosZSkillShotFireKnockback, SecondDurationSkillShotFireKnockback);
	}
	/// <summary>
	/// スキル射撃のけぞり. Skill shooting kick
	/// </summary>
	/// <param name="_firstPosZ"></param>
	/// <param name="_firstDuration"></param>
	/// <param name="_secondPosZ"></param>
	/// <param name="_secondDuration"></param>
	public void MotionSkillShotFireKnockback(float _firstPosZ, float _firstDuration, float _secondPosZ, float _secondDuration)
	{
		ExecMotionSkillShotFireKnockback(_firstPosZ, _firstDuration, _secondPosZ, _secondDuration);
	}
	#endregion

	#region スキルためうち射撃のけぞり.
	/// <summary>
	/// スキルためうち射撃のけぞり.
	/// </summary>
	public void MotionSkillStayFireKnockback()
	{
		ExecMotionSkillStayFireKnockback(FirstPosZSkillShotFireKnockback, FirstDurationSkillShotFireKnockback, SecondPosZSkillShotFireKnockback, SecondDurationSkillShotFireKnockback);
	}
	/// <summary>
	/// スキルためうち射撃のけぞり.
	/// </summary>
	/// <param name="_firstPosZ"></param>
	/// <param name="_firstDuration"></param>
	/// <param name="_secondPosZ"></param>
	/// <param name="_secondDuration"></param>
	public void MotionSkillStayFireKnockback(float _firstPosZ, float _firstDuration, float _secondPosZ, float _secondDuration)
	{
		ExecMotionSkillStayFireKnockback(_firstPosZ, _firstDuration, _secondPosZ, _secondDuration);
	}
	#endregion

	#region 通常被弾モーション. Normal Hit Motion
	/// <summary>
	/// 通常被弾モーション. Normal hit motion
	/// </summary>
	public void MotionNormalHit()
	{
		// Any running hit is ended first, so the new punch starts from the reset X.
		KillSeqHit();
		ExecMotionNormalHit(NormalHitPosX, NormalHitDuration);
	}
	/// <summary>
	/// 通常被弾モーション. Normal hit motion
	/// </summary>
	/// <param name="_posX"></param>
	/// <param name="_duration"></param>
	public void MotionNormalHit(float _posX, float _duration)
	{
		KillSeqHit();
		ExecMotionNormalHit(_posX, _duration);
	}
	#endregion

	#region スキル被弾モーション. Skill Hit Motion
	/// <summary>
	/// スキル被弾モーション. Skill hit motion
	/// </summary>
	public void MotionSkillHit()
	{
		KillSeqHit();
		ExecMotionSkillHit(NormalHitPosX, NormalHitDuration);
	}
	/// <summary>
	/// スキル被弾モーション. Skill hit motion
	/// </summary>
	/// <param name="_posX"></param>
	/// <param name="_duration"></param>
	public void MotionSkillHit(float _posX, float _duration)
	{
		KillSeqHit();
		ExecMotionSkillHit(_posX, _duration);
	}
	#endregion

	#region Quest Enemy

	public void QuestEnemy_MotionSkillHit(
		float _posX,
		float _duration = 0.5f,
		int vibrate = 10,
		float elasticity = 1,
		bool snapping = false) {
			// Complete jumps the running skill hit to its end. Its OnKill then resets X before the
			// new punch is assigned to the same field.
			var data = GetSeqSkillHitMotion();
			data.Complete();
		SkillHit_QuestEnemy(_posX, _duration, vibrate , elasticity, snapping);
	}

	#endregion
	#region ホイール call

	public void SetWheelRotate(float _speed = 400f)
	{
		// Fires once after 0.5 s, sets every child WheelRotate to _speed, then disposes itself,
		// which ends the interval. AddTo also ends it if the component is destroyed first.
		disposable.Dispose();
		var holder = disposable = new SingleAssignmentDisposable();
		holder.Disposable = Observable.Interval(System.TimeSpan.FromSeconds(0.5))
			.Subscribe(l => {
				List<WheelRotate> wheels = gameObject.GetComponentsInChildrenList<WheelRotate>();
				for(int i = 0;i < wheels.Count; i++){
					wheels[i]._Speed = _speed;
				}
				holder.Dispose();
		}).AddTo(this);
	}

	public void WheelRotate(float _speed = 0)
	{
        // Immediate version of the call above. The default 0 stops the wheels.
        List<WheelRotate> wheels = gameObject.GetComponentsInChildrenList<WheelRotate>();
        wheels.ForEach(l => l._Speed = _speed);
	}

	public void GearWheelRotate(float _speed = 400f)
	{
		// Immediate version whose default, 400, matches the delayed one.
		List<WheelRotate> wheels = gameObject.GetComponentsInChildrenList<WheelRotate>();
		wheels.ForEach(l => l._Speed = _speed);
	}
	#endregion
}
