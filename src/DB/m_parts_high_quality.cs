/*
 * Holds one row giving, for a facility level and rarity, a high-quality value and its probability.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_parts_high_quality : MasterBase<m_parts_high_quality>
		{
			public int id;
			public int facility_lv;
			public int rarity;
			public int hq_value;
			public int probability;
			public string enabled_from;
			public string enabled_to;
		}
	}
}
