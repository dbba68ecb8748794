/*
 * A ranking row that shows a user entry, a guild entry or a not-in-guild placeholder. Each Set
 * method fills its texts, formats the rank, binds the body button and sets the visibility of
 * userParent, guildParent and txtRank. Because each method sets all three of those flags, the last
 * method called decides how the row looks. The placeholder text is only disabled, never cleared,
 * by the two data modes.
 */
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

namespace UnionBattleFront
{
    public class FrontRankingCellView : EnhancedScrollerCellView
    {
        [Header("User")]
        [SerializeField] public GameObject userParent;
        [SerializeField] public Text txtUserName;
        [SerializeField] public Text txtUserLv;
        [SerializeField] public Text txtUserGuildRole;
        [SerializeField] public Text txtUserPoint;
        [SerializeField] public Image imgUserCharaIcon;

        [Header("Guild")]
        [SerializeField] public GameObject guildParent;
        [SerializeField] public Text txtGuildName;
        [SerializeField] public Text txtGuildLeaderName;
        [SerializeField] public Text txtGuildSubLeaderName;
        [SerializeField] public Text txtGuildOfficerName;
        [SerializeField] public Text txtGuildPoint;

        [Header("Common")]
        [SerializeField] public Text txtRank;
        [SerializeField] public Text txtNone;
        [SerializeField] public Button btnBody;

        public void SetUserData(RankingInfo info)
        {
            txtNone.enabled = false;

            txtUserName.text = info.user.userName;
            txtUserLv.text = info.user.user_lv.ToString();
            txtUserGuildRole.text = info.user.userRole.DisplayName();
            txtUserPoint.text = info.point.ToString();

            // The icon comes from the first main character, and only when that list exists and is
            // non-empty; otherwise the previous icon stays.
            if (info.user.user_main_chara != null
                && info.user.user_main_chara.Count > 0)
            {
                SingletonBehaviour<ResourceMan>.i.SetCharaIcon(info.user.user_main_chara[0], imgUserCharaIcon, false, false, true);
            }

            // Ranks below 1 count as out of range: 0 shows the out-of-range string and 7 shows
            // "7位".
            if (info.rank < 1)
            {
                txtRank.text = string.Format("圏外");
            }
            else
            {
                txtRank.text = string.Format("{0}位", info.rank.ToString());
            }

            // Binds the body button to open the profile of this row's user.
            btnBody.SetOnClickNoTween(null, _ =>
            {
                SingletonBehaviour<PopUpMan>.i.ShowUserProfile(info.user.userId);
            });

            txtRank.gameObject.SetActive(true);
            userParent.SetActive(true);
            guildParent.SetActive(false);
        }
        public void SetGuildData(RankingInfo info)
        {
            // A guild id of zero means no guild, so the row falls back to the placeholder.
            if (info.guildId == 0)
            {
                SetNoneData();
                return;
            }

            txtNone.enabled = false;

            txtGuildName.text = info.guildName;
            // Leader, sub-leader and officer are read without null checks, so info must carry all
            // three.
            txtGuildLeaderName.text = info.guildMaster.userName;
            txtGuildSubLeaderName.text = info.guildSubMaster.userName;
            txtGuildOfficerName.text = info.guildOfficer.userName;

            txtGuildPoint.text = info.point.ToString();
            if (info.rank < 1)
            {
                txtRank.text = string.Format("圏外");
            }
            else
            {
                txtRank.text = string.Format("{0}位", info.rank.ToString());
            }

            btnBody.SetOnClickNoTween(null, _ =>
            {
                {
                    // Opens the Guild scene additively, passing this row's guild id.
                    SceneMan.PushAdditive("Guild", info.guildId, true, true, true);
                }
            });

            txtRank.gameObject.SetActive(true);
            userParent.SetActive(false);
            guildParent.SetActive(true);
        }

        /// <summary>
        /// Hides both groups and the rank, shows the not-in-guild message, and makes the body open
        /// the Guild scene without an id.
        /// </summary>
        public void SetNoneData()
        {
            userParent.SetActive(false);
            guildParent.SetActive(false);
            txtRank.gameObject.SetActive(false);

            txtNone.text = "連合に加入していません";
            txtNone.enabled = true;

            btnBody.SetOnClickNoTween(null, _ =>
            {
                SceneMan.PushAdditive("Guild", null, true, true, true);
            });
        }
    }
}
