using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// アチーブメント詳細マスタ
	/// </summary>
	public class m_achievement_detail : MasterBase<m_achievement_detail>
	{
		/// <remarks>
		/// アチーブメント詳細ＩＤ
		/// </remarks>
		public int id;

		/// <remarks>
		/// アチーブメントマスタＩＤ
		/// </remarks>
		public int achievement_id;

		/// <remarks>
		/// 所有物タイプ
		/// </remarks>
		public int possession_type; // 所有物タイプ

		/// <remarks>
		/// 所有物ID
		/// </remarks>
		public int possession_id; // 所有物ID

		/// <remarks>
		/// 数
		/// </remarks>
		public int quantity; // 数

		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時

		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		/// <summary>
		/// Empty constructor. Each row links one possession (possession_type, possession_id,
		/// quantity) to achievement_id, and fields default to 0 or null.
		/// </summary>
		public m_achievement_detail()
		{
		}
	}
}
