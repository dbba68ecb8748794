
namespace DB.Master
{
	/// <summary>
	/// コマンドスキルエフェクトマスタ
	/// </summary>
	public class m_command_skill_effect : MasterBase<m_command_skill_effect>
	{
		/// <remarks>
		/// コマンドスキル詳細コード
		/// </remarks>
		public int id;
 
		/// <remarks>
		/// コマンドスキル
		/// </remarks>
		public int skill_id;
 
		/// <remarks>
		/// 対象タイプ
		/// </remarks>
		public int target_type;
 
		/// <remarks>
		/// 対象位置タイプ
		/// </remarks>
		public int target_position_type;
 
		/// <remarks>
		/// 最小パーティ人数
		/// </remarks>
		public int min_count;
 
		/// <remarks>
		/// 最大パーティ人数
		/// </remarks>
		public int max_count;
 
		/// <remarks>
		/// 効果種別
		/// </remarks>
		public int effect_type;
 
		/// <remarks>
		/// 計算方法
		/// </remarks>
		public int calc_type;
 
		/// <remarks>
		/// 威力
		/// </remarks>
		public int power;
		 
		/// <remarks>
		/// レベル補正
		/// </remarks>
		public int lv_correction;
 
		/// <remarks>
		/// 持続ターン数
		/// </remarks>
		public int duration;
 
 
 
		/// <remarks>
		/// アニメーションＩＤ
		/// </remarks>
		public int animation_id;
 
		/// <remarks>
		/// カメラＩＤ
		/// </remarks>
		public int camera_id;
 
		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時
 
		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		/// <summary>
		/// power and lv_correction are read in thousandths when building command skill text. Rows
		/// with skill_id equal to a command skill's id feed its placeholders in table order.
		/// </summary>
		public m_command_skill_effect()
		{
		}
	}
}
