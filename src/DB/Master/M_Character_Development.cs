
namespace DB.Master
{
	/// <summary>
	/// 育成マスタ
	/// </summary>
	public class m_character_development : MasterBase<m_character_development>
	{
		/// <remarks>
		/// 育成マスターＩＤ
		/// </remarks>
		public int id; // 育成マスターＩＤ
 
		/// <remarks>
		/// 育成タイプ
		/// </remarks>
		public int development_type;
 
		/// <remarks>
		/// レベル
		/// </remarks>
		public int lv;
 
		/// <remarks>
		/// 上昇増加率
		/// </remarks>
		public int status_incr_rate; // 上昇増加率
 
		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時
 
		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		public m_character_development()
		{
		}

		public float _status_incr_rate
		{
			get
			{
				// Stored in ten-thousandths, so 12500 reads as 1.25.
				return (float.Parse(this.status_incr_rate.ToString()) / 10000.0f);
			}
		}
	}
}
