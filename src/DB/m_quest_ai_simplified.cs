namespace DB.Master
{
	/// <summary>
	/// One action of an enemy's AI: the rows sharing ai_id are picked by probability (a weight),
	/// effect_id names the m_command_skill_effect it uses.
	/// </summary>
	public class m_quest_ai_simplified : MasterBase<m_quest_ai_simplified>
	{
		public int id;
		public int ai_id;
		public int effect_id;
		public int probability;
	}
}
