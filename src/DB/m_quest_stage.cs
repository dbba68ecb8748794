namespace DB.Master
{
	/// <summary>
	/// A quest's stage (m_quest.stage_id): wave_list holds the m_quest_wave ids, colon-separated, in
	/// the order they are fought.
	/// </summary>
	public class m_quest_stage : MasterBase<m_quest_stage>
	{
		public int id;
		public string wave_list;
		public int background_id;
	}
}
