using System.Collections.Generic;
using System.Linq;
using DB.Master;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The game's server calls (GameApi) against the server stand-in.
    /// </summary>
    public sealed class ApiTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test and disposes it afterwards, so every test gets
        /// its own fixture and server state.
        /// </summary>
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        [Fact]
        public void Login_FillsPlayerFromTheAnswer_AndKeepsTheSavedUser()
        {
            fx.Login();

            var p = Player.Instance;
            Assert.NotEqual(0UL, p.uid);
            Assert.Equal(p.uid, GameApiBase.RegisterUserId);
            Assert.Equal("プレイヤー", p.Name);
            Assert.Equal(5, p.Lv.Value);
            Assert.Equal(6, p.Charas.Count);
            var gear = Assert.Single(p.Gears);
            Assert.True(gear._isMainGear);
            // Every part uid listed on the main gear must match one of the player's parts.
            Assert.All(gear._partsUidList, uid => Assert.Contains(p.Parts, x => x.uId == uid));
            Assert.Equal(2, gear._attachCharaCount);
            Assert.Same(gear, gear.GetAttachedChara(0)._AttachedGear);
            Assert.Equal(5, p.Items.Count);
            Assert.Equal(17, p.Facilitys.Count);
            Assert.Equal("鉄の旅団", p.Guild.name);
            Assert.Single(p.FriendPlayer);
            Assert.Equal("master", GameMaster.SqliteRemoteName);
            Assert.Equal(fx.Server.Master.Version, GameMaster.SqliteRemoteVersion);
            Assert.EndsWith("/misc/master/download?type=enc", GameApiBase.MasterSqliteUrl);

            // The second login must reuse the saved user: the uid stays the same, and the server
            // still holds only one user with that name.
            ulong first = p.uid;
            fx.Login();
            Assert.Equal(first, Player.Instance.uid);
            Assert.Single(fx.Server.State.Users, u => u.name == "プレイヤー");
        }

        [Fact]
        public void PresentReceive_AddsItsCrews_AndRemovesThePresent()
        {
            fx.Login();
            // HomeInfo runs before the present badge is read, since the test later expects the
            // receive to lower that badge by exactly one.
            fx.Await(done => GameApi.HomeInfo(_ => done(), _ => done()));
            int badge = HomeNotice.present.Value;
            List<PresentInfo> presents = null;
            fx.Await(done => GameApi.GetPresentInfo(1, 10, (list, pages) => { presents = list; done(); }, _ => done()));
            var crews = presents.Single(x => x.Chara.Count > 0);
            int charas = Player.Instance.Charas.Count;

            List<ulong> received = null;
            fx.Await(done => GameApi.PresentReceive(new List<PresentInfo> { crews }, r => { received = r; done(); }, _ => done()));

            Assert.Equal(new[] { crews.uid }, received);
            // Each Chara entry adds Count crews. For example, entries with counts 1 and 2 add
            // three crews. Their ids are looked for only among the crews appended after the old
            // count (Skip(charas)).
            Assert.Equal(charas + crews.Chara.Sum(x => x.Count), Player.Instance.Charas.Count);
            Assert.All(crews.Chara, c => Assert.Contains(Player.Instance.Charas.Skip(charas), x => x.Id == c.Id));
            Assert.Equal(badge - 1, HomeNotice.present.Value);
            fx.Await(done => GameApi.GetPresentInfo(1, 10, (list, pages) => { presents = list; done(); }, _ => done()));
            Assert.DoesNotContain(presents, x => x.uid == crews.uid);
        }

        [Fact]
        public void GuildDonate_MovesCoinFromThePlayerToTheGuild()
        {
            fx.Login();
            ulong coin = Player.Instance.Coin.Value;
            ulong guildCoin = Player.Instance.Guild.coin;

            // The same done serves as both the ok and the ng callback, because GuildDonate's
            // callbacks take no arguments.
            fx.Await(done => GameApi.GuildDonate(500, done, done));

            Assert.Equal(coin - 500, Player.Instance.Coin.Value);
            Assert.Equal(guildCoin + 500, Player.Instance.Guild.coin);
            Assert.Equal(guildCoin + 500, fx.Server.State.FindGuild(Player.Instance.guild_uid).coin);
        }

        [Fact]
        public void GuildInvites_ComeOnePerGuild_AndSearchPagesAreKeyedByPage()
        {
            fx.Login();
            // The player leaves their guild first, so guild 1's invite is listed alongside guild
            // 2's. Guild 1's name matches the guild the login gave the player.
            fx.Await(done => GameApi.GuildLeave(Player.Instance.Guild.uid, done, done));
            lock (fx.Server.Lock)
            {
                fx.Server.State.Invites.Add(new GameServerStandIn.Invite { guild_id = 1, user_id = Player.Instance.uid, message = "来て" });
                fx.Server.State.Invites.Add(new GameServerStandIn.Invite { guild_id = 2, user_id = Player.Instance.uid });
            }
            InviteGuildInfo[] invites = null;
            fx.Await(done => GameApi.GuildInviteInfo(list => { invites = list; done(); }, done));
            Assert.Equal(new[] { "鉄の旅団", "風の連合" }, invites.Select(x => x.guild.name));
            Assert.Equal("来て", invites[0].message);

            Dictionary<int, List<TUser>> pages = null;
            // An empty name and zero filters ask for page 1 with 10 per page. The answer is keyed
            // by page number, and the names are sorted because the test does not rely on their
            // order.
            fx.Await(done => GameApi.GuildInviteSearch("", 0, 0, 0, 0, 1, 10, result => { pages = result; done(); }, done));
            Assert.Equal(new[] { "はぐれ者", "見習い" }, pages[1].Select(x => x.Name).OrderBy(x => x));
        }

        [Fact]
        public void NoticeRead_LowersTheBadge_AndMarksTheNoticeRead()
        {
            fx.Login();
            fx.Await(done => GameApi.HomeInfo(_ => done(), _ => done()));
            int unread = HomeNotice.notice.Value;
            Assert.True(unread > 0);
            List<NoticeInfo> notices = null;
            fx.Await(done => GameApi.GetNoticeInfo(0, 0, list => { notices = list; done(); }, _ => done()));
            var first = notices.First(x => x.un_read == 1);

            fx.Await(done => GameApi.NoticeRead(first.uid, done, _ => done()));

            Assert.Equal(unread - 1, HomeNotice.notice.Value);
            fx.Await(done => GameApi.GetNoticeInfo(0, 0, list => { notices = list; done(); }, _ => done()));
            Assert.Equal(0, notices.Single(x => x.uid == first.uid).un_read);
        }

        [Fact]
        public void ServerError_ReachesNg()
        {
            fx.Login();
            bool ok = false;
            string error = null;

            // The ok callback must not run, and the ng callback receives the server's message text
            // as the error.
            fx.Await(done => GameApi.NoticeRead(987654, () => { ok = true; done(); }, e => { error = e; done(); }));

            Assert.False(ok);
            Assert.Equal("お知らせがありません", error);
            bool donateFailed = false;
            ulong coin = Player.Instance.Coin.Value;
            // Donating one coin more than the player holds must fail and must leave the player's
            // coin unchanged.
            fx.Await(done => GameApi.GuildDonate((int)coin + 1, done, () => { donateFailed = true; done(); }));
            Assert.True(donateFailed);
            Assert.Equal(coin, Player.Instance.Coin.Value);

            // A join without approval whose follow-up guild lookup fails ends in the error as well.
            fx.Await(done => GameApi.GuildLeave(Player.Instance.guild_uid, done, done));
            GameApi.TGuildDetail guild = null;
            fx.Await(done => GameApi.GuildInfo(1, g => { guild = g; done(); }, done));
            // The route is replaced only after GuildInfo has already fetched the guild. As a
            // result, only the join's follow-up guild lookup hits the throwing handler.
            fx.Server.Route("/api/guild/info", (u, b) => throw new GameServerStandIn.ApiError(7003, "連合がありません"));
            bool joinFailed = false;
            fx.Await(done => GameApi.GuildSendJoinRequest(guild, done, () => { joinFailed = true; done(); }));
            Assert.True(joinFailed);
        }
    }
}
