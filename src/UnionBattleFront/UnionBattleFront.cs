/*
 * Shared types for the union battle front screens: which screen and which ranking is shown, the
 * m_ranking ids, and the open and close calls each screen implements. It also holds the row and
 * page data that ranking results come in. RankingDetail holds one page of RankingInfo rows plus
 * the player's own row. A row fills the user fields for a personal ranking and the guild fields
 * for a union ranking.
 */
using System;
using System.Collections.Generic;

namespace UnionBattleFront
{
    /// <summary>
    /// 連合戦線の画面 (TOP / ランキング)
    /// </summary>
    public enum FrontType
    {
        top,
        ranking,
    }

    /// <summary>
    /// ランキングの種類: 円柱 (FrontCylinder) の並びと同じ順
    /// </summary>
    public enum RankingType
    {
        personal = 0,
        guild = 1,
        inGuild = 2,
    }

    /// <summary>
    /// m_ranking の id
    /// </summary>
    public enum RankingId
    {
        /// <summary>
        /// These must equal the m_ranking ids. Each ranking has a current id and a previous-term
        /// id, and the previous one is always the current one plus one.
        /// </summary>
        guild_current = 1,
        guild_previous = 2,
        personal_current = 3,
        personal_previous = 4,
        in_guild_current = 5,
        in_guild_previous = 6,
    }

    /// <summary>
    /// 連合戦線の各画面: 開く / 閉じる
    /// </summary>
    public interface IUnionBattleFront
    {
        void OnOpen();
        void OnCloe();
    }

    /// <summary>
    /// ランキングに載るユーザー
    /// </summary>
    public class RankingUser
    {
        public ulong userId;
        public string userName = string.Empty;
        public int user_lv;
        public Def.Enum.GuildRole userRole;
        public List<int> user_main_chara = new List<int>();
    }

    /// <summary>
    /// ランキングの一行 (個人: user, 連合: guild*)
    /// </summary>
    public class RankingInfo
    {
        public int rank;
        public int point;
        /// <summary>
        /// The nested users start out as empty objects, so a row that does not fill them holds
        /// default values instead of null.
        /// </summary>
        public RankingUser user = new RankingUser();
        public ulong guildId;
        public string guildName = string.Empty;
        public RankingUser guildMaster = new RankingUser();
        public RankingUser guildSubMaster = new RankingUser();
        public RankingUser guildOfficer = new RankingUser();
    }

    /// <summary>
    /// あるランキングのある期の一頁分と自分の順位
    /// </summary>
    public class RankingDetail
    {
        public RankingType RankingType;
        public int term;
        public DateTime releasedAt;
        public DateTime expiredAt;
        public RankingInfo myRanking;
        public List<RankingInfo> lstRanking = new List<RankingInfo>();
    }
}
