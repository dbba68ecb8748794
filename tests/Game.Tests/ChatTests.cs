/*
 * Drives the chat scene and a guild join request on the frame loop that Host steps, each test on a
 * fresh GameFixture that this class's Dispose tears down after half a second of frames. The first
 * test boots to the home and posts through the chat screen, then waits for the Firebase manager's
 * list to grow by one per post. The second test only loads the Manager scene and logs in, because
 * it works through GameApi and the database root directly and opens no screen.
 */
using System;
using System.Linq;
using Firebase.Database;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Chat: the chat scene posts to a room on the Firebase stand-in and its listener brings
    /// the post back to the scene; a guild join request pushes to the guild's master.
    /// </summary>
    public sealed class ChatTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            // Lets the block that every tap puts on all buttons run out before the objects go.
            Host.RunFor(0.5f);
            fx.Dispose();
        }

        // The managers' scene as Play loads it, and the player logged in.
        void StartLoggedIn()
        {
            Start.FillScenes();
            SceneManager.LoadScene("Manager");
            fx.Login();
        }

        [Fact]
        public void PostsInTheAllRoom_ReachTheRoomsListener_AndAreListedInOrder_WithTheChosenIcon()
        {
            GameFixture.StartToHome();

            ChatScenePresenter.OpenSceneChat();
            Assert.True(Host.RunUntil(() => ChatScenePresenter.i != null && SceneMan.i._currentSceneName == "Chat", GameFixture.MaxSeconds));
            Host.RunFor(1f);
            Assert.Equal(ChatScenePresenter.TabMode.all, ChatScenePresenter._tabMode);
            // The scene opens on the all tab, and the Firebase manager listens to the room of id
            // all, where the posts below land.
            Assert.Equal("all", FireBaseMan.i._chatRoomId);

            // The icon select's second crew becomes the icon of the player's posts.
            Host.Click(Host.Find("Chat/_BtnSetting/_Prefab(Clone)"));
            Host.RunFor(1f);
            Host.Click(Host.Find("Manager/ChatIconSelectPopUp(Clone)/_Scroller/Container/_Cell(Clone)/_BtnCharas[1]"));
            Host.RunFor(1f);

            ChatScenePresenter chat = ChatScenePresenter.i;
            string[] posts = { "こんにちは", "よろしく", "またね" };
            foreach (string text in posts)
            {
                Host.Type(chat._InputField.gameObject, text);
                Host.Click(Host.Find("Chat/_BtnPost/_Prefab(Clone)"));
                // The count is read right after the tap, so the wait needs exactly one new entry
                // from the listener; the two seconds after it let the list view catch up before
                // the next post.
                int count = FireBaseMan.i._DataList.Count;
                Assert.True(Host.RunUntil(() => FireBaseMan.i._DataList.Count == count + 1, GameFixture.MaxSeconds), "the room's listener did not bring the post back");
                Host.RunFor(2f);
            }
            // Index 0 holds the first text posted, so the listener's list runs oldest first.
            FireBaseChatData post = FireBaseMan.i._DataList[0];
            Assert.Equal("こんにちは", post._Msg);
            Assert.Equal(Player.Instance.uid, post._FromUserId);
            Assert.Equal(Player.Instance.Name, post._FromUserName);
            // One cell per post: three posts, three cells.
            Assert.Equal(3, chat.GetNumberOfCells(null));
            string list = Host.Tree("Chat/_Scroller");
            // Order is checked by where each text first appears in the dumped tree; the dump
            // itself is the failure message.
            Assert.True(list.IndexOf(posts[0]) >= 0 && list.IndexOf(posts[0]) < list.IndexOf(posts[1]) && list.IndexOf(posts[1]) < list.IndexOf(posts[2]), list);
            Assert.True(list.Contains("chara_icon_01002"), list);
            // Posting clears the input field.
            Assert.Equal(string.Empty, chat._InputField.text);
        }

        [Fact]
        public void JoinRequestToAGuildThatApproves_PushesToItsMaster()
        {
            StartLoggedIn();

            // done is passed as both the success and the failure callback, so this step ends the
            // wait either way.
            fx.Await(done => GameApi.GuildLeave(Player.Instance.guild_uid, done, done));
            GameApi.TGuildDetail guild = null;
            fx.Await(done => GameApi.GuildInfo(2, g => { guild = g; done(); }, done));
            fx.Await(done => GameApi.GuildSendJoinRequest(guild, done, done));

            // The master is the member of role 1; Find returns null when there is none, and the
            // test then fails here with a null reference.
            ulong master = guild.member_list.Find(a => a.role == 1).user_detail.uid;
            DataSnapshot pushes = null;
            // The listener is attached after the request was sent; Firebase's ValueChanged
            // delivers the node's current value once attached, so a push already stored is seen.
            FireBaseMan._root.Child("notification/" + master).ValueChanged += (s, e) => pushes = e.Snapshot;
            Assert.True(Host.RunUntil(() => pushes != null, GameFixture.MaxSeconds));
            // Single requires exactly one push under the master's node.
            var push = JsonUtility.FromJson<PrivateChatMan.PushNotificationData>(pushes.Children.Single().GetRawJsonValue());
            Assert.Equal((int)PrivateChatMan.PushNotificationType.GuildRequest, push._Type);
            Assert.Equal(Player.Instance.uid, push._FromUserId);
        }
    }
}
