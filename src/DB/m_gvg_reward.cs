/*
 * Holds one guild-versus-guild reward row: type, rank conditions, win streak count, and what is
 * granted and how much.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_gvg_reward : MasterBase<m_gvg_reward>
		{
			public int id;
			public string description;
			public int gvg_type;
			public int guild_rank;
			public int reward_type;
			public int possession_type;
			public int possession_id;
			public int quantity;
			public int cont_win_count;
			public int rank;
			public string enabled_from;
			public string enabled_to;
		}
	}
}
