/*
 * Row type for a MasterBase table. It pairs a target_point of one event_point_id with a
 * possession_type, possession_id and quantity.
 */
namespace DB
{
    namespace Master
    {
        public class m_event_point_reward : MasterBase<m_event_point_reward>
        {
            public int id;
            public int event_point_id;
            public int target_point;
            public int possession_type;
            public int possession_id;
            public int quantity;
            public string enabled_from;
            public string enabled_to;
        }
    }
}
