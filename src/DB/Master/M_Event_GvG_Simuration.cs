using UnityEngine;
using DB.Master;

namespace DB.Master
{
    /// <summary>
    /// ギルドバトルシミュレーション設定マスタ
    /// </summary>
    public class m_event_gvg_simuration : MasterBase<m_event_gvg_simuration>
    {
        /// <remarks>
        /// ギルドバトルシミュレーション設定コード
        /// </remarks>
        public int id;

        /// <remarks>
        /// イベントコード
        /// </remarks>
        public int event_id;

        /// <remarks>
        /// 現在の賭けられる上限数
        /// </remarks>
        public int bet_limit;

        /// <remarks>
        /// 掲載日時
        /// </remarks>
        public string ranking_fixed_at;


        /// <remarks>
        /// 有効日時（開始）
        /// </remarks>
        public string enabled_from; // 有効開始日時

        /// <remarks>
        /// 有効日時（終了）
        /// </remarks>
        public string enabled_to; // 有効終了日時 

        /// <summary>
        /// Empty constructor. bet_limit is a plain int with no bounds enforced here.
        /// ranking_fixed_at, enabled_from and enabled_to are strings that this class never parses.
        /// </summary>
        public m_event_gvg_simuration()
        {
        }


    }

}
