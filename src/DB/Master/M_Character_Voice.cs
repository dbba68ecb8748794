
using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// キャラクターボイスマスタ
	/// </summary>
	public class m_character_voice : MasterBase<m_character_voice>
	{
		/// <remarks>
		/// ID
		/// </remarks>
		public int id;
 
		/// <remarks>
		/// キャラクターID
		/// </remarks>
		public int character_id;
 
		/// <remarks>
		/// レベル
		/// </remarks>
		public int lv;
 
		/// <remarks>
		/// 種別ID
		/// </remarks>
		public int type;
 
		/// <remarks>
		/// 音源ファイル名
		/// </remarks>
		public string filename;
 
 
 
 
 
 
		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時
 
 
 
 
		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		/// <summary>
		/// Empty constructor. Each row maps character_id, lv and type to a filename, and fields
		/// default to 0 or null until assigned.
		/// </summary>
		public m_character_voice()
		{
		}
	}
}
