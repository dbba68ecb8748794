/*
 * Row type for a MasterBase table of named rankings per event. Each row has a target_win_count and
 * a next_ranking_id that points to another row.
 */
namespace DB
{
    namespace Master
    {
        public class m_event_gvg_simuration_ranking : MasterBase<m_event_gvg_simuration_ranking>
        {
            public int id;
            public int event_id;
            public string name;
            public string short_name;
            public int target_win_count;
            public int next_ranking_id;
            public string enabled_from;
            public string enabled_to;
        }
    }
}
