/*
 * Row type for a MasterBase table. It gives an event's consume item and quantity, a
 * ranking_fixed_at string and enabled_from and enabled_to strings.
 */
namespace DB
{
    namespace Master
    {
        public class m_event_tower : MasterBase<m_event_tower>
        {
            public int id;
            public int event_id;
            public int consume_item_id;
            public int consume_item_quantity;
            public string ranking_fixed_at;
            public string enabled_from;
            public string enabled_to;
        }
    }
}
