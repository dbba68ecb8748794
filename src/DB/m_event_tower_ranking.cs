/*
 * Row type for a MasterBase table of named rankings per event. Each row has a lower quest id bound
 * and an entry reward given by possession type, id, quantity and message text.
 */
namespace DB
{
    namespace Master
    {
        public class m_event_tower_ranking : MasterBase<m_event_tower_ranking>
        {
            public int id;
            public int event_id;
            public string name;
            public string short_name;
            public int quest_id_range_lower;
            public int entry_reward_possession_type;
            public int entry_reward_possession_id;
            public int entry_reward_quantity;
            public string entry_reward_message;
            public string enabled_from;
            public string enabled_to;
        }
    }
}
