
using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// ショップアイテム詳細マスタ
	/// </summary>
	public class m_billing_shop_item_detail : MasterBase<m_billing_shop_item_detail>
	{
		/// <remarks>
		/// ショップアイテムコード
		/// </remarks>
		public int id;
 
		/// <remarks>
		/// ショップコード
		/// </remarks>
		public int shop_item_id;
 
		/// <remarks>
		/// 説明
		/// </remarks>
		public string description;
 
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
		/// One detail row ties a possession (possession_type, possession_id, quantity) to
		/// shop_item_id. Fields stay at 0 or null until assigned, and the validity window is kept
		/// as unparsed strings.
		/// </summary>
		public m_billing_shop_item_detail()
		{
		}
	}
}
