
/*
 * Character master row that derives level-scaled stats and finds the character's normal and
 * special skills through the character skill master. PreBuild caches list indexes into
 * m_character_skill for skill_type 1 and 2. The private properties search again while an index is
 * still -2 and give null at -1. The public properties then ask the found row for its command or
 * special skill.
 */
using UnityEngine;

namespace DB.Master
{
	// キャラクターマスタ
	public class m_character : MasterBase<m_character>
	{
		public int id;
		public string name;
		public string description;
		public string character_voice;
		public string deity;
		public string en_name;
		public int type;
		public int attribute;
		public int battle_style;
		public int rarity;

		public int development_type;
		public int max_rank;
    
		public int min_hp;
		public int max_hp;

		public int min_attack;
		public int max_attack;

		public int min_defense;
		public int max_defense;

		public int min_luck;
		public int max_luck;

		public int min_mobility;
		public int max_mobility;

		public int min_conversion;
		public int max_conversion;
		
		public string enabled_from; // 有効開始日時 
 
		public string enabled_to; // 有効終了日時 

		/// <summary>
		/// Linear from min at level 1 to max at level 50, cast truncating: min 100, max 590, level
		/// 25 gives 100 + 490 * 24 / 49 = 340. Levels outside 1 to 50 extrapolate beyond the range.
		/// </summary>
		public int GetHp(int aLv)
		{
			return (int)(min_hp + (float)(max_hp - min_hp) * ((float)aLv - 1.0f) / (50.0f - 1.0f));
		}
		public int GetAttack(int aLv)
		{
			return (int)(min_attack + (float)(max_attack - min_attack) * ((float)aLv - 1.0f) / (50.0f - 1.0f));
		}
		public int GetDefense(int aLv)
		{
			return (int)(min_defense + (float)(max_defense - min_defense) * ((float)aLv - 1.0f) / (50.0f - 1.0f));
		}
		public int GetLuck(int aLv)
		{
			return (int)(min_luck + (float)(max_luck - min_luck) * ((float)aLv - 1.0f) / (50.0f - 1.0f));
		}
		public int GetMobility(int aLv)
		{
			return (int)(min_mobility + (float)(max_mobility - min_mobility) * ((float)aLv - 1.0f) / (50.0f - 1.0f));
		}
		public int GetConversion(int aLv)
		{
			return (int)(min_conversion + (float)(max_conversion - min_conversion) * ((float)aLv - 1.0f) / (50.0f - 1.0f));
		}

		/// <summary>
		/// These cached positions only hold while GetAll(false) returns the same list in the same
		/// order.
		/// </summary>
		public override void PreBuild()
		{
			_MNormalSkillInternalI = MasterBase<m_character_skill>.GetAll(false).FindIndex(a => (a.character_id == id && a.skill_type == 1));
			_MSpecialSkillInternalI = MasterBase<m_character_skill>.GetAll(false).FindIndex(a => (a.character_id == id && a.skill_type == 2));
		}

		private m_character_skill _mNormalSkillInternal
		{
			get
			{
				// -2 means not yet searched; FindIndex yields -1 when no row matches this id and
				// skill_type.
				if (_MNormalSkillInternalI == -2)
				{
					_MNormalSkillInternalI = MasterBase<m_character_skill>.GetAll(false).FindIndex(a => (a.character_id == id && a.skill_type == 1));
				}
				if (_MNormalSkillInternalI == -1)
				{
					return null;
				}
				return MasterBase<m_character_skill>.GetAll(false)[_MNormalSkillInternalI];
			}
		}

		private m_character_skill _mSpecialSkillInternal
		{
			get
			{
				if (_MSpecialSkillInternalI == -2)
				{
					_MSpecialSkillInternalI = MasterBase<m_character_skill>.GetAll(false).FindIndex(a => (a.character_id == id && a.skill_type == 2));
				}
				if (_MSpecialSkillInternalI == -1)
				{
					return null;
				}
				return MasterBase<m_character_skill>.GetAll(false)[_MSpecialSkillInternalI];
			}
		}

		public m_command_skill _mNormalSkill
		{
			get
			{
				if (_mNormalSkillInternal != null)
				{
					return _mNormalSkillInternal._mNormalSkill;
				}
				// A missing normal skill is logged in red, while a missing special skill returns
				// null without a log.
				Debug.Log("<color=red>no normal skill "+this.id+" "+this.name+"</color>");
				return null;
			}
		}
		public m_special_skill _mSpecialSkill
		{
			get
			{
				if (_mSpecialSkillInternal != null)
				{
					return _mSpecialSkillInternal._mSpecialSkill;
				}
				return null;
			}
		}
		/// <summary>
		/// Both start at -2, meaning no lookup has run yet.
		/// </summary>
		[SerializeField] int _MNormalSkillInternalI = -2;
		[SerializeField] int _MSpecialSkillInternalI= -2;
		public bool _isEssence
		{
			get
			{
				// _isEssence is true for ids of 9100000 and above.
				return 9100000 <= id;
			}
		}
	}
}
