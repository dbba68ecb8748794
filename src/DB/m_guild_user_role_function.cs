/*
 * Holds one row linking a guild role by role_id to a function type and its value.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_guild_user_role_function : MasterBase<m_guild_user_role_function>
		{
			public int id;
			public int role_id;
			public int type;
			public int value;
			public string enabled_from;
			public string enabled_to;
		}
	}
}
