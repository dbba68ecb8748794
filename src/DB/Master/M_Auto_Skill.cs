
using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// Rows hold usage_interval, power, animation_id and camera_id as plain ints. No range is
	/// enforced here, and the validity window is two unparsed strings.
	/// </summary>
	public class m_auto_skill : MasterBase<m_auto_skill>
	{
		/// <remarks>
		/// オートスキルコード
		/// </remarks>
		public int id;
 
		/// <remarks>
		/// オートスキル名
		/// </remarks>
		public string name;
 
		/// <remarks>
		/// 説明文
		/// </remarks>
		public string description;
 
		/// <remarks>
		/// 次回使用までの間隔
		/// </remarks>
		public int usage_interval;
 
		/// <remarks>
		/// 威力値
		/// </remarks>
		public int power;
 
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

		public m_auto_skill()
		{
		}
	}
}
