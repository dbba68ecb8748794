namespace DB.Master
{
    /// <summary>
    /// A goods line of the shop: its tab (shop_type), the unit price (quantity of the
    /// possession_type/possession_id it costs), the purchase limit and until when it is sold.
    /// </summary>
    public class m_shop_item : MasterBase<m_shop_item>
    {
        public int id;
        public int shop_type;
        public int limit_reset_type;
        public int limit_count;
        public int disp_order;
        public string icon_url;
        public string name;
        public string description;
        public int quantity;
        public int possession_type;
        public int possession_id;
        public string enabled_from;
        public string enabled_to;
    }
}
