/*
 * Fills the union front top page: the player's and the guild's rank and points, the term's dates,
 * and the battle cycle state fetched from the server. Callers push data in through the Set
 * methods, and OnOpen and OnCloe only show or hide the object. cycleType keeps the last state
 * received.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UnionBattleFront
{
    /// <summary>
    /// 連合戦線TOP: 今期の個人・連合の順位とポイント、開催期間、連合戦の状態
    /// </summary>
    public class FrontTopManager : MonoBehaviour, IUnionBattleFront
    {
        public Button btnRanking;

        public Text txtPersonalRank;
        public Text txtPersonalPoint;
        public Text txtGuildRank;
        public Text txtGuildPoint;
        public Text txtTerm;

        public Def.Enum.UnionCycleType cycleType;

        public void Initialize(object aArgument)
        {
        }

        public void OnOpen()
        {
            gameObject.SetActive(true);
        }

        public void OnCloe()
        {
            gameObject.SetActive(false);
        }

        public void SetParsonalData(RankingInfo info)
        {
            txtPersonalRank.text = RankText(info);
            txtPersonalPoint.text = info == null ? string.Empty : info.point.ToString();
        }

        /// <summary>
        /// null: 連合に入っていない
        /// </summary>
        public void SetGuildData(RankingInfo info)
        {
            txtGuildRank.text = info == null ? "連合に加入していません" : RankText(info);
            txtGuildPoint.text = info == null ? string.Empty : info.point.ToString();
        }

        public void SetTermData(DateTime releasedAt, DateTime expiredAt)
        {
            // Only year, month and day are shown; the time of day is dropped.
            txtTerm.text = string.Format("開催期間 {0:yyyy/MM/dd} ～ {1:yyyy/MM/dd}", releasedAt, expiredAt);
        }

        /// <summary>
        /// On the failure callback, onDone gets the cycleType stored earlier, which is the enum's
        /// default if no state has arrived yet.
        /// </summary>
        public void GetUnionState(Action<Def.Enum.UnionCycleType> onDone)
        {
            GameApi.GetGvGCycle(state =>
            {
                cycleType = state;
                onDone(state);
            }, () => onDone(cycleType));
        }

        /// <summary>
        /// A null row or a rank below 1 shows 圏外 (out of ranking); rank 3 shows 3位.
        /// </summary>
        static string RankText(RankingInfo info)
        {
            return info == null || info.rank < 1 ? "圏外" : string.Format("{0}位", info.rank);
        }
    }
}
