namespace DB.Master
{
    /// <summary>
    /// A tip shown while loading.
    /// </summary>
    public class m_tips : MasterBase<m_tips>
    {
        public int id;
        public string title;
        public string description;
    }
}
