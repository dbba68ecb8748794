namespace DB.Master
{
    /// <summary>
    /// Special skill; m_character_skill rows of skill_type 2 point at it by skill_id.
    /// </summary>
    public class m_special_skill : MasterBase<m_special_skill>
    {
        public int id;
        /// <summary>
        /// Its effect time on the GvG field, in milliseconds.
        /// </summary>
        public int delay_in_simulator;
    }
}
