namespace DB.Master
{
	/// <summary>
	/// A quest's common enemy; m_quest_wave.enemy_id_list names it by id. attack_interval and
	/// attack_delay are in milliseconds.
	/// </summary>
	public class m_quest_enemy : MasterBase<m_quest_enemy>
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
		public int ai_id;
	}
}
