/*
 * Holds one quest AI row with its pattern id list stored as a single string.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_quest_ai : MasterBase<m_quest_ai>
		{
			public int id;
			public string pattern_id_list;
			public string enabled_from;
			public string enabled_to;
		}
	}
}
