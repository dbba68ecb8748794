using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The quest battle (J41, J42), started as the quest detail starts it: the quest and gear chosen
    /// on Player.Battle, then VGQuestTPSManager.PushSceneToQuestTPS; it runs on the frame loop.
    /// </summary>
    public sealed class QuestBattleTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        GameServerStandIn.User ServerUser { get { return fx.Server.State.FindUser(Player.Instance.uid); } }

        VGQuestTPSManager StartBattle(int aQuestId)
        {
            Start.Boot();
            Assert.True(Host.RunUntil(() => Home.Instance != null && SceneMan.i._currentSceneName == "HomeNew", 60f), "the start did not reach HomeNew");
            Player.Instance.Battle.SelectedQuestId = aQuestId;
            Player.Instance.Battle.BattleGears = new ulong[] { Player.Instance.main_gear.uId, 0, 0 };
            VGQuestTPSManager.PushSceneToQuestTPS();
            Assert.True(Host.RunUntil(() => VGQuestTPSManager.i != null && VGQuestTPSManager.i.IsCheckBattleState(VGQuestTPSManager.State.battle), 20f), "the battle did not start");
            return VGQuestTPSManager.i;
        }

        [Fact]
        public void OneWaveQuest_IsWon_OnTheFrameLoop_AndTheServerRecordsTheClear()
        {
            int stamina;
            lock (fx.Server.Lock) { stamina = fx.Server.State.Template.user.stamina; }
            VGQuestTPSManager mgr = StartBattle(1);
            lock (fx.Server.Lock) { Assert.Equal(stamina - 5, ServerUser.stamina); }
            Assert.Equal(1, mgr._waveMgr._maxWaveCount);
            Assert.Equal(2, mgr._enemyGenerator.GetEnemyInfoLength());

            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestBattleResult", 180f), "the battle did not end in the result");
            Assert.True(mgr._clearTime > 0);
            lock (fx.Server.Lock)
            {
                var clear = ServerUser.quest_clears.Single(c => c.quest_id == 1);
                Assert.Equal(1, clear.clear_count);
                Assert.Equal(mgr._clearTime, clear.best_time, 2);
                Assert.Empty(ServerUser.battles);
            }
        }
    }
}
