/*
 * Walks the quest screens as the game opens them: the world map and its areas, the area map's
 * points and quest detail, expeditions, battle skip, the event tower's floors and the GvG map,
 * each checked against the in-process server's records. StartLoggedIn adds a second gear and a
 * quest 1 clear to the server's template, loads the Manager scene, logs in and downloads the
 * master; OpenArea, OpenDetail and TapPopUp then drive the scenes by clicks and frames. Tests
 * change the server's user under its lock, and Dispose puts the server clock back and removes the
 * reminders of expeditions still on the player's list before the fixture goes.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quests: the world map, the area map, the quest detail with start and expedition,
    /// and the event tower, as Play opens them.
    /// </summary>
    public sealed class QuestTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            // The expedition test moves the server's clock 601 s ahead; the offset is static, so
            // it goes back to 0 before the next test.
            GameServerStandIn.State.ClockOffset = 0;
            // An expedition left out keeps its reminder in the managers' (static) list.
            foreach (ExpeditionInfo e in Player.Instance.ExpeditionInfos)
            {
                ManagerPresenter.i.RemoveExpeditionLocalPush(e.quest.name);
            }
            fx.Dispose();
        }

        /// <summary>
        /// Reads an instance field by name, public or not, for the presenters' fields the tests
        /// cannot reach otherwise; a wrong name makes GetField return null and the call throw a
        /// NullReferenceException.
        /// </summary>
        static T Field<T>(object aTarget, string aName)
        {
            return (T)aTarget.GetType().GetField(aName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(aTarget);
        }

        /// <summary>
        /// Read and change it inside fx.Server.Lock; changes made here after the login reach the
        /// client only when a call asks the server again.
        /// </summary>
        GameServerStandIn.User ServerUser { get { return fx.Server.State.FindUser(Player.Instance.uid); } }

        // The managers' scene as Play loads it, the player logged in with the master. The new player
        // has won quest 1 (one mission of three) and holds a second gear (the one the factory builds from the seed's parts) with a crew, for
        // expeditions; the gear-change tutorial (shown once a player has two gears) is taken as seen.
        void StartLoggedIn()
        {
            lock (fx.Server.Lock)
            {
                // These go into the template before the login, which makes the player from it:
                // gear 105 with rider 2, and quest 1 won in 95 s with the first of its three
                // missions.
                fx.Server.State.Template.gears.Add(new GameServerStandIn.SeedGear { id = 105, riders = { 2 } });
                fx.Server.State.Template.user.quests.Add(new GameServerStandIn.QuestClear { id = 1, mission_clear = new[] { true, false, false }, clear_time = 95 });
            }
            Start.FillScenes();
            SceneManager.LoadScene("Manager");
            fx.Login();
            // The master must be in before any map opens; Await steps frames until the download's
            // callback runs.
            fx.Await(done => MasterMan.i.DownLoadMasterSqlite(done));
            TutorialMan._finishedIndividualTutorialList.Add(TutorialMan.IndividualTutorialType.GearChangeButton);
        }

        QuestMapScenePresenter OpenWorldMap()
        {
            // MapState.Normal opens the area map of the world; pushed with no state, as in the GvG
            // test, the same scene opens in GvG mode.
            SceneMan.Push("QuestMap", QuestMapScenePresenter.MapState.Normal);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestMap" && QuestMapScenePresenter.i != null, GameFixture.MaxSeconds));
            Host.RunFor(1f);
            return QuestMapScenePresenter.i;
        }

        QuestSelectScenePresenter OpenArea(int aAreaId)
        {
            // The scene reads the area from Player.Battle when it starts, so it is set before the
            // push.
            Player.Instance.Battle.SelectedAreaId = aAreaId;
            SceneMan.Push("QuestSelect");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestSelect" && QuestSelectScenePresenter.i != null && QuestSelectScenePresenter.i.mapArea != null, GameFixture.MaxSeconds));
            // The reveal of newly opened points takes about a second each.
            Host.RunFor(3f);
            return QuestSelectScenePresenter.i;
        }

        static MapPoint Point(int aQuestId)
        {
            // First throws when the open area has no point for that quest.
            return QuestSelectScenePresenter.i.mapArea.mapPoints.First(p => p.quest.id == aQuestId);
        }

        static QuestInfoPopUpContent OpenDetail(int aQuestId)
        {
            Host.Click(Point(aQuestId).btnObj.gameObject);
            // The scene keeps one detail popup and reuses it for every point, so the wait checks
            // that it shows the quest just tapped and not an earlier one.
            QuestInfoPopUpContent detail = QuestSelectScenePresenter.i.m_detaile;
            Assert.True(Host.RunUntil(() => detail.gameObject.activeSelf && detail.GetQuest() != null && detail.GetQuest().id == aQuestId, 5f), "the quest detail did not open");
            Host.RunFor(0.5f);
            return detail;
        }

        static string PopUps()
        {
            // Joins every text of every listed popup, oldest first, for Contains checks and
            // failure messages; entries that Unity has destroyed compare equal to null and are
            // skipped.
            return string.Join("\n", PopUpMan.i._popUpList.Where(p => p != null).SelectMany(p => p.GetComponentsInChildren<Text>()).Select(t => t.text));
        }

        // Taps the button of that label on the newest popup that has one.
        static void TapPopUp(string aLabel)
        {
            // Reversed, the newest popup is searched first, so a label on an older popup and a
            // newer one hits the newer.
            foreach (PopUpBase pop in PopUpMan.i._popUpList.Where(p => p != null).Reverse())
            {
                // A button matches when its first Text child equals the label exactly.
                Button b = pop.GetComponentsInChildren<Button>().FirstOrDefault(x => x.GetComponentInChildren<Text>() != null && x.GetComponentInChildren<Text>().text == aLabel);
                if (b != null)
                {
                    Host.Click(b.gameObject);
                    Host.RunFor(1f);
                    return;
                }
            }
            // The message lists the open popups' texts, to show what was there instead.
            Assert.Fail("no popup button " + aLabel + " in\n" + PopUps());
        }

        [Fact]
        public void WorldMap_OpensTheFirstArea_NotALockedOne()
        {
            StartLoggedIn();
            // A player who has cleared nothing: quest 1 is released.
            lock (fx.Server.Lock)
            {
                // Only the server's copy is cleared; the template and the client's login state
                // were set before.
                ServerUser.quests.Clear();
            }
            var map = OpenWorldMap();
            Assert.Equal(new[] { 1 }, Player.Instance.OpenArea);
            // One cell per area in order: index 0 is area 1 and index 1 area 2.
            var cells = Field<QuestMapCell[]>(map, "mapCells");
            Assert.Equal("はじまりの荒野", cells[0].txtName.text);
            Assert.True(cells[0].btnSortie.gameObject.activeSelf);
            // An open area shows its sortie button and hides its outline; a locked one is the
            // reverse.
            Assert.False(cells[0].prefabOutLine.activeSelf);
            Assert.False(cells[1].btnSortie.gameObject.activeSelf);
            Assert.True(cells[1].prefabOutLine.activeSelf);

            Host.Click(cells[0].btnSortie.gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestSelect", 5f), "the area did not open");
            Assert.Equal(1, Player.Instance.Battle.SelectedAreaId);
        }

        [Fact]
        public void ClearingTheLastQuestOfAnArea_OpensTheNext_AndTheMapPlaysItsUnlock()
        {
            StartLoggedIn();
            lock (fx.Server.Lock)
            {
                // The clear added on the server reaches the client only through QuestClearlist,
                // whose two callbacks both end the wait.
                ServerUser.quests.Add(new GameServerStandIn.QuestClear { id = 2 });
            }
            fx.Await(done => GameApi.QuestClearlist(_ => done(), _ => done()));
            // Quests 1 and 2 are cleared and still only area 1 is open, as quest 2 is not the
            // area's last.
            Assert.Equal(new[] { 1 }, Player.Instance.OpenArea);
            Assert.Equal(new[] { 1, 2 }, Player.Instance.ClearQuests);

            // Quest 3 opens quest 4, the first of area 2; the result scene names the area new.
            lock (fx.Server.Lock)
            {
                ServerUser.quests.Add(new GameServerStandIn.QuestClear { id = 3 });
            }
            // The id is added by hand as the result scene would add it; the map plays the unlock
            // for each id and empties the list, which the wait below checks.
            Player.Instance.Battle.NewOpenAreaIds.Add(2);
            var map = OpenWorldMap();
            Assert.Equal(new[] { 1, 2 }, Player.Instance.OpenArea);
            var cells = Field<QuestMapCell[]>(map, "mapCells");
            Assert.True(cells[1].btnSortie.gameObject.activeSelf);
            // The new-area animation takes area 2's name into its loaded prefab's text_AreaName.
            Assert.Equal("港町の跡", Field<PrefabLoader>(map, "_AniNewArea")._GoLoaded.transform.FindChildRecursively("text_AreaName").GetComponent<Text>().text);
            Assert.True(Host.RunUntil(() => Player.Instance.Battle.NewOpenAreaIds.Count == 0 && cells[1].prefabOutLine.GetComponentInChildren<Animation>(true).isPlaying, 5f), "the unlock did not play");

            // On area 2's map quest 4 is open: its neighbour quest 3 (area 1) is cleared.
            OpenArea(2);
            Assert.Equal(PointStatusType.Try, Point(4).Status);
            Assert.Equal(PointStatusType.Lock, Point(6).Status);
        }

        [Fact]
        public void AreaMap_MarksClearedOpenAndLockedPoints_AndOpensTheDetailOfAnOpenOne()
        {
            StartLoggedIn();
            OpenArea(1);
            // UnLock marks a cleared point, Try the open one not yet cleared, Lock the rest: quest
            // 1 is cleared, 2 follows it, 3 is closed.
            Assert.Equal(PointStatusType.UnLock, Point(1).Status);
            Assert.Equal(PointStatusType.Try, Point(2).Status);
            Assert.Equal(PointStatusType.Lock, Point(3).Status);
            // Three stars a point; those above the missions cleared (1 of 3) are dimmed.
            var stars = Point(1).txtName.GetComponentsInChildren<Image>().Where(x => x.name.StartsWith("imgMissionClearIcon")).ToList();
            Assert.Equal(3, stars.Count);
            // The seed's missions for quest 1 are true, false, false: one star lit and two in the
            // mission-disable colour.
            Assert.Equal(2, stars.Count(x => x.color == Point(1).MissionDisableColor));

            // A locked point does nothing.
            Host.Click(Point(3).btnObj.gameObject);
            Host.RunFor(1f);
            Assert.False(QuestSelectScenePresenter.i.m_detaile.gameObject.activeSelf);

            var detail = OpenDetail(2);
            Assert.Equal("砂の谷", detail.m_txt_stage_name.text);
            Assert.Equal("はじまりの荒野", detail.m_txt_stage_area.text);
            Assert.Equal("6", detail.m_txt_stage_cost.text);
            // Each reward is followed by a newline, the last one included.
            Assert.Equal("歯車\nバベルの鍵\n", detail.m_txt_stage_reward[0].text);
            // Quest 2 has no clear, so none of its 3 missions is done.
            Assert.Equal("進捗　0/3", detail.m_txt_stage_achievement.text);
        }

        [Fact]
        public void DetailScenarioReplay_ClosesAfterItsLastLine()
        {
            StartLoggedIn();
            OpenArea(1);
            // The scenario button creates the text box at once, so it is found without stepping
            // frames.
            Host.Click(OpenDetail(1).m_btn_scenario1._button.gameObject);
            var box = (OpeningProduction_TextBox)UnityEngine.Object.FindObjectOfType(typeof(OpeningProduction_TextBox));
            Assert.NotNull(box);
            // At most five rounds of two seconds and a skip tap; box compares equal to null once
            // Unity destroys it, which ends the loop early.
            for (int n = 0; n < 5 && box != null; n++)
            {
                Host.RunFor(2f);
                if (box != null)
                {
                    Host.Click(box.transform.Find("m_textSkipButton").gameObject);
                }
            }
            Assert.True(box == null, "the scenario did not close");
        }

        [Fact]
        public void Start_ReachesTheBattlePush_WithTheGearShown()
        {
            StartLoggedIn();
            OpenArea(1);
            var detail = OpenDetail(2);
            // The detail starts on the main gear, the very same TGear object.
            TGear main = Player.Instance._mainGear;
            Assert.Same(main, detail.GetGear());
            Host.Click(detail.m_btn_start._button.gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestTPS", 5f), "the battle did not open");
            // Start puts the main gear alone in the first of the three slots.
            Assert.Equal(new ulong[] { main.uId, 0, 0 }, Player.Instance.Battle.BattleGears);
            Assert.Equal(2, Player.Instance.Battle.SelectedQuestId);
            Assert.Equal(2, Player.Instance.Battle.SelectQuestInfo.id);
            // The battle will return to the area map it was started from.
            Assert.Equal("QuestSelect", VGQuestTPSManager._backSceneName);
        }

        [Fact]
        public void Expedition_Registers_ReturnsAfterItsTime_AndPays()
        {
            StartLoggedIn();
            OpenArea(1);
            var detail = OpenDetail(1);
            // One step of the right arrow moves the detail to the second gear seeded in
            // StartLoggedIn, which is not the main one; the expedition button is enabled for it.
            Host.Click(detail.m_R_Arrow.GetComponentInChildren<Button>(true).gameObject);
            Host.RunFor(1f);
            TGear gear = detail.GetGear();
            Assert.False(gear._isMainGear);
            Assert.True(detail.m_btn_expedition.interactable);

            Host.Click(detail.m_btn_expedition.gameObject);
            Host.RunFor(0.5f);
            TapPopUp("出撃");
            Assert.Contains("遠征に出撃しました！", PopUps());
            TapPopUp("OK");
            GameServerStandIn.Expedition e;
            lock (fx.Server.Lock)
            {
                e = ServerUser.expeditions.Single();
                Assert.Equal(gear.uId, e.gear_uid);
                Assert.Equal(1, e.quest_id);
                // The server marks the gear as away, both by the expedition record and on the gear
                // itself.
                Assert.True(ServerUser.gears.Find(g => g.uid == gear.uId).is_expedition);
            }
            Assert.True(gear.is_expedition);
            Assert.True(detail.m_btn_expedition_cancel.gameObject.activeSelf);

            // Before its end (600 s) the server refuses the return.
            bool returned = false;
            // Only a success callback is given: when the server refuses the early return it never
            // runs, and the expedition stays.
            GameApi.ExpeditionRetrun(e.uid, _ => returned = true);
            Host.RunFor(1f);
            Assert.False(returned);
            Assert.Single(ServerUser.expeditions);
            // A later start's login brings the expedition back onto the player's list.
            fx.Login();
            Assert.Equal(e.uid, Player.Instance.ExpeditionInfos.Single().uid);
            // The login built a new gear list, so the gear object is looked up again before its
            // state is checked.
            gear = Player.Instance.Gears.Find(g => g.uId == gear.uId);

            string error = null;
            // 601 s on the server's clock is just past the 600 s the expedition takes;
            // QuestClearlist then asks the server again.
            GameServerStandIn.State.ClockOffset = 601;
            // Balances are taken before the return, so the pay is checked as differences: 2 more
            // of material 901001 and 100 more coin.
            int materials = ServerUser.materials[901001];
            ulong coin = ServerUser.mny_coin;
            fx.Await(done => GameApi.QuestClearlist(_ => done(), x => { error = x; done(); }));
            Assert.Null(error);
            detail.Close();
            // Closing and reopening makes the detail read the expedition's new state; OnNext hands
            // it the refreshed gear object, and its button then carries the return text.
            detail = OpenDetail(1);
            detail.OnChangeSelfGear.OnNext(gear);
            Assert.Equal(QuestInfoPopUpContent.TXT_EXPEDITION_RETURN, detail.m_btn_expedition.GetComponentInChildren<Text>(true).text);
            Host.Click(detail.m_btn_expedition.gameObject);
            // The return opens the battle result scene for the expedition's pay.
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestBattleResult", 5f), "the expedition result did not open");
            lock (fx.Server.Lock)
            {
                Assert.Empty(ServerUser.expeditions);
                Assert.False(ServerUser.gears.Find(g => g.uid == gear.uId).is_expedition);
                Assert.Equal(materials + 2, ServerUser.materials[901001]);
                Assert.Equal(coin + 100, ServerUser.mny_coin);
            }
            Assert.False(gear.is_expedition);
            Assert.Empty(Player.Instance.ExpeditionInfos);
            Assert.Equal(coin + 100, Player.Instance.Coin.Value);
            Assert.Equal(materials + 2, Player.Instance.Materials.Find(m => m.Id == 901001).Count);

            // The result's summary shows the coin paid, and its OK goes back to the area.
            var result = ((QuestBattleResultScenePresenter)UnityEngine.Object.FindObjectOfType(typeof(QuestBattleResultScenePresenter)))._result;
            Assert.True(Host.RunUntil(() => result.btnOK.gameObject.activeInHierarchy && FadeMan.i._fade == 0f, 30f), "the gear phase did not end");
            Host.Click(result.btnOK.gameObject);
            Host.RunFor(2f);
            Assert.True(result.btnOK.gameObject.activeInHierarchy, "the summary did not end");
            Assert.Equal("100", result.resultLast.txtCoin.text);
            Host.Click(result.btnOK.gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestSelect", 10f), "the result did not go back to the area");
        }
    

        // The second gear (not the main one) sent on quest 1's expedition through the API.
        TGear SendSecondGear()
        {
            // The first gear that is not the main one is the second gear seeded in StartLoggedIn.
            TGear gear = Player.Instance.Gears.First(g => !g._isMainGear);
            string error = null;
            // Registered through the API with no screen; a failure stores its message so the
            // assertion shows it.
            fx.Await(done => GameApi.ExpeditionRegist(1, gear.uId, done, e => { error = e; done(); }));
            Assert.Null(error);
            return gear;
        }

        static QuestInfoPopUpContent ShowGear(QuestInfoPopUpContent aDetail, TGear aGear)
        {
            // One right-arrow step must reach that very gear; Assert.Same fails on any other.
            Host.Click(aDetail.m_R_Arrow.GetComponentInChildren<Button>(true).gameObject);
            Host.RunFor(1f);
            Assert.Same(aGear, aDetail.GetGear());
            return aDetail;
        }

        [Fact]
        public void Expedition_Cancel_FreesTheGear_WithoutPay_AndAGearAwayCannotStart()
        {
            StartLoggedIn();
            TGear gear = SendSecondGear();
            int materials = ServerUser.materials[901001];
            OpenArea(1);
            var detail = ShowGear(OpenDetail(1), gear);

            // A gear away on expedition cannot start the quest: a popup refuses and the scene
            // stays on the area map.
            Host.Click(detail.m_btn_start._button.gameObject);
            Host.RunFor(1f);
            Assert.Contains("遠征に出撃しているギアはクエストに出撃できません", PopUps());
            Assert.Equal("QuestSelect", SceneMan.i._currentSceneName);
            TapPopUp("確認");

            Host.Click(detail.m_btn_expedition_cancel.gameObject);
            Host.RunFor(0.5f);
            TapPopUp("中断");
            Assert.Contains("遠征を中断しました", PopUps());
            lock (fx.Server.Lock)
            {
                Assert.Empty(ServerUser.expeditions);
                Assert.False(ServerUser.gears.Find(g => g.uid == gear.uId).is_expedition);
                // A cancel pays nothing, so the material count is unchanged.
                Assert.Equal(materials, ServerUser.materials[901001]);
            }
            Assert.False(gear.is_expedition);
            Assert.Empty(Player.Instance.ExpeditionInfos);
        }

        [Fact]
        public void Shortcut_TakesOneStone_AndPays_WithoutStonesTheStoreIsOffered()
        {
            StartLoggedIn();
            TGear gear = SendSecondGear();
            ulong stone = ServerUser.mny_aura_stone;
            OpenArea(1);
            var detail = ShowGear(OpenDetail(1), gear);
            // With the gear away, the expedition button offers the shortcut at one stone.
            Host.Click(detail.m_btn_expedition.gameObject);
            Host.RunFor(0.5f);
            Assert.Contains("神光石を１個消費して遠征を即時達成させますか？", PopUps());
            TapPopUp("消費する");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestBattleResult", 5f), "the expedition result did not open");
            lock (fx.Server.Lock)
            {
                Assert.Equal(stone - 1, ServerUser.mny_aura_stone);
                Assert.Empty(ServerUser.expeditions);
                // Written as 1 == count - 3: the item's count is 4 after the shortcut.
                Assert.Equal(1, ServerUser.items[80100006] - 3);
            }
            Assert.Equal(stone - 1, Player.Instance.Stone.Value);

            // No stone: the server refuses, the detail offers the store instead.
            gear = SendSecondGear();
            lock (fx.Server.Lock)
            {
                ServerUser.mny_aura_stone = 0;
            }
            bool done = false;
            // The server refuses with no stones, so the success callback does not run and the
            // expedition stays.
            GameApi.ExpeditionShortcut(Player.Instance.ExpeditionInfos.Single().uid, _ => done = true);
            Host.RunFor(1f);
            Assert.False(done);
            Assert.Single(ServerUser.expeditions);
            // The client's count is zeroed as well, so the detail sees no stones when it is
            // opened.
            Player.Instance.Stone.Value = 0;
            OpenArea(1);
            detail = ShowGear(OpenDetail(1), gear);
            Host.Click(detail.m_btn_expedition.gameObject);
            Host.RunFor(0.5f);
            Assert.Contains("神光石が足りません！", PopUps());
        }

        [Fact]
        public void BattleSkip_OpensOnlyWhenEveryMissionIsCleared()
        {
            StartLoggedIn();
            OpenArea(1);
            var detail = OpenDetail(1);
            // Quest 1 starts with one mission of three done, so the skip button is off and its
            // lock shows.
            Assert.Equal("進捗　1/3", detail.m_txt_stage_achievement.text);
            Assert.False(detail.m_btn_btl_skip.interactable);
            Assert.True(detail.m_btl_skip_lock.activeSelf);

            lock (fx.Server.Lock)
            {
                // All three missions cleared on the server; opening the area again brings them to
                // the client.
                ServerUser.quests.Find(q => q.id == 1).mission_clear = new[] { true, true, true };
            }
            OpenArea(1);
            Assert.Equal(3, Point(1).txtName.GetComponentsInChildren<Image>().Count(x => x.name.StartsWith("imgMissionClearIcon") && x.color != Point(1).MissionDisableColor));
            detail = OpenDetail(1);
            Assert.Equal("進捗　3/3", detail.m_txt_stage_achievement.text);
            Assert.True(detail.m_btn_btl_skip.interactable);
            Host.Click(detail.m_btn_btl_skip.gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestTPS", 5f), "the skip did not start the battle");
            // The skip starts the battle and stores 1 under the m_btlskip preference.
            Assert.Equal(1, PlayerPrefs.GetInt("m_btlskip"));
        }

        /// <summary>
        /// Opens the event tower's map for a player with 3 stamina and 5 of its keys; returns the map.
        /// </summary>
        MapView OpenTower()
        {
            // Set in the template before StartLoggedIn's login makes the player from it.
            lock (fx.Server.Lock)
            {
                fx.Server.State.Template.user.stamina = 3;
                fx.Server.State.Template.user.items[80300001] = 5;
            }
            StartLoggedIn();
            // The 1 passed to the push comes back as the battle's back-scene argument.
            SceneMan.Push("EventTowerMap", 1);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "EventTowerMap" && EventTowerMapScenePresenter.i != null, GameFixture.MaxSeconds));
            Host.RunFor(2f);
            return Field<MapView>(EventTowerMapScenePresenter.i, "eventMap");
        }

        [Fact]
        public void TowerFloor_WithTooLittleStamina_IsRefused_WithEnough_AsksForItsItem_AndStarts()
        {
            MapView view = OpenTower();
            Assert.Equal(0, view.CurrentMap);
            // The crew shown is the first gear's (index 0, where the gear arrows start).
            Assert.Same(Player.Instance.Gears[0].AttachCharaEx[0], EventTowerMapScenePresenter.i.m_charaRootArry[0]._data);
            // Only the EventMapArea placed right under mapContent is taken; its Mpm holds the
            // floors in order.
            var floors = view.GetComponentsInChildren<EventMapArea>().Single(a => a.transform.parent == Field<VerticalLayoutGroup>(view, "mapContent").transform).Mpm;
            Assert.Equal("1F", floors[0].GetComponentInChildren<Text>().text);
            Assert.True(floors[0].interactable);
            // Only the first floor is open.
            Assert.False(floors[1].interactable);

            Host.Click(floors[0].gameObject);
            Host.RunFor(1f);
            QuestInfoPopUpContent detail = view.popupQuestInfoContent;
            Assert.Equal("バベル 1F", detail.m_txt_stage_name.text);
            Host.Click(detail.m_btn_start._button.gameObject);
            Host.RunFor(1f);
            // 3 stamina is too little: the start opens the stamina recovery popup and the tower
            // map stays.
            Assert.Contains(PopUpMan.i._popUpList, p => p != null && p.name.StartsWith("StaminaRecoveryPopUp"));
            Assert.Equal("EventTowerMap", SceneMan.i._currentSceneName);
            PopUpMan.CloseAll();
            Host.RunFor(1f);

            // Raised on both the client and the server, so the client's check and the server's
            // both pass.
            Player.Instance.Stamina.Value = 10;
            lock (fx.Server.Lock) { ServerUser.stamina = 10; }
            Host.Click(detail.m_btn_start._button.gameObject);
            Host.RunFor(1f);
            Assert.Contains("バベルの鍵を1個消費します。", PopUps());
            TapPopUp(CommonPopUp.YES_BUTTON_TEXT);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestTPS", 5f), "the floor did not start");
            // The start takes the key it asked for.
            Assert.True(Host.RunUntil(() => VGQuestTPSManager.i != null && VGQuestTPSManager.i.run, 20f), "the battle did not start");
            // The start takes one key: 5 becomes 4 on the server and on the client.
            lock (fx.Server.Lock) { Assert.Equal(4, ServerUser.items[80300001]); }
            Assert.Equal(4, Player.Instance.Items.Find(a => a.Id == 80300001).Count);
            Assert.Equal("EventTowerMap", VGQuestTPSManager._backSceneName);
            Assert.Equal(1, VGQuestTPSManager._backSceneArgument);
            // The tower's first floor runs as quest 100101.
            Assert.Equal(100101, Player.Instance.Battle.SelectedQuestId);
        }

        [Fact]
        public void TowerFloor_ReopenedAfterAGearChange_StillChecksStamina_AndStarts()
        {
            MapView view = OpenTower();
            Host.Click(view.GetComponentsInChildren<EventMapArea>().Single(a => a.transform.parent == Field<VerticalLayoutGroup>(view, "mapContent").transform).Mpm[0].gameObject);
            Host.RunFor(1f);
            // The garage's way back after a gear change reopens the floor's popup with the gear chosen there.
            var root = new GameObject("gear").AddComponent<UISysTGearRoot>();
            root._data = Player.Instance.Gears[0];
            EventTowerMapScenePresenter.i.MapViewInitEventTower(root);
            Host.Click(view.popupQuestInfoContent.m_btn_start._button.gameObject);
            Host.RunFor(1f);
            // The reopened popup still checks stamina, so 3 is refused again.
            Assert.Contains(PopUpMan.i._popUpList, p => p != null && p.name.StartsWith("StaminaRecoveryPopUp"));
            PopUpMan.CloseAll();
            Host.RunFor(1f);

            Player.Instance.Stamina.Value = 10;
            lock (fx.Server.Lock) { ServerUser.stamina = 10; }
            Host.Click(view.popupQuestInfoContent.m_btn_start._button.gameObject);
            Host.RunFor(1f);
            TapPopUp(CommonPopUp.YES_BUTTON_TEXT);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestTPS", 5f), "the floor did not start");
        }
    

        [Fact]
        public void GvGMap_ShowsAreaOwners_AndTheResultModePlaysTheIssueThenTheResult()
        {
            StartLoggedIn();
            SceneMan.Push("QuestMap");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestMap" && QuestMapScenePresenter.i != null, GameFixture.MaxSeconds));
            Host.RunFor(1f);
            var map = QuestMapScenePresenter.i;
            // Pushed with no state, the quest map opens in GvG mode.
            Assert.Equal(QuestMapScenePresenter.MapState.GvG, map.NowMapState);
            var contents = map._gvgMapMan._contents;
            // One content per area, areas 1 and 2 in order.
            Assert.Equal(new[] { 1, 2 }, contents.Select(c => c._areaId));
            Assert.Equal("鉄の旅団", contents[0]._txtOwner.text);
            // Area 2 has no owner, so its owner text is empty.
            Assert.Equal(string.Empty, contents[1]._txtOwner.text);
            Assert.True(map.GetComponentInChildren<GVGMapMan>() != null);

            // An area nobody holds says so; a held one opens its last battle's result.
            Host.Click(contents[1]._btnGuildNameArea.gameObject);
            Host.RunFor(1f);
            Assert.Contains("このエリアはどの連合も占拠していません", PopUps());
            PopUpMan.CloseAll();
            Host.RunFor(1f);
            Host.Click(contents[0]._btnGuildNameArea.gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "UnionResult", 5f), "the area's result did not open");

            // The result mode: the player's guild defended area 1 (seed.json), so the defence plays.
            SceneMan.Push("QuestMap", QuestMapScenePresenter.MapState.GvGResult);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestMap" && QuestMapScenePresenter.i != null, GameFixture.MaxSeconds));
            Host.RunFor(2f);
            map = QuestMapScenePresenter.i;
            Assert.Equal(UnionMapAnimation.ResultType.defense, map._unionAnim._result);
            // Single requires exactly one button of the defence animation; clicking it goes on to
            // the result.
            Button issue = map._unionAnim._targetCanvas.GetComponentsInChildren<Button>().Single(b => b.name.StartsWith("anim_GvG_AreaDefense"));
            Host.Click(issue.gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "UnionResult", 5f), "the result did not follow the issue");

            // Failed area possession and cycle answers still let the GvG map finish loading.
            fx.Server.Route("/api/gvg/area_possession", (u, b) => throw new GameServerStandIn.ApiError(1, "エラー"));
            fx.Server.Route("/api/gvg/cycle", (u, b) => throw new GameServerStandIn.ApiError(1, "エラー"));
            SceneMan.Push("QuestMap");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestMap" && QuestMapScenePresenter.i != null && QuestMapScenePresenter.i._isLoadPreparationDone, GameFixture.MaxSeconds), "the GvG map did not load");
        }
    }
}
