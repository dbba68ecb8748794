namespace DB.Master
{
    /// <summary>
    /// A quest reward; m_quest.reward_group_id1/2 pick the rows of a group.
    /// </summary>
    public class m_reward : MasterBase<m_reward>
    {
        public int id;
        public int reward_group_id;
        public int possession_type;
        public int possession_id;
        public int quantity;
    }
}
