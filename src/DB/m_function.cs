/*
 * Row type for a MasterBase table that pairs a function type and value with an unlock_lv.
 */
namespace DB
{
    namespace Master
    {
        public class m_function : MasterBase<m_function>
        {
            public int id;
            public int type;
            public int value;
            public int unlock_lv;
            public string enabled_from;
            public string enabled_to;
        }
    }
}
