/*
 * Holds one quest master row covering rewards, unlock quests, missions and timing. It also
 * resolves the mission ids to m_quest_mission rows.
 */
namespace DB
{
	using UnityEngine;

	namespace Master
	{
		public class m_quest : MasterBase<m_quest>
		{
			public int id;
			public int type;
			public int area_id;
			public int event_id;
			public string name;
			public string description;
			public int difficulty;
			public bool is_boss;
			public bool is_raid;
			public int raid_time_limit;
			public int boss_id;
			public int symbol_id;
			public int consume_stamina;
			public int exp;
			public int player_exp;
			public int coin;
			public int point;
			public int stage_id;
			public int reward_group_id1;
			public int reward_group_id2;
			public int unlock_quest_id1;
			public int unlock_quest_id2;
			public int unlock_quest_id3;
			public int unlock_quest_id4;
			public int unlock_quest_id5;
			public int mission_id1;
			public int mission_id2;
			public int mission_id3;
			public int mission_id4;
			public int mission_id5;
			public int mission_possession_type;
			public int mission_possession_id;
			public int mission_possession_quantity;
			public int max_meta_num;
			public int meta_probability;
			public int expedition_time;
			public string enabled_from;
			public string enabled_to;

			public m_quest_mission[] _missions
			{
				get
				{
					// The array has three slots, so only mission_id1 to mission_id3 are read here,
					// even though GetAchievedId also handles 3 and 4.
					m_quest_mission[] ret = new m_quest_mission[3];
					for (int i = 0; i < ret.Length; i++)
					{
						int achievedId = this.GetAchievedId(i);
						// An id of 0 leaves that slot null and writes a log line, so callers must
						// expect null entries.
						if (achievedId == 0)
						{
							Debug.Log("このステージはクエストがありません！");
							continue;
						}

						// Takes the m_quest_mission whose id matches; the slot holds whatever Find
						// returns.
						ret[i] = MasterBase<m_quest_mission>.Find(x => x.id == achievedId);
					}
					return ret;
				}
			}

			public int GetAchievedId(int n)
			{
				int result = 0;

				// Indexes 0 to 4 map to mission_id1 to mission_id5. Any other index gives 0, which
				// _missions treats as no mission.
				switch (n)
				{
					case 0:
						result = mission_id1;
						break;

					case 1:
						result = mission_id2;
						break;

					case 2:
						result = mission_id3;
						break;

					case 3:
						result = mission_id4;
						break;

					case 4:
						result = mission_id5;
						break;
				}
				return result;
			}
		}
	}
}
