
namespace DB.Master
{
	/// <summary>
	/// エリアマスタ
	/// </summary>
	public class m_area : MasterBase<m_area>
	{
		/// <remarks>
		/// エリアコード
		/// </remarks>
		public int id;

		/// <remarks>
		/// エリア名
		/// </remarks>
		public string name;

		/// <remarks>
		/// イベントコード
		/// </remarks>
		public int event_id;

		/// <remarks>
		/// ギルバスエリアフラグ
		/// </remarks>
		public bool is_gvg_coalition;

		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from;	// 有効開始日時

		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to;	// 有効終了日時 

		/// <summary>
		/// Empty constructor. is_gvg_coalition is a bool, while similar flags elsewhere are ints.
		/// </summary>
		public m_area()
		{
		}
	}
}
