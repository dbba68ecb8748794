/*
 * Holds one item master row: name, description, category, icon, effect type and value, four
 * generic parameters and an expiry flag.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_item : MasterBase<m_item>
		{
			public int id;
			public string name;
			public string description;
			public int category;
			public string icon_name;
			public int effect_type;
			public int effect_value;
			public int param1;
			public int param2;
			public int param3;
			public int param4;
			public bool is_expirable;
			public string enabled_from;
			public string enabled_to;
		}
	}
}
