/*
 * Drives the raid quest, id 6, through the fixture's server and the client scenes. Battles are run
 * either in the quest battle scene or directly through GameApi.QuestSingleStart and
 * QuestSingleResult, and the quest list is then refreshed to read the raid's state. The boss
 * starts at 120 HP: 70 is left after one 50-damage battle and 20 after two. Each test starts at
 * home, selects quest 6 with the main gear in the first slot, and reads server coins under
 * fx.Server.Lock to compare them with the client. The server clock offset is shared between tests,
 * so Dispose resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Raids: a raid quest's battle opens a raid on the server with the boss's HP; the battles'
    /// damage comes off it; a finished raid shows on the quest list (QuestInfo.raid_reward_id) and its
    /// reward is claimed with GameApi.RaidReward, as MapPoint's raid icon does.
    /// </summary>
    public sealed class RaidTests : IDisposable
    {
        /// <summary>
        /// The quest whose battles open a raid; every test selects it and looks it up in the quest
        /// list.
        /// </summary>
        const int RaidQuestId = 6;
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            // ClockOffset is set on the type rather than on this fixture's server, so a shifted
            // clock would carry into the next test; it goes back to 0 before the fixture is
            // disposed.
            GameServerStandIn.State.ClockOffset = 0;
            fx.Dispose();
        }

        /// <summary>
        /// The server's record of the logged-in player, found by uid; callers read it under
        /// fx.Server.Lock.
        /// </summary>
        GameServerStandIn.User ServerUser { get { return fx.Server.State.FindUser(Player.Instance.uid); } }

        ulong ServerCoin()
        {
            // Reads under fx.Server.Lock, as every server-state read in these tests does.
            lock (fx.Server.Lock) { return ServerUser.mny_coin; }
        }

        QuestInfo RaidQuestInfo()
        {
            // Both callbacks call done, so the wait ends whether the list request succeeds or
            // fails; a failure then surfaces as stale data in the lookup below.
            fx.Await(done => GameApi.QuestClearlist(_ => done(), _ => done()));
            // Single throws unless exactly one entry has the raid quest's id.
            return Player.Instance.QuestsInfos.Single(x => x.id == RaidQuestId);
        }

        [Fact]
        public void WonRaid_PaysItsRewardOnce()
        {
            GameFixture.StartToHome();
            Player.Instance.Battle.SelectedQuestId = RaidQuestId;
            Player.Instance.Battle.BattleGears = new ulong[] { Player.Instance.main_gear.uId, 0, 0 };
            VGQuestTPSManager.PushSceneToQuestTPS();
            // The battle plays itself out. The result scene opening within the 90 limit, together
            // with hp 0 below, shows that the raid was won in one battle.
            Assert.True(Host.RunUntil(() => VGQuestTPSManager.i != null && VGQuestTPSManager.i.run, 20f), "the battle did not start");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestBattleResult", 90f), "the result did not open");

            QuestInfo info = RaidQuestInfo();
            // The raid is finished, so raidData is gone and the quest carries a reward id with
            // raid_is_reward set.
            Assert.NotEqual(0, info.raid_reward_id);
            Assert.True(info.raid_is_reward);
            Assert.Null(info.raidData);

            ulong coin = ServerCoin();
            BattleResultData result = null;
            // Claiming the reward returns the raid's result: hp 0, and this player's helper row
            // with at least the boss's 120 HP of damage.
            fx.Await(done => GameApi.RaidReward(info.id, info.raid_reward_id, r => { result = r; done(); }));
            // A won raid pays 500 coins, and the client's coin is updated to match the server's.
            Assert.Equal(coin + 500, ServerCoin());
            Assert.Equal(Player.Instance.Coin.Value, ServerCoin());
            Assert.Equal(0, result.raidresult.raidData.hp);
            Assert.True(result.raidresult.helpers.Single(h => h.user.uid == Player.Instance.uid).damage >= 120);
            // After the claim, the quest list no longer offers a reward.
            Assert.Equal(0, RaidQuestInfo().raid_reward_id);

            BattleResultData again = null;
            // Called without fx.Await because only a success callback is given and it must never
            // fire; RunFor gives the second claim time to come back before the checks that nothing
            // was paid.
            GameApi.RaidReward(info.id, info.raid_reward_id, r => again = r);
            Host.RunFor(2f);
            Assert.Null(again);
            Assert.Equal(coin + 500, ServerCoin());
        }

        /// <summary>
        /// The boss's HP is shared: a lost battle's damage stays off it and the next battle joins the
        /// same raid; a raid whose time runs out with HP left is lost and pays no coins, and its result
        /// (ResultRaid) shows the HP left.
        /// </summary>
        [Fact]
        public void RaidHp_IsShared_AndARaidOutOfTimeIsLost()
        {
            GameFixture.StartToHome();
            Player.Instance.Battle.SelectedQuestId = RaidQuestId;
            Player.Instance.Battle.BattleGears = new ulong[] { Player.Instance.main_gear.uId, 0, 0 };
            // Two attackers deal 30 + 20 = 50 damage per battle.
            var hit = new List<Character_damage> { new Character_damage { uid = 1, damage = 30 }, new Character_damage { uid = 2, damage = 20 } };
            // Two battles: 120 - 2 * 50 leaves the 20 HP checked below, which shows that the
            // second battle hit the same raid.
            for (int i = 0; i < 2; i++)
            {
                // CurrentBattleId, passed to QuestSingleResult on the next line, is read only
                // after the start has completed.
                fx.Await(done => GameApi.QuestSingleStart(done, _ => done()));
                fx.Await(done => GameApi.QuestSingleResult(Player.Instance.Battle.CurrentBattleId, 0, 0, null, hit, 10f, _ => done(), _ => done()));
            }
            QuestInfo info = RaidQuestInfo();
            Assert.Equal(20, info.raidData.hp);
            // The player who opened the raid is its requester.
            Assert.Equal(Player.Instance.uid, info.raidData.requester.uid);
            RaidQuest.RaidBoardData board = null;
            // The board lists exactly this live raid, and a live raid has no reward to claim yet.
            fx.Await(done => GameApi.RaidInfo(RaidQuestId, "", "", 0, 0, 0, 1, b => { board = b; done(); }));
            Assert.Equal(info.raidData.id, board.datas.Single().id);
            Assert.Equal(0, info.raid_reward_id);

            // Moves the server clock forward by 135 * 60 + 1 = 8101, one past 8100, so the raid
            // just opened is out of time with 20 HP left.
            GameServerStandIn.State.ClockOffset = 135 * 60 + 1;
            info = RaidQuestInfo();
            // A timed-out raid has no live data and no reward flag, but it keeps a reward id so
            // its result can still be fetched.
            Assert.Null(info.raidData);
            Assert.False(info.raid_is_reward);
            Assert.NotEqual(0, info.raid_reward_id);
            ulong coin = ServerCoin();
            BattleResultData result = null;
            fx.Await(done => GameApi.RaidReward(info.id, info.raid_reward_id, r => { result = r; done(); }));
            // The only helper is this player, with both battles' damage: 2 * 50 = 100.
            Assert.Equal(100, result.raidresult.helpers.Single().damage);
            Assert.Equal(coin, ServerCoin());
            // As MapPoint's raid icon goes on: the area map hands the result to the result scene.
            result.resultType = BattleResultData.BattleResultType.raid_lose;
            SceneMan.Push("QuestSelect", result, true, true);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestBattleResult", 30f), "the result did not open");
            ResultRaid raidView = null;
            Assert.True(Host.RunUntil(() => (raidView = (ResultRaid)UnityEngine.Object.FindObjectOfType(typeof(ResultRaid))) != null && raidView.gameObject.activeInHierarchy, 10f), "no raid result");
            // The filter on (Clone) picks the row created for this result; Single fails if there
            // are none or several.
            Assert.Equal("HP 20", raidView.GetComponentsInChildren<RaidCellView>().Single(c => c.name.EndsWith("(Clone)")).txtHp.text);
            fx.Await(done => GameApi.RaidInfo(RaidQuestId, "", "", 0, 0, 0, 1, b => { board = b; done(); }));
            // Once timed out, the raid is off the board.
            Assert.Empty(board.datas);
        }

        /// <summary>
        /// The board ("raidinfo" on the area map) lists the live raids with their HP left; a sort
        /// button searches again; a row's sally opens the raid quest's detail.
        /// </summary>
        [Fact]
        public void RaidBoard_ListsTheLiveRaids_AndSallyOpensTheQuest()
        {
            GameFixture.StartToHome();
            Player.Instance.Battle.SelectedQuestId = RaidQuestId;
            Player.Instance.Battle.BattleGears = new ulong[] { Player.Instance.main_gear.uId, 0, 0 };
            // One battle of 50 damage leaves 120 - 50 = 70 HP, which the board row shows.
            var hit = new List<Character_damage> { new Character_damage { uid = 1, damage = 50 } };
            fx.Await(done => GameApi.QuestSingleStart(done, _ => done()));
            fx.Await(done => GameApi.QuestSingleResult(Player.Instance.Battle.CurrentBattleId, 0, 0, null, hit, 10f, _ => done(), _ => done()));

            // The raidinfo argument makes the area map open with the board shown.
            SceneMan.Push("QuestSelect", "raidinfo");
            Assert.True(Host.RunUntil(() => QuestSelectScenePresenter.i != null && QuestSelectScenePresenter.i.raidBoard.gameObject.activeSelf, 30f), "the board did not open");
            RaidBoardPopUpContent board = QuestSelectScenePresenter.i.raidBoard;
            // The board fills after it opens, so the test waits for its single row.
            Assert.True(Host.RunUntil(() => board.content.childCount == 1, 10f), "no raid row");
            RaidCellView row = board.content.GetChild(0).GetComponent<RaidCellView>();
            Assert.Equal("HP 70", row.txtHp.text);
            // The sort label the board starts with, before any sort is picked.
            Assert.Equal("ソート > HP昇順", board.txtSort.text);

            Host.RunFor(2f);
            Host.Click(board.btnSearch.gameObject);
            Host.RunFor(0.5f);
            // Picking the second time sort changes the label and sets the HP sort to none, so only
            // one sort applies.
            Host.Click(board.searchPop.btnTimeSorts[1].gameObject);
            Assert.True(Host.RunUntil(() => board.txtSort.text == "ソート > 残り時間降順", 10f), board.txtSort.text);
            Assert.Equal(RaidQuest.SearchHp.none, board.searchPop.hp_sort);

            // Taken from the first row after the new search.
            var sally = board.content.GetChild(0).GetComponent<RaidCellView>().btnSally;
            Host.RunFor(0.5f);
            Host.Click(sally.gameObject);
            Host.RunFor(0.5f);
            QuestInfoPopUpContent detail = QuestSelectScenePresenter.i.m_detaile;
            // The sally sets the selected area to 2 before the raid quest's detail opens.
            Assert.Equal(2, Player.Instance.Battle.SelectedAreaId);
            Assert.True(Host.RunUntil(() => detail.gameObject.activeSelf && detail.GetQuest() != null && detail.GetQuest().id == RaidQuestId, 5f), "the quest detail did not open");
        }
    }
}
