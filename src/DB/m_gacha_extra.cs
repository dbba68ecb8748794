/*
 * Row type for a MasterBase table that lists extra possessions, by type, id and quantity, for a
 * gacha_id.
 */
namespace DB
{
    namespace Master
    {
        public class m_gacha_extra : MasterBase<m_gacha_extra>
        {
            public int id;
            public int gacha_id;
            public int possession_type;
            public int possession_id;
            public int quantity;
        }
    }
}
