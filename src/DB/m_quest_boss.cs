namespace DB.Master
{
	/// <summary>
	/// A quest's boss; m_quest.boss_id and the "c" entries of m_quest_wave.enemy_id_list name it.
	/// attack_interval and attack_delay are in milliseconds.
	/// </summary>
	public class m_quest_boss : MasterBase<m_quest_boss>
	{
		public int id;
		public string name;
		public int assetbundle_id;
		public int model_scale;
		public int hp;
		public int attribute;
		public int attack;
		public int defense;
		public int mobility;
		public int luck;
		public int attack_interval;
		public int attack_delay;
		public int battle_style_weakness;
		public int ai_id;
	}
}
