namespace DB.Master
{
    /// <summary>
    /// One reward of a shop item, sent to the present box for each one bought.
    /// </summary>
    public class m_shop_item_detail : MasterBase<m_shop_item_detail>
    {
        public int id;
        public int shop_item_id;
        public int possession_type;
        public int possession_id;
        public int quantity;
        public string enabled_from;
        public string enabled_to;
    }
}
