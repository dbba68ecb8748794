using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Profile, rename and friends: the header's profile button opens the player's profile;
    /// its rename checks the name; its menu opens the friend popup, whose rows approve, reject,
    /// request, cancel and chat.
    /// </summary>
    public sealed class FriendTests : IDisposable
    {
        const ulong Apprentice = 900000000104;
        const ulong WindChief = 900000000105;
        const ulong Loner = 900000000103;

        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        User ServerUser(ulong aUid) { return fx.Server.State.FindUser(aUid); }

        static void Tap(GameObject aObject)
        {
            // After the click, the half-second run and Settle let any animations and server
            // replies finish before the caller checks the UI.
            Host.Click(aObject);
            Host.RunFor(0.5f);
            Host.Settle();
        }

        // The top popup's positive button (yes, close).
        static void TapYes()
        {
            // The last entry in _popUpList is the popup on top. Its positive button is found by
            // its clone name.
            PopUpBase pop = PopUpMan.i._popUpList.Last();
            Tap(pop.GetComponentsInChildren<Button>().First(b => b.name == "go_positiveButtonPrefab(Clone)").gameObject);
        }

        static UserProfilePopUp OpenOwnProfile()
        {
            // Waits one second so that the header is ready before its profile button is tapped.
            Host.RunFor(1f);
            Tap(CommonUIMan.i._Header.btnProfile.gameObject);
            Assert.NotNull(UserProfilePopUp.i);
            return UserProfilePopUp.i;
        }

        [Fact]
        public void Rename_RefusesEmptyNgAndLongNames_AndSendsAConfirmedOne()
        {
            GameFixture.StartToHome();
            UserProfilePopUp profile = OpenOwnProfile();
            Assert.Equal("プレイヤー", profile.transform.Find("_txtName").GetComponent<Text>().text);
            Tap(profile.transform.Find("_btnRename").gameObject);
            PopupChangeNameContent rename = PopUpMan.i._popUpList.Last().GetComponentInChildren<PopupChangeNameContent>();
            GameObject input = rename.transform.Find("inputRename").gameObject;
            GameObject ok = rename.transform.Find("btnRename").GetComponent<ButtonInstantiater>()._button.gameObject;
            // The popup count is recorded so that the NG-name case can be shown to open no extra
            // popup.
            int pops = PopUpMan.i._popUpList.Count;

            Host.Type(input, "");
            Tap(ok);
            // An empty name and an NG word are refused in place: the message replaces the button's
            // own label and no popup opens.
            Assert.Equal("名前を入力してください", ok.GetComponentInChildren<Text>().text);
            Host.Type(input, "ばかもの");
            Tap(ok);
            Assert.Equal("使用できない言葉が含まれています", ok.GetComponentInChildren<Text>().text);
            Assert.Equal(pops, PopUpMan.i._popUpList.Count);
            Host.Type(input, "とても長い名前のプレイヤー");
            Tap(ok);
            // A name that is too long is reported in a popup instead, which TapYes closes before
            // the next attempt.
            Assert.Contains("名前は10文字以下にしてください", Host.Tree());
            TapYes();

            Host.Type(input, "アルファ");
            Tap(ok);
            // A valid name first asks for confirmation, and only the yes sends it. After that, the
            // server, Player and the profile label all show the new name.
            Assert.Contains("「アルファ」でよろしいですか？", Host.Tree());
            TapYes();
            lock (fx.Server.Lock)
            {
                Assert.Equal("アルファ", ServerUser(Player.Instance.uid).name);
            }
            Assert.Equal("アルファ", Player.Instance.Name);
            Assert.Equal("アルファ", profile.transform.Find("_txtName").GetComponent<Text>().text);
            Tap(profile.transform.Find("_btnClose").gameObject);
            Host.RunFor(0.5f);
            Assert.Null(UserProfilePopUp.i);

        }

        [Fact]
        public void FriendPopup_Approves_Rejects_Requests_Cancels_AndChats()
        {
            GameFixture.StartToHome();
            // The player starts with two pending friend requests, which are the Apprentice and
            // WindChief rows below.
            Assert.Equal(2, Player.Instance.FriendPending.Count);
            UserProfilePopUp profile = OpenOwnProfile();
            Tap(profile.transform.Find("_menu/btnFriend").gameObject);
            var friends = (FriendPopUpContent)UnityEngine.Object.FindObjectOfType(typeof(FriendPopUpContent));
            Assert.NotNull(friends);
            // The default tab has one row.
            Assert.Equal(1, friends.GetNumberOfCells(null));
            // The row template is not a live row; a row names its user.
            Assert.False(friends.m_cellPrefab.gameObject.activeInHierarchy);
            Assert.Contains("ギルドマスター", Host.Tree("FriendPopUp(Clone)/m_scroller"));
            // The tabs are indexed by casting TabKind, so this array must be in the same order as
            // the enum.
            Button[] tabs = friends.GetComponentsInChildren<Button>().Where(b => b.name.StartsWith("m_tabButtons")).ToArray();

            // Requests received: approve the first, reject the second.
            Tap(tabs[(int)FriendPopUpContent.TabKind.ApprovalWaitingList].gameObject);
            Assert.Equal(2, friends.GetNumberOfCells(null));
            UserListCellView cell = Cell(friends, Apprentice);
            Assert.Equal("承認", cell.m_yesButton.GetComponentInChildren<Text>().text);
            Tap(cell.m_yesButton._button.gameObject);
            // Each action answers two popups: the confirmation and then the popup that follows the
            // server's reply.
            TapYes();
            TapYes();
            Assert.Equal(1, friends.GetNumberOfCells(null));
            Tap(Cell(friends, WindChief).m_noButton._button.gameObject);
            TapYes();
            TapYes();
            Assert.Equal(0, friends.GetNumberOfCells(null));
            lock (fx.Server.Lock)
            {
                Assert.Contains(Apprentice, ServerUser(Player.Instance.uid).friends);
                Assert.DoesNotContain(WindChief, ServerUser(Player.Instance.uid).friends);
                Assert.Contains(Player.Instance.uid, ServerUser(Apprentice).friends);
                Assert.Empty(ServerUser(Player.Instance.uid).friend_requests);
            }
            // Once both requests are handled, the home badge count of friend requests drops to 0.
            Assert.Equal(0, HomeNotice.friendRequest.Value);

            // Met in battle: request; then the request sent is cancelled.
            Tap(tabs[(int)FriendPopUpContent.TabKind.BattleHistoryList].gameObject);
            // In the battle-history tab, the no-button is used for the request, and its label
            // changes from the request label to the sent label after the request succeeds.
            Assert.Equal("申請", Cell(friends, Loner).m_noButton.GetComponentInChildren<Text>().text);
            Tap(Cell(friends, Loner).m_noButton._button.gameObject);
            TapYes();
            TapYes();
            lock (fx.Server.Lock)
            {
                Assert.Contains(Player.Instance.uid, ServerUser(Loner).friend_requests);
            }
            Assert.Equal("申請済", Cell(friends, Loner).m_noButton.GetComponentInChildren<Text>().text);
            Tap(tabs[(int)FriendPopUpContent.TabKind.ApplyingList].gameObject);
            // In the applying tab, the same no-button cancels the request that was sent. The
            // server then drops the player from Loner's requests and the tab becomes empty.
            Tap(Cell(friends, Loner).m_noButton._button.gameObject);
            TapYes();
            TapYes();
            lock (fx.Server.Lock)
            {
                Assert.DoesNotContain(Player.Instance.uid, ServerUser(Loner).friend_requests);
            }
            Assert.Equal(0, friends.GetNumberOfCells(null));

            // A friend's chat button opens the chat with that friend.
            Tap(tabs[(int)FriendPopUpContent.TabKind.FriendList].gameObject);
            Assert.Equal("チャット", Cell(friends, Apprentice).m_noButton.GetComponentInChildren<Text>().text);
            // The chat button is tapped through its "_Prefab(Clone)" child, not through _button.
            Tap(Cell(friends, Apprentice).m_noButton.transform.Find("_Prefab(Clone)").gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Chat", GameFixture.MaxSeconds));
        }

        /// <summary>
        /// Returns the first row whose data has the given uid. Rows with null m_data, such as the
        /// template, are skipped, and First throws if no row matches.
        /// </summary>
        static UserListCellView Cell(FriendPopUpContent aList, ulong aUid)
        {
            return aList.GetComponentsInChildren<UserListCellView>().First(c => c.m_data != null && c.m_data.uid == aUid);
        }
    }
}
