
using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// バナーマスタ
	/// </summary>
	public class m_banner : MasterBase<m_banner>
	{
		/// <remarks>
		/// バナーコード
		/// </remarks>
		public int id;
 
		/// <remarks>
		/// サムネイル用画像ＩＤ
		/// </remarks>
		public int banner_img_id;
 
		/// <remarks>
		/// 告知元情報ＩＤ
		/// </remarks>
		public int info_message_id;
 
		/// <remarks>
		/// バナー種別
		/// </remarks>
		public int banner_type;
 
		/// <remarks>
		/// シーン名
		/// </remarks>
		public string scene_name;
 
		/// <remarks>
		/// シーン引数
		/// </remarks>
		public string scene_argument;
 
		/// <remarks>
		/// WebviewのURL
		/// </remarks>
		public string webview_url;
 
		/// <remarks>
		/// 表示優先順
		/// </remarks>
		public int priority;
 
		/// <remarks>
		/// 利用スタイル
		/// </remarks>
		public int usage_type;
 
		/// <remarks>
		/// タブ種別
		/// </remarks>
		public int tab_type;
 
 
		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時
 
 
		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		public m_banner()
		{
		}

		public string GetBannerURL()
		{
			// The id is zero-padded to five digits, so 42 becomes "00042". A negative id gives
			// "-00042", and ids above 99999 are not cut to five digits.
			return "http://assets.game.example/Banner/" + banner_img_id.ToString("D5");
		}
	}
}
