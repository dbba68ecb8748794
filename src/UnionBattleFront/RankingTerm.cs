/*
 * Holds one ranking term number with its release and expiry times; the one-argument constructor
 * leaves both times at DateTime's default value.
 */
using System;
using UnityEngine;

namespace UnionBattleFront
{
    /// <summary>
    /// ランキング 期間日時
    /// </summary>
    public class RankingTerm
    {
        public int term;
        public DateTime releasedAt;
        public DateTime expiredAt;

        public RankingTerm(int aTerm)
        {
            term = aTerm;
        }
        public RankingTerm(int aTerm, DateTime aReleasedAt, DateTime aExpiredAt)
        {
            term = aTerm;
            releasedAt = aReleasedAt;
            expiredAt = aExpiredAt;
        }

        /// <summary>
        /// Both dates are built at midnight from year, month and day; out-of-range values make the
        /// DateTime constructor throw.
        /// </summary>
        public RankingTerm(int aTerm, int aReleasedYear, int aReleasedMonth, int aReleasedDay, int aExpiredYear, int aExpiredMonth, int aExpiredDay)
        {
            term = aTerm;
            releasedAt = new DateTime(aReleasedYear, aReleasedMonth, aReleasedDay);
            expiredAt = new DateTime(aExpiredYear, aExpiredMonth, aExpiredDay);
        }
    }
}
