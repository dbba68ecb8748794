
namespace DB.Master
{
	/// <summary>
	/// エネミースキルマスタ
	/// </summary>
	public class m_enemy_skill : MasterBase<m_enemy_skill>
	{
		/// <remarks>
		/// エネミースキル対象ID
		/// </remarks>
		public int id;
 
		/// <remarks>
		/// エネミーID
		/// </remarks>
		public int enemy_id;
 
		/// <remarks>
		/// スキル種別
		/// </remarks>
		public int skill_type;
 
		/// <remarks>
		/// スキル実態ID
		/// </remarks>
		public int skill_id;
 
 
 
 
 
 
 
 
		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時
 
 
 
 
		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		/// <summary>
		/// Empty constructor. Each row links enemy_id to skill_id with a skill_type, and fields
		/// stay 0 or null until assigned.
		/// </summary>
		public m_enemy_skill()
		{
		}
	}
}
