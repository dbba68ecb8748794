
using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// キャラクターシナリオマスタ
	/// </summary>
	public class m_character_scenario : MasterBase<m_character_scenario>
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
		/// シナリオID
		/// </remarks>
		public int scenario_id;
 
		/// <remarks>
		/// セリフNO
		/// </remarks>
		public int serif_no;
 
		/// <remarks>
		/// セリフ
		/// </remarks>
		public string serif;

		/// <remarks>
		/// 話すキャラクターID
		/// </remarks>
		public int talking_character_id; // 話すキャラクターID
 
		/// <remarks>
		/// 話すキャラクター名
		/// </remarks>
		public string talking_character_name; // 話すキャラクター名
 
		/// <remarks>
		/// 右側のキャラクターID
		/// </remarks>
		public int right_character_id; // 右側のキャラクターID
 
		/// <remarks>
		/// 左側のキャラクターID
		/// </remarks>
		public int left_character_id; // 左側のキャラクターID
 
		/// <remarks>
		/// 背景画像ID
		/// </remarks>
		public int background_id; // 背景画像ID
 
		/// <remarks>
		/// BGM音源ID
		/// </remarks>
		public int bgm_id; // BGM音源ID
 
		/// <remarks>
		/// SE音源ID
		/// </remarks>
		public int sound_effect_id; // SE音源ID
 
		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時
 
		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		/// <summary>
		/// One dialogue line (serif) for a character_id and scenario_id pair. The speaker, both
		/// side characters, background, BGM and sound effect are given as ids, and all fields
		/// default to 0 or null.
		/// </summary>
		public m_character_scenario()
		{
		}
	}
}
