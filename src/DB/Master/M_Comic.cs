
using UnityEngine;

namespace DB.Master
{
	/// <summary>
	/// コミックマスタ
	/// </summary>
	public class m_comic : MasterBase<m_comic>
	{
		/// <remarks>
		/// コミックID
		/// </remarks>
		public int id; 
 
		/// <remarks>
		/// ストーリー
		/// </remarks>
		public string story;
 
		/// <remarks>
		/// コミックURL
		/// </remarks>
		public string comic_url;
 
		/// <remarks>
		/// コミックタイトル
		/// </remarks>
		public string comic_title;
 
		/// <remarks>
		/// コミック形式
		/// </remarks>
		public int comic_type;
 
		/// <remarks>
		/// コミックプレハブ名
		/// </remarks>
		public string comic_prefab_name;
 
 
 
 
 
 
 
		/// <remarks>
		/// 有効日時（開始）
		/// </remarks>
		public string enabled_from; // 有効開始日時 
 
 
 
 
		/// <remarks>
		/// 有効日時（終了）
		/// </remarks>
		public string enabled_to; // 有効終了日時 

		/// <summary>
		/// Empty constructor. comic_type is a plain int and the validity window is two raw strings,
		/// so this class checks nothing about either.
		/// </summary>
		public m_comic()
		{
		}
	}
}
