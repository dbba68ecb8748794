/*
 * Renders one user row in a scrolling list and handles its friend actions. SetData picks, by
 * content type, which canvas groups the row rotates through, and ChangeContent cross-fades between
 * them when the owning list ticks. SetButtonState stores the friend tab and relabels the two
 * action buttons. The click handlers wired once in Awake read that stored tab to choose among
 * chat, request, cancel, approve and reject. Each request, cancel, approve or reject action asks
 * for confirmation, calls the server, shows a result popup and, when that popup is closed, runs
 * m_reloadEvent so the owner can refresh.
 */
using System;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;
using DG.Tweening;
using UniRx;
using EnumDef = Def.Enum;

public class UserListCellView : EnhancedScrollerCellView
{
    /// <summary>
    /// Selects which canvas groups and buttons SetData shows; the owning list passes one value for
    /// all its rows.
    /// </summary>
    public enum ContentType
    {
        quest,
        friend,
        guild,
    }

    [SerializeField] private Button m_btnBody;
    [SerializeField] private Button m_btnIcon;
    [SerializeField] private UISysTCharaRoot m_tCharaRoot;
    [SerializeField] private UISysTUserRoot m_tUserRoot;
    public Text m_txt_point;
    public ButtonInstantiater m_yesButton;
    public ButtonInstantiater m_noButton;
    public CanvasGroup m_select;
    public CanvasGroup m_userInfoGroup;
    public CanvasGroup m_questSkillInfo;
    public CanvasGroup m_gvgSkillInfo;

    /// <summary>
    /// Index into m_canvaslist of the group currently faded in; it is kept across SetData calls on
    /// a recycled cell.
    /// </summary>
    private int m_currentNum;
    /// <summary>
    /// Running cross-fade from ChangeContent, killed before a new one starts.
    /// </summary>
    private Sequence m_seq;
    /// <summary>
    /// Looping pulse on the selection marker, alive only while ShowSelectIcon(true) holds.
    /// </summary>
    private Sequence m_fade;
    public TUser m_data = null;
    /// <summary>
    /// Tab last passed to SetButtonState; the yes and no click handlers branch on it.
    /// </summary>
    private FriendPopUpContent.TabKind m_tab;
    /// <summary>
    /// Canvas groups this row cycles through, rebuilt on every SetData.
    /// </summary>
    private List<CanvasGroup> m_canvaslist;

    /// <summary>
    /// Not created here: the owner must assign it before the body button is pressed, since that
    /// handler calls OnNext without a null check.
    /// </summary>
    public Subject<TUser> OnClick; 
    public Subject<TUser> OnLongClick = new Subject<TUser>();
    /// <summary>
    /// Run after a friend action's result popup closes, so the owner can refresh; may be left null.
    /// </summary>
    public Action m_reloadEvent;

    /// <summary>
    /// Wiring the buttons here happens once per cell instance, however often SetData later runs on
    /// it.
    /// </summary>
    private void Awake()
    {
        SetButtonEvent();
    }

	/// <summary>
	/// Must run before ChangeContent, which reads m_canvaslist. The chara root gets the result of
	/// GetAttachedChara(0) on the user's main gear.
	/// </summary>
	public void SetData(TUser aData, ContentType type)
    {
        m_data = aData;
        m_tUserRoot._data = m_data;
        m_tCharaRoot._data = m_data._mainGear.GetAttachedChara(0);

        m_canvaslist = new List<CanvasGroup>();

        switch (type)
        {
            case ContentType.quest:
                m_txt_point.text = (m_data.IsFriend) ? "+30" : "+10";

                m_yesButton.gameObject.SetActive(false);
                m_noButton.gameObject.SetActive(false);

                m_canvaslist.Add(m_userInfoGroup);
                break;
            case ContentType.friend:
                // Hides the point text's parent, so its frame disappears along with the text.
                m_txt_point.transform.parent.gameObject.SetActive(false);

                m_yesButton.gameObject.SetActive(true);
                m_noButton.gameObject.SetActive(true);

                m_select.gameObject.SetActive(false);
                // Friend rows alternate between user info and quest skill info; this is the only
                // type with two groups, and so the only one ChangeContent animates.
                m_canvaslist.Add(m_userInfoGroup);
                m_canvaslist.Add(m_questSkillInfo);
                break;
            case ContentType.guild:
                m_txt_point.transform.parent.gameObject.SetActive(false);

                m_yesButton.gameObject.SetActive(false);
                m_noButton.gameObject.SetActive(false);

				m_select.gameObject.SetActive(false);

				m_canvaslist.Add(m_userInfoGroup);
                break;
            default:
                break;
        }

        // Hides every group except the one at m_currentNum, whose alpha is left as it was; for
        // example, with two groups and m_currentNum 1, only group 0 is set to alpha 0.
        for (int i = 0; i < m_canvaslist.Count; ++i)
        {
            if (m_currentNum == i)
                continue;
            
            m_canvaslist[i].alpha = 0.0f;
        }
    }

    /// <summary>
    /// The null check lets owners that never set m_reloadEvent use the row unchanged.
    /// </summary>
    private void ReloadEvent()
    {
        if (m_reloadEvent != null)
            m_reloadEvent();
    }

    /// <summary>
    /// Stores the tab for the click handlers and relabels the buttons; each label gets its own
    /// width on the button's first child rect.
    /// </summary>
    public void SetButtonState(FriendPopUpContent.TabKind tab)
    {
        m_tab = tab;

        var yesRect = m_yesButton.transform.GetChild(0).GetComponent<RectTransform>();
        var noRect = m_noButton.transform.GetChild(0).GetComponent<RectTransform>();
        // Reset first, because a recycled cell may still carry the disabled state from an earlier
        // battle-history row.
        m_noButton._button.interactable = true;
        switch (tab)
        {
            case FriendPopUpContent.TabKind.FriendList:
                // チャット
                m_noButton.gameObject.SetActive(true);
                m_yesButton.gameObject.SetActive(false);

                m_noButton.GetComponentInChildren<Text>().text = "チャット";
                noRect.sizeDelta = new Vector2(160, 95);
                break;
            case FriendPopUpContent.TabKind.ApplyingList:
                // 中止
                m_yesButton.gameObject.SetActive(false);
                m_noButton.gameObject.SetActive(true);

                m_noButton.GetComponentInChildren<Text>().text = "中止";
                noRect.sizeDelta = new Vector2(125, 95);
                break;
            case FriendPopUpContent.TabKind.ApprovalWaitingList:
                // 承認・拒否
                m_yesButton.gameObject.SetActive(true);
                m_noButton.gameObject.SetActive(true);

                m_yesButton.GetComponentInChildren<Text>().text = "承認";
                m_noButton.GetComponentInChildren<Text>().text = "拒否";
                yesRect.sizeDelta = new Vector2(125, 95);
                noRect.sizeDelta = new Vector2(125, 95);
                break;
            case FriendPopUpContent.TabKind.BattleHistoryList:
                m_noButton.gameObject.SetActive(true);
                m_yesButton.gameObject.SetActive(false);

                // Battle history rows offer a friend request, shown as already sent and disabled
                // when the uid is in Player.Instance.FriendApplying.
                if (Player.Instance.FriendApplying.Select(x => x.uid).Contains(m_data.uid))
                {
                    m_noButton.GetComponentInChildren<Text>().text = "申請済";
                    noRect.sizeDelta = new Vector2(170, 95);

                    m_noButton._button.interactable = false;
                }
                else
                {
                    m_noButton.GetComponentInChildren<Text>().text = "申請";
                    noRect.sizeDelta = new Vector2(170, 95);

                    m_noButton._button.interactable = true;
                }
                break;
            default:
                break;
        }
    }

    private void SetButtonEvent()
    {
        // Opens the user's profile only when TutorialMan.CheckTutorial returns false.
        m_btnIcon.SetOnClick(_ =>
        {
            if (!TutorialMan.CheckTutorial())
            {
                SingletonBehaviour<PopUpMan>.i.ShowUserProfile(this.m_data);
            }
        });

        m_btnBody.SetOnClick(_ =>
        {
            OnClick.OnNext(this.m_data);
        });

        // Yes is acted on only in the approval-waiting tab; in any other tab a press does nothing.
        m_yesButton._button.SetOnClick(_ =>
        {
            if (m_tab == FriendPopUpContent.TabKind.ApprovalWaitingList)
                FriendAgree();
        });

        // The no button carries a different action per tab: chat, request, cancel or reject; other
        // tabs do nothing.
        m_noButton._button.SetOnClick(_ =>
        {
            if (m_tab == FriendPopUpContent.TabKind.FriendList)
            {
                // Chat needs the ChatCafe facility; otherwise an info popup states the minimum
                // player level from GetFacilityMinimumLv.
                if (Player.Instance.IsFacilityEnable(EnumDef.FacilityType.ChatCafe))
                {
                    // All popups are closed before the chat scene opens.
                    PopUpMan.CloseAll();
                    ChatScenePresenter.OpenSceneChat(m_data);
                }
                else
                {
                    SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(
                        PopUpMan.ConfirmationPopupSize.SMALL,
                        "チャット機能はまだ利用できません。\n(必要プレイヤーレベル" + Player.Instance.GetFacilityMinimumLv(EnumDef.FacilityType.ChatCafe) + ")");
                }
            }
            else if (m_tab == FriendPopUpContent.TabKind.BattleHistoryList)
                FriendRequest();
            else if (m_tab == FriendPopUpContent.TabKind.ApplyingList) 
                FriendRequestCancel();
            else if (m_tab == FriendPopUpContent.TabKind.ApprovalWaitingList)
                FriendRejection();
        });
    }

    /// <summary>
    /// An n of -1 advances one step; other values are taken modulo the group count, so the list's
    /// growing tick counter maps to a valid index, e.g. with two groups n 5 gives 1. Callers pass
    /// -1 or a non-negative n. Rows with fewer than two groups never animate, and nothing happens
    /// when the index does not change.
    /// </summary>
    public void ChangeContent(int n = -1)
    {
        if (m_canvaslist.Count < 2)
            return;

        int prevnum = m_currentNum;

        m_currentNum = (n == -1) ? (m_currentNum + 1) % m_canvaslist.Count : n % m_canvaslist.Count;
        if (prevnum == m_currentNum)
            return;
        
        // Killing the running sequence stops an unfinished fade from fighting the new one.
        if (m_seq != null)
        {
            m_seq.Kill();
            m_seq = null;
        }

        m_seq = DOTween.Sequence();
        // Fades the old group out and the new one in together over 0.3 seconds.
        m_seq
        .Append(m_canvaslist[prevnum].DOFade(0, 0.3f))
        .Join(m_canvaslist[m_currentNum].DOFade(1, 0.3f));
    }

    /// <summary>
    /// Showing pulses the marker between alpha 0 and 1 in a one-second yoyo loop that runs until
    /// hidden; hiding kills the sequence, so the next show builds a new one.
    /// </summary>
    public void ShowSelectIcon(bool aShow)
    {
        m_select.gameObject.SetActive(aShow);

        if (m_fade == null)
            m_fade = DOTween.Sequence();

        if (aShow)
        {
            m_select.alpha = 0.0f;

            m_fade
            .Append(m_select.DOFade(1, 1))
            .SetLoops(-1, LoopType.Yoyo);
        }
        else
        {
            m_fade.Kill();
            m_fade = null;
        }
    }

    /// <summary>
    /// Refuses requests to oneself and to users already in FriendPlayer, then asks for confirmation
    /// before calling the server.
    /// </summary>
    private void FriendRequest()
    {
        if (m_data.uid == Player.Instance.uid)
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                "Info",
                "自分自身には申請できません。",
                "確認",
                pop =>
                {
                    pop.Close(0.2f);
                },
                null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
			return;
        }

		bool isFriend = false;
		List<TUser> users = Player.Instance.FriendPlayer;
		// Linear scan by uid over the player's friend list.
		for (int i = 0; i<users.Count; i++)
		{
			if (m_data.uid == users[i].uid)
			{
				isFriend = true;
				break;
			}
		}

        if (!isFriend)
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                "フレンド申請",
                "「" + m_data.Name + "」さんにフレンド申請しますか？",
                "はい",
                okPop =>
                {
                    // The confirmation popup closes right after the request is issued, without
                    // waiting for the reply; the error callback is empty.
                    GameApi.FriendSendRequest(
                        m_data.uid,
                        () =>
                        {
                            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                                "フレンド申請",
                                "フレンド申請しました。",
                                "とじる",
                                ok =>
                                {
                                    // Adding the user to FriendApplying locally lets
                                    // SetButtonState show the request as sent after the reload.
                                    Player.Instance.FriendApplying.Add(m_data);
                                    ok.Close(0.2f);
                                    ReloadEvent();
                                },
                                null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
                        }, error => {});
                    okPop.Close(0.2f);
                },
                "いいえ",
                noPop => {
                    noPop.Close(0.2f);
                }, false, PopUpMan.ConfirmationPopupSize.SMALL);
        }
        else
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                "Info",
                "既にフレンドのユーザーです。",
                "確認",
                pop =>
                {
                    pop.Close(0.2f);                        
                },
                null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
        }
    }

    /// <summary>
    /// Asks to withdraw a pending request, then calls the server; unlike the other actions it
    /// passes null as the error callback.
    /// </summary>
    private void FriendRequestCancel()
    {
        Debug.Log("申請取り下げ：" + m_data.uid);

        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
            "フレンド申請取り下げ",
            "「" + m_data.Name + "」さんへのフレンド申請を取り下げますか？",
            "はい",
            okPop =>
            {
                GameApi.FriendRequestCancel(
                    m_data.uid,
                    () =>
                    {
                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                            "フレンド申請",
                            "フレンド申請を取り下げました。",
                            "とじる",
                            ok =>
                            {
                                ok.Close(0.2f);
                                ReloadEvent();
                            },
                            null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
                    }, null);
                okPop.Close(0.2f);
            },
            "いいえ",
            noPop => {
                noPop.Close(0.2f);
            }, false, PopUpMan.ConfirmationPopupSize.SMALL);
    }

    /// <summary>
    /// After the result popup closes, approval also reloads the row and copies the HomeInfo
    /// counters into HomeNotice, so home badges such as the friend request count match the server.
    /// </summary>
    private void FriendAgree()
    {
        Debug.Log("フレンド申請承認：" + m_data.uid);

        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
            "フレンド承認",
            "「" + m_data.Name + "」さんからのフレンド申請を承認しますか？",
            "はい",
            okPop =>
            {
                GameApi.FriendAgree(
                    m_data.uid,
                    () =>
                    {
                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                            "フレンド承認",
                            "フレンド承認しました",
                            "とじる",
                            ok =>
                            {
                                ok.Close(0.2f);
                                ReloadEvent();
                                GameApi.HomeInfo(
                                    (result) =>
                                    {
                                        HomeNotice.present.Value = result.present_value;
                                        HomeNotice.notice.Value = result.notice_value;
                                        HomeNotice.friendRequest.Value = result.friend_friend_request;
                                        HomeNotice.guildInvite.Value = result.guild_join_request;
                                        HomeNotice.achievementNotReceived.Value = result.achievement_not_received;
                                    }, null);
                            },
                            null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
                    }, error => {});
                okPop.Close(0.2f);
            },
            "いいえ",
            noPop => {
                noPop.Close(0.2f);
            }, false, PopUpMan.ConfirmationPopupSize.SMALL);
    }

    /// <summary>
    /// Same flow as FriendAgree but with the reject call, including the HomeInfo badge refresh.
    /// </summary>
    private void FriendRejection()
    {
        Debug.Log("フレンド拒否：" + m_data.uid);

        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
            "フレンド申請拒否",
            "「" + m_data.Name + "」さんからのフレンド申請を拒否しますか？",
            "はい",
            okPop =>
            {
                GameApi.FriendRequestReject(
                    m_data.uid,
                    () =>
                    {
                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                            "フレンド申請拒否",
                            "フレンド申請を拒否しました",
                            "とじる",
                            ok =>
                            {
                                ok.Close(0.2f);
                                ReloadEvent();
                                GameApi.HomeInfo(
                                    (result) =>
                                    {
                                        HomeNotice.present.Value = result.present_value;
                                        HomeNotice.notice.Value = result.notice_value;
                                        HomeNotice.friendRequest.Value = result.friend_friend_request;
                                        HomeNotice.guildInvite.Value = result.guild_join_request;
                                        HomeNotice.achievementNotReceived.Value = result.achievement_not_received;
                                    }, null);
                            },
                            null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
                    }, error => {});
                okPop.Close(0.2f);
            },
            "いいえ",
            noPop => {
                noPop.Close(0.2f);
            }, false, PopUpMan.ConfirmationPopupSize.SMALL);
    }

    /// <summary>
    /// Asks to remove the user from friends, calls FriendKick and reloads after the result popup;
    /// no HomeInfo refresh is made.
    /// </summary>
    private void FriendRelease()
    {
        Debug.Log("フレンド解除：" + m_data.uid);

        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
            "フレンド解除",
            "「" + m_data.Name + "」さんをフレンドから解除しますか？",
            "はい",
            okPop =>
            {
                GameApi.FriendKick(
                    m_data.uid,
                    () =>
                    {
                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                            "フレンド解除",
                            "フレンドを解除しました",
                            "とじる",
                            ok =>
                            {
                                ok.Close(0.2f);
                                ReloadEvent();
                            },
                            null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
                    }, error => {});
                okPop.Close(0.2f);
            },
            "いいえ",
            noPop => {
                noPop.Close(0.2f);
            }, false, PopUpMan.ConfirmationPopupSize.SMALL);
    }
}
