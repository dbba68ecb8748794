/*
 * Command skill row that builds display text by filling numbered placeholders with effect powers
 * scaled by character level. Its effects are filtered from the command skill effect master by this
 * skill's id on first access and kept in a list for later calls. GetDescription and
 * GetGvGDescription run the same substitution and differ only in the text they start from.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// コマンドスキルマスタ
	/// </summary>
	public class m_command_skill : MasterBase<m_command_skill>
	{
		/// <remarks>
		/// コマンドスキルコード
		/// </remarks>
		public int id;
 
		/// <remarks>
		/// コマンドスキル名
		/// </remarks>
		public string name;
 
		/// <remarks>
		/// クエスト説明文
		/// </remarks>
		public string quest_description;
 
		/// <remarks>
		/// ギルバス説明文
		/// </remarks>
		public string gvg_description;

		/// <remarks>
		/// ポイント
		/// </remarks>
		public int required_point;
 
		/// <remarks>
		/// ターン使用時、次回使用までの間隔
		/// </remarks>
		public int usage_interval_in_first;
 
		/// <remarks>
		/// クエスト使用時、次回使用までの間隔
		/// </remarks>
		public int usage_interval_in_quest;

		/// <remarks>
		/// マルチ、使用時 次回使用までの間隔
		/// </remarks>
		public int usage_interval_in_multi;
		
		/// <remarks>
		/// ギルバス使用時、次回使用までの間隔
		/// </remarks>
		public int usage_interval_in_gvg; // ギルバス使用時、次回使用までの間隔

		/// <remarks>
		/// シミュレーター使用時、次回使用までの間隔
		/// </remarks>
		public int usage_interval_in_simulator;
 
		/// <remarks>
		/// ディレイ値
		/// </remarks>
		public int delay_in_simulator;
 
		/// <remarks>
		/// チャージタイム
		/// </remarks>
		public int charge_time;
 
		/// <remarks>
		/// チャージ増加値
		/// </remarks>
		public int charge_magnification;
 
		/// <remarks>
		/// 攻撃開始秒数
		/// </remarks>
		public int attack_start_second;
 
		/// <remarks>
		/// 攻撃回数
		/// </remarks>
		public int attack_count;
 
		/// <remarks>
		/// 攻撃間隔
		/// </remarks>
		public int attack_interval;
 
 
 
 
 
 
		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時
 
 
 
 
		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 
		
		// テスト結果、呼び出し毎のFindAll = GC.Allocだという事が判明。
		// こちらにキャッシュを追加する。
		private List<m_command_skill_effect> _MCommandSkillEffectList;

		public m_command_skill()
		{

		}


		public string GetDescription(int char_lv = 1)
		{
			string description = string.Empty;
			// Looks itself up again by id; with no matching row the result stays an empty string.
			m_command_skill command_skill = Find(a => a.id == this.id);
			List<m_command_skill_effect> command_skill_effects = _mCommandSkillEffectList;
			if (command_skill != null && command_skill_effects != null)
			{
				description = command_skill.quest_description;
				int i = 1;
				// The n-th effect in master order fills {n}. power and lv_correction are read in
				// thousandths: power 1500, lv_correction 100 and level 10 give 1.5 + 1.5 * 10 *
				// 0.1 = 3. The cast drops any fraction.
				foreach (m_command_skill_effect item in command_skill_effects)
				{
					float power = (float)item.power / 1000 + ((float)item.power / 1000 * (float)char_lv * (float)item.lv_correction / 1000);
					string temporary = "{" + i.ToString() + "}";
					int temporaryEx = (int)power;
					// A null description field passes through and is returned as null.
					if (description != null)
					{
						description = description.Replace(temporary, temporaryEx.ToString());
					}
					i++;
				}
			}
			return description;
		}

		public string GetGvGDescription(int char_lv = 1)
		{
			string description = string.Empty;
			m_command_skill command_skill = Find(a => a.id == this.id);
			List<m_command_skill_effect> command_skill_effects = _mCommandSkillEffectList;
			if (command_skill != null && command_skill_effects != null)
			{
				description = command_skill.gvg_description;
				int i = 1;
				foreach (m_command_skill_effect item in command_skill_effects)
				{
					float power = (float)item.power / 1000 + ((float)item.power / 1000 * (float)char_lv * (float)item.lv_correction / 1000);
					string temporary = "{" + i.ToString() + "}";
					int temporaryEx = (int)power;
					if (description != null)
					{
						description = description.Replace(temporary, temporaryEx.ToString());
					}
					i++;
				}
			}

			return description;
		}

		public List<m_command_skill_effect> _mCommandSkillEffectList
		{
			get
			{
				// Filled once; effect rows added to the master later are not picked up.
				if (null == _MCommandSkillEffectList)
				{
					_MCommandSkillEffectList = new List<m_command_skill_effect>();
					_MCommandSkillEffectList.AddRange(MasterBase<m_command_skill_effect>.GetAll(false).Where(e => e.skill_id == this.id));
				}
				return _MCommandSkillEffectList;
			}
		}
	}
}
