/*
 * Row type for a MasterBase table that names a point entry per event and has enabled_from and
 * enabled_to strings.
 */
namespace DB
{
    namespace Master
    {
        public class m_event_point : MasterBase<m_event_point>
        {
            public int id;
            public int event_id;
            public string name;
            public string enabled_from;
            public string enabled_to;
        }
    }
}
