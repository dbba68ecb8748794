namespace DB.Master
{
	/// <summary>
	/// One wave: enemy_id_list holds its enemies, colon-separated; an id is an m_quest_enemy id, one
	/// with a leading "c" an m_quest_boss id.
	/// </summary>
	public class m_quest_wave : MasterBase<m_quest_wave>
	{
		public int id;
		public string enemy_id_list;
	}
}
