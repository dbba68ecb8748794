using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

/// <summary>
/// Places a wave's enemies, one a lane, from the wave's enemy_id_list (an m_quest_enemy id, or
/// "c" and an m_quest_boss id), and counts them out as they die or escape. _targetNum is the lane
/// the player's gear shoots at, from 1; -1 for none. _chain counts the hits in a row.
/// </summary>
public class VGQuestEnemyGenerator : MonoBehaviour
{
	public static VGQuestEnemyGenerator i;

	public IntReactiveProperty _chain = new IntReactiveProperty(0);
	public IntReactiveProperty _targetNum = new IntReactiveProperty(-1);

	[NonSerialized] public bool Bossflag;
	[NonSerialized] public bool ChuBossflag;

	/// <summary>
	/// This wave's enemies by lane.
	/// </summary>
	[NonSerialized] public List<VGQuestEnemyBase> _laneEnemyInfo = new List<VGQuestEnemyBase>();

	readonly float _laneWidth = 8f;
	readonly float _enemyPosZ = 400f;
	int _remaining;
	readonly List<VGQuestEnemyBase> _gone = new List<VGQuestEnemyBase>();

	/// <summary>
	/// Called once an enemy is out of the wave: dead, or escaped.
	/// </summary>
	public Action OnWaveEnemiesGone;

	public void Init()
	{
		i = this;
	}

	public int GetEnemyInfoLength()
	{
		return _laneEnemyInfo.Count;
	}

	public List<VGQuestEnemyBase> GetEnemyInfoToList()
	{
		return _laneEnemyInfo;
	}

	public void Generate(DB.Master.m_quest_wave aWave)
	{
		Clear();
		string[] ids = aWave.enemy_id_list.Split(':');
		Bossflag = false;
		for (int lane = 0; lane < ids.Length; lane++)
		{
			VGQuestEnemyBase enemy;
			if (ids[lane].Contains("c"))
			{
				int bossId = int.Parse(ids[lane].Replace("c", string.Empty));
				VGQuestBossEnemy boss = Instantiate(ResourceMan.i.GetVGQuestPrefab("BossEnemy"), transform).GetComponent<VGQuestBossEnemy>();
				boss._status = new VGQuestEnemyStatus(MasterBase<DB.Master.m_quest_boss>.Instance.ById(bossId));
				Bossflag = true;
				enemy = boss;
			}
			else
			{
				VGQuestEnemy normal = Instantiate(ResourceMan.i.GetVGQuestPrefab("Enemy"), transform).GetComponent<VGQuestEnemy>();
				normal._status = new VGQuestEnemyStatus(MasterBase<DB.Master.m_quest_enemy>.Instance.ById(int.Parse(ids[lane])));
				enemy = normal;
			}
			enemy.name = enemy._status.name;
			enemy.laneNum = lane;
			enemy.transform.localPosition = new Vector3((lane - (ids.Length - 1) * 0.5f) * _laneWidth, 0, _enemyPosZ);
			enemy.transform.localEulerAngles = new Vector3(0, 180, 0);
			// The model is the enemy's third child, after its shot point and its gauge.
			GameObject model = Instantiate(Resources.Load<GameObject>("Enemy/enemy_" + enemy._status.assetBundle), enemy.transform);
			model.name = "Model";
			model.transform.SetSiblingIndex(2);
			enemy.Initialize();
			_laneEnemyInfo.Add(enemy);
		}
		_remaining = _laneEnemyInfo.Count;
		for (int n = 0; n < _laneEnemyInfo.Count; n++)
		{
			VGQuestEnemy normal = _laneEnemyInfo[n] as VGQuestEnemy;
			if (normal != null)
			{
				normal.ShowGauge();
				normal.Escape(() => OnEnemyGone(normal));
			}
			else
			{
				((VGQuestBossEnemy)_laneEnemyInfo[n]).ShowGauge();
			}
		}
		_targetNum.Value = _laneEnemyInfo.Count > 0 ? 1 : -1;
	}

	/// <summary>
	/// Lets the wave's enemies act (after the player's gear has driven up).
	/// </summary>
	public void Activate()
	{
		for (int n = 0; n < _laneEnemyInfo.Count; n++)
		{
			if (!_laneEnemyInfo[n].IsDead)
			{
				_laneEnemyInfo[n]._active = true;
			}
		}
	}

	/// <summary>
	/// The enemy the player's gear shoots at: the one at _targetNum, else the first left, which
	/// then becomes the target.
	/// </summary>
	public VGQuestEnemyBase GetTarget()
	{
		int index = _targetNum.Value - 1;
		if (index >= 0 && index < _laneEnemyInfo.Count && IsLeft(_laneEnemyInfo[index]))
		{
			return _laneEnemyInfo[index];
		}
		for (int n = 0; n < _laneEnemyInfo.Count; n++)
		{
			if (IsLeft(_laneEnemyInfo[n]))
			{
				_targetNum.Value = n + 1;
				return _laneEnemyInfo[n];
			}
		}
		_targetNum.Value = -1;
		return null;
	}

	bool IsLeft(VGQuestEnemyBase aEnemy)
	{
		return aEnemy != null && !aEnemy.IsDead && aEnemy.gameObject.activeSelf;
	}

	public void OnEnemyGone(VGQuestEnemyBase aEnemy)
	{
		// An enemy of an earlier wave (its escape ending late) no longer counts.
		if (_gone.Contains(aEnemy) || !_laneEnemyInfo.Contains(aEnemy)) return;
		_gone.Add(aEnemy);
		if (aEnemy != null && aEnemy.gameObject.activeSelf && !aEnemy.IsDead)
		{
			aEnemy.gameObject.SetActive(false);
		}
		_remaining--;
		if (_remaining == 0 && OnWaveEnemiesGone != null)
		{
			OnWaveEnemiesGone();
		}
	}

	/// <summary>
	/// Removes the wave's enemies, e.g. when the debug panel skips to the next wave.
	/// </summary>
	public void Clear()
	{
		for (int n = 0; n < _laneEnemyInfo.Count; n++)
		{
			if (_laneEnemyInfo[n] != null)
			{
				Destroy(_laneEnemyInfo[n].gameObject);
			}
		}
		_laneEnemyInfo.Clear();
		_gone.Clear();
		_remaining = 0;
		_chain.Value = 0;
	}
}
