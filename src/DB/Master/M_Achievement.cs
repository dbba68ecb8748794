using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// アチーブメントマスタ
	/// </summary>
	public class m_achievement : MasterBase<m_achievement>
	{
		/// <remarks>
		/// アチーブメントマスタＩＤ
		/// </remarks>
		public int id; // アチーブメントマスタＩＤ 
		
		/// <summary>
		/// 概要
		/// </summary>
		public string description;
		
		/// <summary>
		/// タイプ
		/// </summary>
		public int type;
		
		/// <summary>
		/// バッジ機能有無
		/// </summary>
		public int badge_target_type;
		
		/// <summary>
		/// 表示順
		/// </summary>
		public int disp_order;
		
		/// <summary>
		/// グループId
		/// </summary>
		public int group_id;
		
		/// <summary>
		/// イベントID
		/// </summary>
		public int event_id;
		
		/// <summary>
		/// 解除時次回フラグON用ID
		/// </summary>
		public int unlock_achievement_id1;
		
		/// <summary>
		/// 解除時次回フラグON用ID（2）
		/// </summary>
		public int unlock_achievement_id2;
		
		/// <summary>
		/// 解除時次回フラグON用ID（3）
		/// </summary>
		public int unlock_achievement_id3;
		
		/// <summary>
		/// 解除時次回フラグON用ID（4）
		/// </summary>
		public int unlock_achievement_id4;
		
		/// <summary>
		/// 解除時次回フラグON用ID（5）
		/// </summary>
		public int unlock_achievement_id5;
		
		/// <summary>
		/// 条件種別
		/// </summary>
		public int condition_type;
		
		/// <summary>
		/// 条件画面
		/// </summary>
		public int condition_value;
		
		/// <summary>
		/// パラメータ
		/// </summary>
		public int param1;
		
		/// <summary>
		/// パラメータ（2）
		/// </summary>
		public int param2;
		
		/// <summary>
		/// パラメータ（3）
		/// </summary>
		public int param3;
		
		/// <summary>
		/// 有効日時（開始）
		/// </summary>
		public string enabled_from; // 有効開始日時 
		
		/// <summary>
		/// 有効日時（終了）
		/// </summary>
		public string enabled_to; // 有効終了日時 

		/// <summary>
		/// Empty constructor. There are exactly five unlock id slots and three params; a change in
		/// that count needs new fields. enabled_from and enabled_to stay unparsed strings.
		/// </summary>
		public m_achievement()
		{
		}
	}
}
