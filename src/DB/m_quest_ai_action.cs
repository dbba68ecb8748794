/*
 * Holds one AI action row: a trigger condition and value, action type and attribute, effect value
 * and duration, probability, cast time and the next action id.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_quest_ai_action : MasterBase<m_quest_ai_action>
		{
			public int id;
			public int condition_id;
			public int condition_value;
			public int action_type;
			public int action_attribute_type;
			public int action_effect_value;
			public int duration_effect_time_s;
			public int effect_id;
			public int probability;
			public int cast_time_s;
			public int next_quest_ai_action_id;
			public string enabled_from;
			public string enabled_to;
		}
	}
}
