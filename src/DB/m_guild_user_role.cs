/*
 * Holds one guild role row: its name, rank, leader and duplicate flags, and a position limit
 * number.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_guild_user_role : MasterBase<m_guild_user_role>
		{
			public int id;
			public string name;
			public int rank;
			public bool is_leader;
			public bool is_duplicatable;
			public string enabled_from;
			public string enabled_to;
			public int position_limit_number;
		}
	}
}
