/*
 * Row type for a MasterBase table of facilities, each with a name, a description, an integer type
 * and enabled_from and enabled_to strings.
 */
namespace DB
{
    namespace Master
    {
        public class m_facility : MasterBase<m_facility>
        {
            public int id;
            public string name;
            public string description;
            public int type;
            public string enabled_from;
            public string enabled_to;
        }
    }
}
