
using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// クエストシナリオマスタ
	/// </summary>
	public class m_quest_scenario : MasterBase<m_quest_scenario>
	{
		/// <remarks>
		/// クエストID
		/// </remarks>
		public int quest_id;

		/// <remarks>
		/// シナリオID
		/// </remarks>
		public int scenario_id;

		/// <remarks>
		/// 再生タイミング(1:クエスト前 2:クエスト後)
		/// </remarks>
		public int play_timing;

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
		public int talking_character_id;

		/// <remarks>
		/// 話すキャラクター名
		/// </remarks>
		public string talking_character_name;

		/// <remarks>
		/// 右側のキャラクターID
		/// </remarks>
		public int right_character_id;

		/// <remarks>
		/// 左側のキャラクターID
		/// </remarks>
		public int left_character_id;

		/// <remarks>
		/// 背景画像ID
		/// </remarks>
		public int background_id;

		/// <remarks>
		/// BGM音源ID
		/// </remarks>
		public int bgm_id;

		/// <remarks>
		/// SE音源ID
		/// </remarks>
		public int sound_effect_id;
	}
}
