
using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// 課金ショップアイテムマスタ
	/// </summary>
	public class m_billing_shop_item : MasterBase<m_billing_shop_item>
	{
		/// <remarks>
		/// アイテムコード
		/// </remarks>
		public int id;
 
		/// <remarks>
		/// アイテム名
		/// </remarks>
		public string name;
 
		/// <remarks>
		/// 説明
		/// </remarks>
		public string description;
 
		/// <remarks>
		/// 価値
		/// </remarks>
		public int price;
 
		/// <remarks>
		/// 表示順
		/// </remarks>
		public int disp_order;
 
		/// <remarks>
		/// ショップ種別
		/// </remarks>
		public int shop_type;
 
		/// <remarks>
		/// 購入限界
		/// </remarks>
		public int purchase_limit_count;
 
		/// <remarks>
		/// 購入回数リセットタイプ
		/// </remarks>
		public int purchase_limit_reset_type;
 
		/// <remarks>
		/// 購入可能期間種別
		/// </remarks>
		public int purchaseable_term_type;
 
		/// <remarks>
		/// 購入可能日数
		/// </remarks>
		public int purchaseable_term_days;
 
		/// <remarks>
		/// 商品名
		/// </remarks>
		public string product_name; // 商品名
 
 
		/// <remarks>
		/// iOSストアアイテムID
		/// </remarks>
		public string ios_product_id;

		/// <remarks>
		/// Androidストアアイテムコード
		/// </remarks>
		public string android_product_id;
 
		/// <remarks>
		/// イベントコード
		/// </remarks>
		public int event_id;

		/// <remarks>
		/// バナーURL
		/// </remarks>
		public string banner_url;
 
		/// <remarks>
		/// バナー画像ID
		/// </remarks>
		public int banner_img_id;
 
		/// <remarks>
		/// アイコンURL
		/// </remarks>
		public string icon_url;
 
		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時 
 
 
 
 
		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		/// <summary>
		/// No-argument constructor with an empty body. Every field stays at its default (0 or null)
		/// until assigned. The validity window stays as the raw strings enabled_from and
		/// enabled_to, and nothing in this class parses or compares them.
		/// </summary>
		public m_billing_shop_item()
		{
		}
	}
}
