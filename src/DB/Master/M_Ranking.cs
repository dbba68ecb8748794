
using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// ランキングマスタ (連合戦線の個人・連合・連合内ランキング、当期と前期)
	/// </summary>
	public class m_ranking : MasterBase<m_ranking>
	{
		/// <remarks>
		/// ランキングID
		/// </remarks>
		public int id;

		/// <remarks>
		/// ランキング名
		/// </remarks>
		public string name;

		/// <remarks>
		/// ランキングカテゴリ (0: 連合戦線, 1: 個人)
		/// </remarks>
		public int ranking_category;

		/// <remarks>
		/// 連合単位のランキングか (1: 連合)
		/// </remarks>
		public int is_guild;

		/// <remarks>
		/// 期ごとに続くランキングか (1: 過去の期を持つ)
		/// </remarks>
		public int is_successive;

		public bool IsGuild { get { return is_guild == 1; } }

		public bool IsSuccessive { get { return is_successive == 1; } }
	}
}
