
/*
 * Links a character to a skill: skill_type 1 resolves skill_id in the command skill master and
 * type 2 in the special skill master. Each getter caches a list index, set by PreBuild or on first
 * access from -2; -1 means no match and returns null.
 */
using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// キャラクタースキルマスタ
	/// </summary>
	public class m_character_skill : MasterBase<m_character_skill>
	{
		/// <remarks>
		/// スキル対象ID
		/// </remarks>
		public int id;

		/// <remarks>
		/// キャラクターID
		/// </remarks>
		public int character_id;

		/// <remarks>
		/// スキル種別
		/// </remarks>
		public int skill_type;

		/// <remarks>
		/// スキル実態ID
		/// </remarks>
		public int skill_id;

		/// <remarks>
		/// 利用可能ランク
		/// </remarks>
		public int unlock_rank;

		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時

		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		[SerializeField] int _MNormalSkillI = -2;
		[SerializeField] int _MSpecialSkillI = -2;
		/// <summary>
		/// Searches both masters whatever skill_type is; the getters check the type before reading
		/// either index.
		/// </summary>
		public override void PreBuild()
		{
			_MNormalSkillI = MasterBase<m_command_skill>.GetAll(false).FindIndex(a => a.id == skill_id);
			_MSpecialSkillI = MasterBase<m_special_skill>.GetAll(false).FindIndex(a => a.id == skill_id);
		}

		public m_command_skill _mNormalSkill
		{
			get
			{
				// Any other skill_type returns null from both getters.
				if (skill_type == 1)
				{
					if (_MNormalSkillI == -2)
					{
						_MNormalSkillI = MasterBase<m_command_skill>.GetAll(false).FindIndex(a => a.id == skill_id);
					}
					if (_MNormalSkillI == -1)
					{
						return null;
					}
					return MasterBase<m_command_skill>.GetAll(false)[_MNormalSkillI];
				}
				return null;
			}
		}

		public m_special_skill _mSpecialSkill
		{
			get
			{
				if (skill_type == 2)
				{
					if (_MSpecialSkillI == -2)
					{
						_MSpecialSkillI = MasterBase<m_special_skill>.GetAll(false).FindIndex(a => a.id == skill_id);
					}
					if (_MSpecialSkillI == -1)
					{
						return null;
					}
					return MasterBase<m_special_skill>.GetAll(false)[_MSpecialSkillI];
				}
				return null;
			}
		}
	}
}
