namespace DB.Master
{
    /// <summary>
    /// Quest mission; m_quest.mission_id1..5 point at it.
    /// </summary>
    public class m_quest_mission : MasterBase<m_quest_mission>
    {
        public int id;
        public string description;
    }
}
