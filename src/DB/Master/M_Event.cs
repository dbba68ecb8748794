
namespace DB.Master
{
	/// <summary>
	/// イベントマスタ
	/// </summary>
	public class m_event : MasterBase<m_event>
	{
		/// <remarks>
		/// イベントコード
		/// </remarks>
		public int id;

		/// <remarks>
		/// イベント名
		/// </remarks>
		public string name;

		/// <remarks>
		/// イベント種別
		/// </remarks>
		public int type;

		/// <remarks>
		/// 説明文
		/// </remarks>
		public string discription;

		/// <remarks>
		/// 説明Url
		/// </remarks>
		public string description_url;

		/// <remarks>
		/// 関連アイテム
		/// </remarks>
		public string relation_item;

		/// <remarks>
		/// シーン名
		/// </remarks>
		public string scene_name;

		/// <remarks>
		/// 次回シーン名
		/// </remarks>
		public string next_scene_name;

		/// <remarks>
		/// 次回ボタン名
		/// </remarks>
		public string next_button_name;

		/// <remarks>
		/// バナー画像ID
		/// </remarks>
		public int event_banner_id;

		/// <remarks>
		/// リザルト背景画像ID
		/// </remarks>
		public int result_bg_id;

		/// <remarks>
		/// ロゴ画像ID
		/// </remarks>
		public int result_logo_id;

		/// <remarks>
		/// ガチャID
		/// </remarks>
		public int gacha_id;

		/// <remarks>
		/// 開始コミックＩＤ
		/// </remarks>
		public int start_comic_id;

		/// <remarks>
		/// クリアコミックＩＤ
		/// </remarks>
		public int clear_comic_id;

		/// <remarks>
		/// ロゴ画像
		/// </remarks>
		public string logo_image;

		/// <remarks>
		/// リザルト背景画像ID
		/// </remarks>
		public int result_background_id;

		/// <remarks>
		/// オプション
		/// </remarks>
		public string option;

		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string availabled_from;

		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string availabled_to;

		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時

		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		/// <summary>
		/// Empty constructor. The class holds two separate validity windows,
		/// availabled_from/availabled_to and enabled_from/enabled_to, all as unparsed strings;
		/// nothing here relates one window to the other.
		/// </summary>
		public m_event()
		{
		}
	}
}
