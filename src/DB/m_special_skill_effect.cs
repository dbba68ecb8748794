namespace DB.Master
{
    /// <summary>
    /// An effect of a special skill (skill_id): its animation and camera work.
    /// </summary>
    public class m_special_skill_effect : MasterBase<m_special_skill_effect>
    {
        public int id;
        public int skill_id;
        public int animation_id;
        public int camera_id;
    }
}
