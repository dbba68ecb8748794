/*
 * Holds one user level row, keyed by user_level rather than an id, with next-level experience and
 * unlock data.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_level_user : MasterBase<m_level_user>
		{
			public int user_level;
			public int user_next_exp;
			public int open_menu;
			public string level_up_reward;
			public bool del_flg;
			public string created_at;
		}
	}
}
