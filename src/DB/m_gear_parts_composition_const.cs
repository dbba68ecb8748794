/*
 * Holds one master row of merge constants: quality flag, base probability, ratio and target
 * rarity, plus enabled_from and enabled_to strings.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_gear_parts_composition_const : MasterBase<m_gear_parts_composition_const>
		{
			public int id;
			public int high_quality;
			public int base_probability;
			public int ratio;
			public int target_rarity;
			public string enabled_from;
			public string enabled_to;
		}
	}
}
