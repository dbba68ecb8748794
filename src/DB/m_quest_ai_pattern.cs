/*
 * Holds one AI pattern row belonging to quest_ai_id: an HP percentage band, a condition, an action
 * id list string, probability, duration and the next pattern id.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_quest_ai_pattern : MasterBase<m_quest_ai_pattern>
		{
			public int id;
			public int quest_ai_id;
			public int lower_limit_hp_percentage;
			public int upper_limit_hp_percentage;
			public int condition_value;
			public int condition_id;
			public string action_id_list;
			public int shift_change_hp;
			public int type;
			public int value;
			public int probability;
			public int duration;
			public int next_quest_ai_pattern_id;
			public string enabled_from;
			public string enabled_to;
		}
	}
}
