namespace DB.Master
{
    /// <summary>
    /// Type skill; delay_in_simulator is its effect time on the GvG field in milliseconds.
    /// </summary>
    public class m_type_skill : MasterBase<m_type_skill>
    {
        public int id;
        public int delay_in_simulator;
    }
}
