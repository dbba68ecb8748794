/*
 * Row type for a MasterBase table. It grants a possession_type, possession_id and quantity to
 * ranks between ranking_upper and ranking_lower, for one event_point_id and ranking_type.
 */
namespace DB
{
    namespace Master
    {
        public class m_event_point_ranking_reward : MasterBase<m_event_point_ranking_reward>
        {
            public int id;
            public int event_point_id;
            public int ranking_type;
            public int ranking_upper;
            public int ranking_lower;
            public int possession_type;
            public int possession_id;
            public int quantity;
            public string enabled_from;
            public string enabled_to;
        }
    }
}
