/*
 * Runs quest battles on the frame loop and checks them against the in-process server's records and
 * against the damage formulas. StartBattle boots to the home, sets the quest and the main gear
 * alone on Player.Battle, pushes the battle scene and waits until the manager runs. Each test then
 * steps frames with Host and reads the manager's wave, enemy and player state, taking
 * fx.Server.Lock before it reads the server's user. The damage test calls the static calculators
 * directly and opens no scene.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The quest battle, started as the quest detail starts it: the quest and gear chosen
    /// on Player.Battle, then VGQuestTPSManager.PushSceneToQuestTPS; it runs on the frame loop.
    /// </summary>
    public sealed class QuestBattleTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        /// <summary>
        /// The server's record of the logged-in player, looked up by uid; the tests read it inside
        /// lock (fx.Server.Lock).
        /// </summary>
        GameServerStandIn.User ServerUser { get { return fx.Server.State.FindUser(Player.Instance.uid); } }

        /// <summary>
        /// Half a second of frames after the click gets past the 0.3 s block that a tap puts on
        /// every button, so the next tap registers.
        /// </summary>
        static void Tap(UnityEngine.UI.Button aButton)
        {
            Host.Click(aButton.gameObject);
            Host.RunFor(0.5f);
        }

        VGQuestTPSManager StartBattle(int aQuestId)
        {
            GameFixture.StartToHome();
            Player.Instance.Battle.SelectedQuestId = aQuestId;
            // Only the first of the three gear slots is filled; the other two are 0.
            Player.Instance.Battle.BattleGears = new ulong[] { Player.Instance.main_gear.uId, 0, 0 };
            VGQuestTPSManager.PushSceneToQuestTPS();
            // run turns true once the battle is under way; 20 s of frames bound the wait.
            Assert.True(Host.RunUntil(() => VGQuestTPSManager.i != null && VGQuestTPSManager.i.run, 20f), "the battle did not start");
            return VGQuestTPSManager.i;
        }

        [Fact]
        public void OneWaveQuest_IsWon_OnTheFrameLoop_AndTheServerRecordsTheClear()
        {
            int stamina;
            // The template's stamina is read before the start, because the logged-in player is
            // made from the template.
            lock (fx.Server.Lock) { stamina = fx.Server.State.Template.user.stamina; }
            VGQuestTPSManager mgr = StartBattle(1);
            // The seed gear's two riders bring skills 1 and 2; its three empty seats have none.
            Assert.Equal(new[] { 1, 2, 0, 0, 0 }, mgr._player._effectIDs);
            // Quest 1 costs 5: with template stamina s, the server's user holds s - 5 once the
            // battle runs.
            lock (fx.Server.Lock) { Assert.Equal(stamina - 5, ServerUser.stamina); }
            Assert.Equal(1, mgr._waveMgr._maxWaveCount);
            Assert.Equal(2, mgr._enemyGenerator.GetEnemyInfoLength());

            // Waits for any exit from the battle state, then requires that it was the clear and
            // not a loss.
            Assert.True(Host.RunUntil(() => !mgr.IsCheckBattleState(VGQuestTPSManager.State.battle), 60f), "the battle did not end");
            Assert.True(mgr.IsCheckBattleState(VGQuestTPSManager.State.stage_clear));
            Assert.All(mgr._enemyGenerator._laneEnemyInfo, e => Assert.True(e.IsDead));
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestBattleResult", 30f), "the result did not open");
            lock (fx.Server.Lock)
            {
                var clear = ServerUser.quests.Single(c => c.id == 1);
                // The server keeps the manager's float clear time cut to an int: 42.7 s is stored
                // as 42.
                Assert.Equal((int)mgr._clearTime, clear.clear_time);
                // No battle record is left open on the server after the clear is reported.
                Assert.Empty(ServerUser.battles);
            }
        }
    
        [Fact]
        public void StageTimer_DisabledAndEnabledAgain_TimesOutOnce()
        {
            StageTimer timer = StartBattle(1)._stageTimer;
            int timeOuts = 0;
            timer.OnTimeOut += () => timeOuts++;
            // Enabled again (as the battle's start does), it counts down afresh and times out once.
            timer.limit_time = 0.5f;
            // Turning the component off and on runs its OnDisable and OnEnable, which restart the
            // 0.5 s countdown; one second of frames is enough for one time-out and not two.
            timer.enabled = false;
            timer.enabled = true;
            Host.RunFor(1f);
            Assert.Equal(1, timeOuts);
        }

        [Fact]
        public void DebugHpToOne_ThenAHit_LosesTheBattle_AndTheServerRecordsNoClear()
        {
            VGQuestTPSManager mgr = StartBattle(1);
            // The debug dead button drops the player's hp to 1 or less, so the enemies' next hit
            // ends the battle.
            Tap(mgr._debugMgr._btnDead);
            Assert.InRange(mgr._player.status._hp.Value, 0, 1);

            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestBattleResult", 60f), "the battle did not end in the result");
            Assert.True(mgr.IsCheckBattleState(VGQuestTPSManager.State.game_over));
            Assert.Equal(0, mgr._player.status._hp.Value);
            lock (fx.Server.Lock)
            {
                // A loss writes neither a clear nor an open battle on the server.
                Assert.Empty(ServerUser.quests);
                Assert.Empty(ServerUser.battles);
            }
        }

        [Fact]
        public void Hud_PanelTapTargets_PauseStops_AndDebugNextWaveAdvancesToTheWin()
        {
            VGQuestTPSManager mgr = StartBattle(2);
            // Quest 2's first wave brings two enemies, one panel each.
            var views = mgr._panelMan._enemyTeamPanel._viewrs;
            Assert.Equal(2, views.Count);
            // Tapping the second panel sets target number 2: targets count from 1 while panels and
            // lanes count from 0.
            Tap(views[1].GetComponent<VGQuestBattlePanelView>()._btnIcon);
            Assert.Equal(2, mgr._enemyGenerator._targetNum.Value);
            Host.RunFor(3f);
            // After 3 s only the tapped enemy has lost hp; the other is still at its max.
            Assert.True(mgr._enemyGenerator._laneEnemyInfo[1]._status.hp.Value < mgr._enemyGenerator._laneEnemyInfo[1]._status.maxHp, "the tapped enemy was not shot");
            Assert.Equal(mgr._enemyGenerator._laneEnemyInfo[0]._status.maxHp, mgr._enemyGenerator._laneEnemyInfo[0]._status.hp.Value);

            Tap(mgr._pauseButton);
            Assert.False(mgr.run);
            // Both sides' hp are taken at the pause, to compare after the long wait.
            int enemyHp = mgr._enemyGenerator._laneEnemyInfo[1]._status.hp.Value;
            int playerHp = mgr._player.status._hp.Value;
            // Paused past the enemies' escape (15 s) and the stage timer (50 s), the battle stays as it is.
            Host.RunFor(50f);
            Assert.True(mgr.IsCheckBattleState(VGQuestTPSManager.State.battle));
            Assert.Equal(1, mgr._waveMgr._waveCount);
            Assert.Equal(enemyHp, mgr._enemyGenerator._laneEnemyInfo[1]._status.hp.Value);
            Assert.Equal(playerHp, mgr._player.status._hp.Value);
            Tap(mgr._pauseButton);
            Assert.True(mgr.run);

            // The debug button moves to wave 2, again with two enemies; a second tap past the last
            // wave clears the stage.
            Tap(mgr._debugMgr._btnNextWave);
            Assert.Equal(2, mgr._waveMgr._waveCount);
            Assert.Equal(2, mgr._enemyGenerator.GetEnemyInfoLength());
            Tap(mgr._debugMgr._btnNextWave);
            Assert.True(mgr.IsCheckBattleState(VGQuestTPSManager.State.stage_clear));
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestBattleResult", 30f), "the battle did not end in the result");
            lock (fx.Server.Lock)
            {
                // Exactly one clear is recorded for quest 2.
                Assert.Single(ServerUser.quests, c => c.id == 2);
            }
        }

        [Fact]
        public void Damage_Attribute_HitAndCrit_AsTheCalcComputesThem()
        {
            // Fire (0) beats wind (2), wind beats water (1), water beats fire; light and dark beat each other.
            Assert.Equal(2, VGQuestAttributeMagnification.AttributeCalc(Def.Enum.Attribute.Fire, Def.Enum.Attribute.Wind));
            // AttributeCalc gives 2 for an advantage and 1 otherwise, both for a disadvantage and
            // for the same attribute.
            Assert.Equal(1, VGQuestAttributeMagnification.AttributeCalc(Def.Enum.Attribute.Fire, Def.Enum.Attribute.Water));
            Assert.Equal(1, VGQuestAttributeMagnification.AttributeCalc(Def.Enum.Attribute.Fire, Def.Enum.Attribute.Fire));
            Assert.True(VGQuestAttributeMagnification.IsWeak(Def.Enum.Attribute.Light, Def.Enum.Attribute.Dark));
            Assert.False(VGQuestAttributeMagnification.IsWeak(Def.Enum.Attribute.Water, Def.Enum.Attribute.Wind));

            // Power 10000 at level 1 with correction 100 multiplies the attack by 11: attack 9000 against
            // defence 30 and agility 50 does 115, a weak attribute (2) 118, defence 3000 only 12.
            Assert.Equal(115, VGQuestDamagecalc.BulletCalc(9000, 1, 100, 1, 1, 1, 1, 1, false, 30, 50, 10, 50, 10, 10000, 1, 100));
            // Only the fourth argument differs from the first call: attribute factor 2 lifts 115
            // to 118, little next to the base.
            Assert.Equal(118, VGQuestDamagecalc.BulletCalc(9000, 1, 100, 2, 1, 1, 1, 1, false, 30, 50, 10, 50, 10, 10000, 1, 100));
            // Defence is the tenth argument: raised from 30 to 3000 it cuts 115 down to 12.
            Assert.Equal(12, VGQuestDamagecalc.BulletCalc(9000, 1, 100, 1, 1, 1, 1, 1, false, 3000, 50, 10, 50, 10, 10000, 1, 100));
            // Attack 10 against defence 900 with power 1000 and correction 0 still does 1.
            Assert.Equal(1, VGQuestDamagecalc.BulletCalc(10, 1, 100, 1, 1, 1, 1, 1, false, 900, 50, 10, 50, 10, 1000, 1, 0));
            // Healing takes the level as the bullet does: constitution 750 at power 10000 heals 750 * 11 / 375 + 1.
            Assert.Equal(23, VGQuestDamagecalc.Recovery(750, 100, 1, 1, 1, 10, 50, 10, 10000, 1, 100));

            // A chain of 5 gives a factor of 1.5, compared to three decimals.
            Assert.Equal(1.5f, VGQuestDamagecalc.ChainBonus(5), 3);
            Assert.Equal(1, VGQuestDamagecalc.GetHit(50, 100));
            // A much faster gear always hits; luck 1 against 1 crits about 50 times in 200.
            Assert.True(Enumerable.Range(0, 50).All(_ => VGQuestDamagecalc.Hitpercent(1000, 1, 10, 1)));
            // 400 to 600 around 500, a quarter of 2000 rolls, leaves room for chance.
            int crits = Enumerable.Range(0, 2000).Count(_ => VGQuestDamagecalc.Critical(1, 1, 1, 1));
            Assert.InRange(crits, 400, 600);
        }
    
        [Fact]
        public void ThreeWaveQuest_GoesWaveByWave_ToTheBossAndTheWin()
        {
            VGQuestTPSManager mgr = StartBattle(3);
            // Quest 3 has three waves, and the boss flag is off until the last.
            Assert.Equal(3, mgr._waveMgr._maxWaveCount);
            Assert.Equal(1, mgr._waveMgr._waveCount);
            Assert.False(mgr._enemyGenerator.Bossflag);
            // The waves advance as the enemies fall, with no input; each wait is bounded by 40 s
            // of frames.
            Assert.True(Host.RunUntil(() => mgr._waveMgr._waveCount == 2, 40f), "the second wave did not come");
            Assert.Equal(2, mgr._enemyGenerator.GetEnemyInfoLength());
            Assert.True(Host.RunUntil(() => mgr._waveMgr._waveCount == 3, 40f), "the boss wave did not come");
            Assert.True(mgr._enemyGenerator.Bossflag);
            Assert.True(mgr._bossHp.activeSelf);
            // The boss wave holds exactly one enemy, of the boss type.
            var boss = mgr._enemyGenerator._laneEnemyInfo.Single();
            Assert.IsType<VGQuestBossEnemy>(boss);
            Assert.True(Host.RunUntil(() => !mgr.IsCheckBattleState(VGQuestTPSManager.State.battle), 60f), "the battle did not end");
            // On a loss the message gives the clear time and the boss's hp left.
            Assert.True(mgr.IsCheckBattleState(VGQuestTPSManager.State.stage_clear), "lost at " + mgr._clearTime + " boss hp " + boss._status.hp.Value);
            Assert.True(boss.IsDead);
            // The damage counted against the boss reaches at least its starting hp; the last hit
            // can take it past.
            Assert.True(mgr.DamaeGivenToBoss >= boss._originHP);
        }
    }
}
