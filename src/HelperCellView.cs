/*
 * Fills one scroller cell for a raid helper entry from a RaidQuest.Helper: a name-and-level line,
 * an optional guild line, a damage line and the helper's main character display. It also sets up a
 * friend-request button that is shown only for other players who are not already friends. All
 * three text lines are built in one shared StringBuilder.
 */
using EnhancedUI.EnhancedScroller;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class HelperCellView : EnhancedScrollerCellView
{
    public Text txtName_Lv;

    public Text txtGuildName;

    public Text txtDamage;

    public Button btnFriendReq;

    public UISysTCharaRoot mainChara;

    public void SetData(RaidQuest.Helper helper)
    {
        // The builder is reused for every label, and setting Length to 0 after each ToString
        // empties it. Without that reset, each label would start with the text of the one before
        // it.
        var sb = new StringBuilder();
        
        sb.Append(helper.user.Name);
        sb.Append(" Lv");
        sb.Append(helper.user.Lv);
        txtName_Lv.text = sb.ToString();
        sb.Length = 0;

        mainChara._data = helper.user._mainGearMainChara;

        // With no guild name, the whole guild label is hidden instead of being shown with only its
        // prefix.
        if (!StringExtension.IsNullOrEmpty(helper.user.guild_name))
        {
            txtGuildName.gameObject.SetActive(true);
            sb.Append("連合名:");
            sb.Append(helper.user.guild_name);
            txtGuildName.text = sb.ToString();
            sb.Length = 0;
        }
        else
        {
            txtGuildName.gameObject.SetActive(false);
        }

        sb.Append("与えたダメージ量 → ");
        sb.Append(helper.damage);
        txtDamage.text = sb.ToString();
        sb.Length = 0;

        // The request button is offered only when IsFriendCheck reports the helper is not a friend
        // and the helper's uid differs from the local player's own uid, so a player never sees a
        // request button on their own row.
        if (!Player.Instance.IsFriendCheck(helper.user.uid) && Player.Instance.uid != helper.user.uid)
        {
            btnFriendReq.gameObject.SetActive(true);

            // The click sends the request, and the success callback opens a small confirmation
            // popup. The error callback does nothing, so a failed request leaves the button
            // visible and clickable.
            btnFriendReq.SetOnClick(null, (_) =>
            {
                GameApi.FriendSendRequest(helper.user.uid, () =>
                {
                    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                            "インフォメーション",
                            "フレンド申請しました。",
                            "とじる",
                            (pop) =>
                            {
                                // The button is hidden only when the confirmation popup is closed,
                                // which stops a second request being sent from the same row.
                                btnFriendReq.gameObject.SetActive(false);
                                pop.Close();
                            },
                            null,
                            null,
                            false,
                            PopUpMan.ConfirmationPopupSize.SMALL);
                }, (error) =>
                {
                    //fire_and_forgetなのでエラー時は何もしなくて良い
                });
            });
        }
        else
        {
            btnFriendReq.gameObject.SetActive(false);
        }    
    }
}
