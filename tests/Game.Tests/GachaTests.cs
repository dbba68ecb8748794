using System;
using System.Collections.Generic;
using System.Linq;
using DB.Master;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using DrawType = Def.Enum.GachaDrawType;

namespace Game.Tests
{
    /// <summary>
    /// The gacha (and the first play's gacha steps): the banner list, the draw screen and its draw,
    /// the draw performance, the result, and the rules of the server's draws.
    /// </summary>
    public sealed class GachaTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            // Runs half a second first so that pending coroutines finish before the statics they
            // use are cleared.
            Host.RunFor(0.5f);
            NewGachaPerformanceScenePresenter.m_argument.Clear();
            GachaInfo.GachaDrawButton.gachaConfirmationPopUpOpenDone = null;
            GachaInfo.GachaDrawButton.charaUpperLimit = false;
            Host.PlaceholderArrays.Remove("GachaChildEffectStarter.m_gachaEffectbase");
            fx.Dispose();
        }

        /// <summary>
        /// The server-side record of the logged-in player. Tests that change it hold fx.Server.Lock
        /// while doing so.
        /// </summary>
        GameServerStandIn.User ServerUser { get { return fx.Server.State.FindUser(Player.Instance.uid); } }

        // The managers' scene as Play loads it, a player past the first-play tutorial logged in.
        void StartLoggedIn(TutorialMan.FirstTutorialStep aStep = TutorialMan.FirstTutorialStep.Finish)
        {
            Start.FillScenes();
            SceneManager.LoadScene("Manager");
            fx.Login();
            fx.Await(done => MasterMan.i.DownLoadMasterSqlite(done));
            // Set after login and only on the client, so the server keeps whatever step its user
            // already has.
            TutorialMan._firstTutorialStep = aStep;
        }

        void Open(string aScene, object aArgument = null)
        {
            SceneMan.Push(aScene, aArgument);
            // The scene counts as open only when its name is current, a scene object is loaded and
            // its load preparation is done. A further second then lets its UI settle.
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == aScene && SceneMan.i._curLoadedScene != null && SceneMan.i._curLoadedScene._isLoadPreparationDone, GameFixture.MaxSeconds), aScene + " did not open");
            Host.RunFor(1f);
        }

        void Tap(string aPath)
        {
            GameObject go = Host.Find(aPath);
            Assert.True(go != null, aPath + " is not there");
            Host.Click(go);
            Host.RunFor(1f);
        }

        // Taps a draw button of panel aPanel on the draw screen, then the confirmation's yes.
        void Draw(int aPanel, bool aTen)
        {
            // Panels are indexed in gachaInfos order. The confirmation popup is tapped by its path
            // under the managers' scene.
            GachaInfo panel = GachaScenePresenter2.Instance.gachaInfos[aPanel];
            Host.Click((aTen ? panel.m_tenGachaButton : panel.m_oneGachaButton).gameObject);
            Host.RunFor(1f);
            Tap("Manager/CommonPopUpSmall(Clone)/rect_buttonArea/go_positiveButtonPrefab(Clone)");
        }

        List<GameApi.ViewChara> Drawn
        {
            // The performance scene gets the drawn crews through a static dictionary under
            // VIEW_CHARA_KEY. Dispose clears that dictionary after each test.
            get { return (List<GameApi.ViewChara>)NewGachaPerformanceScenePresenter.m_argument[NewGachaPerformanceScenePresenter.VIEW_CHARA_KEY]; }
        }

        [Fact]
        public void List_ShowsTheOpenBanners_AndABannerOpensItsDraw()
        {
            StartLoggedIn();
            Open("GachaList");

            var list = (GachaListScenePresenter)SceneMan.i._curLoadedScene;
            // Newest id first; the story gacha (1000) and, past the tutorial, the tutorial's (1) are not listed.
            Assert.Equal(new[] { 300, 100, 50 }, list.m_gachaInfoList.Select(a => a.id));
            string tree = Host.Tree("GachaList");
            Assert.All(new[] { "banner_300", "banner_100", "banner_50" }, b => Assert.Contains(b, tree));
            Assert.Contains("常設ガチャ", tree);
            // Gacha 50 (ends 2029-12-31) shows the days that remain, not a day of the month.
            GachaListCell cell = Host.Find("GachaList").GetComponentsInChildren<GachaListCell>().Single(c => c.mId == 50);
            // enebled_to minus now is in seconds, and integer division by 86400 gives whole days.
            // For example, 90000 seconds left shows "残り 1日と".
            Assert.Contains("残り " + (list.m_gachaInfoList[2].enebled_to - Util.UnixTime.Now()) / 86400 + "日と", cell.mTextTimeLimit.text);

            Tap("GachaList/m_scroller/Container/m_cellViewPrefab(Clone)");
            Assert.True(Host.RunUntil(() => GachaScenePresenter2.Instance != null && GachaScenePresenter2.Instance.gachaInfos.Count == 3, GameFixture.MaxSeconds));
            Assert.Equal(300, GachaScenePresenter2.Instance._argument);
            // The banner tap opens the draw screen with argument 300 and three panels.
            Assert.Equal(1, GachaScenePresenter2.Instance.current.Value);
        }

        [Fact]
        public void DrawOne_TakesThePrice_AddsTheCrew_AndOpensThePerformance()
        {
            StartLoggedIn();
            Open("Gacha", 300);
            Assert.Equal(1, GachaScenePresenter2.Instance.current.Value);
            int crews = ServerUser.charas.Count;

            Draw(0, false);

            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "GachaPerformance", GameFixture.MaxSeconds));
            // The client's stone count matches the server's 270 after the draw.
            Assert.Equal(270UL, ServerUser.mny_aura_stone);
            Assert.Equal(270UL, Player.Instance.Stone.Value);
            GameApi.ViewChara drawn = Assert.Single(Drawn);
            Assert.Equal(crews + 1, ServerUser.charas.Count);
            Assert.Equal(drawn.Id, ServerUser.charas.Single(c => c.uid == drawn.Uid).id);
            Assert.Contains(Player.Instance.Charas, c => c.uId == drawn.Uid && c.Id == drawn.Id);
            Host.RunFor(1f);
            Assert.Empty(PopUpMan.i._popUpList);
            // Once the performance is up, no popup is left and the loading tips have been hidden.
            Assert.True(LoadingTips.i == null, "the loading tips stay on");
        }

        [Fact]
        public void DrawWithTooFewStones_IsRefused_AndOffersTheStore()
        {
            StartLoggedIn();
            lock (fx.Server.Lock)
            {
                // The stone count is lowered to 20 on both the server and the client, so the
                // client's check and the server's agree.
                ServerUser.mny_aura_stone = 20;
            }
            Player.Instance.Stone.Value = 20;
            Open("Gacha", 300);
            int crews = ServerUser.charas.Count;

            Draw(0, false);
            Host.RunFor(1f);

            Assert.Equal("Gacha", SceneMan.i._currentSceneName);
            Assert.Equal(20UL, ServerUser.mny_aura_stone);
            Assert.Equal(crews, ServerUser.charas.Count);
            // The draw is refused without a scene change or a new crew member, and the item-shop
            // popup is opened instead.
            Assert.Contains(PopUpMan.i._popUpList, p => p != null && p.GetComponent<ItemShopPopupContent>() != null);
        }

        [Fact]
        public void Performance_ShowsTheTenCrewsDrawn_AndEndGoesBackToTheDraw()
        {
            StartLoggedIn();
            Open("Gacha", 50);
            ulong coin = ServerUser.mny_coin;

            Draw(2, true);
            Assert.True(Host.RunUntil(() => NewGachaPerformanceScenePresenter.Instance != null, GameFixture.MaxSeconds));
            Host.RunFor(1f);
            // A ten-draw of gacha 50 costs 9000 coins.
            Assert.Equal(coin - 9000, ServerUser.mny_coin);
            Assert.Equal(10, Drawn.Count);

            // Start, then skip the production and skip again to turn every card.
            Tap("GachaPerformance/m_startButton");
            Tap("GachaPerformance/m_allSkipButton");
            Tap("GachaPerformance/m_allSkipButton");

            string tree = Host.Tree("GachaPerformance");
            for (int i = 0; i < 10; i++)
            {
                // Each of the ten name slots shows the master name for that crew member, and each
                // icon group holds the icon named by the id padded to five digits (1001 becomes
                // chara_icon_01001).
                Assert.Contains("_names[" + i + "] \"" + m_character.Instance.ById(Drawn[i].Id).name + "\"", tree);
                Assert.Contains("chara_icon_" + Drawn[i].Id.ToString("D5"), Host.Tree("GachaPerformance/m_iconGroup/" + i));
            }

            Tap("GachaPerformance/m_sceneEndButton/_Prefab(Clone)");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Gacha" && GachaScenePresenter2.Instance != null, GameFixture.MaxSeconds));
            // Ending the performance returns to the draw screen with a GachaSceneContainer
            // argument that points back at gacha 50.
            var back = Assert.IsType<GachaSceneContainer>(GachaScenePresenter2.Instance._argument);
            Assert.Equal(50, back.mGachaNum);
        }

        [Fact]
        public void Result_AgainOpensTheDraw_AndBackGoesHome()
        {
            StartLoggedIn();
            Open("Gacha");
            // A list of crew ids is passed as the argument, and the result scene keeps it as is.
            Open("GachaResult", new List<int> { 1001, 1004 });
            var result = (GachaResultScenePresenter)SceneMan.i._curLoadedScene;
            Assert.Equal(new List<int> { 1001, 1004 }, result._argument);

            Host.Click(result._btn.gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Gacha" && GachaScenePresenter2.Instance != null, GameFixture.MaxSeconds));
            Host.RunFor(2f);
            Assert.Equal("Gacha", SceneMan.i._currentSceneName);

            Open("GachaResult", new List<int> { 1002 });
            Tap("CommonUIMan(Clone)/_BackButton");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "HomeNew", GameFixture.MaxSeconds));
        }

        [Fact]
        public void EffectStarter_StartsItsEffectsOneIntervalApart_AndStopHidesThem()
        {
            // The placeholder array for m_gachaEffectbase gets length 3 before the component is
            // added, so the starter has three effects. Dispose removes this entry.
            Host.PlaceholderArrays["GachaChildEffectStarter.m_gachaEffectbase"] = 3;
            var starter = new GameObject("Effects").AddComponent<GachaChildEffectStarter>();
            // The private interval is set to 0.5 s through reflection.
            typeof(GachaChildEffectStarter).GetField("m_interval", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(starter, 0.5f);
            var effects = (GachaEffectBase[])typeof(GachaChildEffectStarter).GetField("m_gachaEffectbase", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(starter);
            starter.isAnimationAwake = true;
            Host.Step();
            // After one step with isAnimationAwake set, every effect starts hidden.
            Assert.All(effects, e => Assert.False(e.gameObject.activeSelf));

            starter.AnimationStart();
            Host.RunFor(0.6f);
            // At 0.6 s only the first effect has started. By 1.6 s all three have.
            Assert.Equal(new[] { true, false, false }, effects.Select(e => e.m_isAnimation));
            Host.RunFor(1f);
            Assert.All(effects, e => Assert.True(e.gameObject.activeSelf && e.m_isAnimation));

            starter.AnimationStop();
            // Stop hides every effect and clears its animation flag at once, without waiting for
            // time to run.
            Assert.All(effects, e => Assert.False(e.gameObject.activeSelf || e.m_isAnimation));
        }

        // Starts the performance, skips the production, skips again to turn the cards, and ends it.
        void PlayThroughPerformance()
        {
            // Shared by the tutorial tests. The same start, skip, skip and end taps as in the
            // performance test, after waiting for the scene and its presenter.
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "GachaPerformance" && NewGachaPerformanceScenePresenter.Instance != null, GameFixture.MaxSeconds));
            Host.RunFor(1f);
            Tap("GachaPerformance/m_startButton");
            Tap("GachaPerformance/m_allSkipButton");
            Tap("GachaPerformance/m_allSkipButton");
            Tap("GachaPerformance/m_sceneEndButton/_Prefab(Clone)");
        }

        [Fact]
        public void FirstGacha_DrawsTheStoryGacha_AndItsEndMovesTheTutorialOn()
        {
            StartLoggedIn(TutorialMan.FirstTutorialStep.FirstGacha);
            ulong stones = ServerUser.mny_aura_stone;
            int crews = ServerUser.charas.Count;

            Open("FirstGacha");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "GachaPerformance", GameFixture.MaxSeconds));
            Assert.Equal(10, Drawn.Count);
            // The story gacha draws ten crews from ids 1001, 1002 and 1004, costs no stones, and
            // saves FirstGachaEnd on the server.
            Assert.All(Drawn, a => Assert.Contains(a.Id, new[] { 1001, 1002, 1004 }));
            Assert.Equal(crews + 10, ServerUser.charas.Count);
            Assert.Equal(stones, ServerUser.mny_aura_stone);
            Assert.Equal((int)TutorialMan.FirstTutorialStep.FirstGachaEnd, ServerUser.first_tutorial_step);

            // The performance's end comes back to FirstGacha, which goes on to the opening movie; with no video here
            // the movie ends at once and the opening follows.
            PlayThroughPerformance();
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "OpeningProduction", GameFixture.MaxSeconds));
            Assert.Equal(TutorialMan.FirstTutorialStep.OpeningProduction, TutorialMan._firstTutorialStep);
            Assert.Equal((int)TutorialMan.FirstTutorialStep.OpeningProduction, ServerUser.first_tutorial_step);
        }

        [Fact]
        public void TutorialDrawsEnd_SavesTheNextStep_AndOpenTheDrawForIt()
        {
            StartLoggedIn(TutorialMan.FirstTutorialStep.Gacha1_Result);
            Open("Gacha", 300);
            Draw(0, false);
            PlayThroughPerformance();

            // Finishing the performance in the Gacha1_Result step saves Gacha2 on the server, and
            // the draw screen reopens with a null argument.
            Assert.True(Host.RunUntil(() => ServerUser.first_tutorial_step == (int)TutorialMan.FirstTutorialStep.Gacha2, GameFixture.MaxSeconds));
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Gacha" && GachaScenePresenter2.Instance != null, GameFixture.MaxSeconds));
            Assert.Null(GachaScenePresenter2.Instance._argument);
        }

        [Fact]
        public void HomeStepGacha1_HighlightsTheGachaButton_WhoseTapOpensTheDraw()
        {
            StartLoggedIn(TutorialMan.FirstTutorialStep.Gacha1);
            // TutorialAction opens the home screen for the current step. The next tap in the
            // speech bubble then moves the gacha button under the mask canvas, where it is tapped.
            TutorialMan.TutorialAction();
            Assert.True(Host.RunUntil(() => Home.Instance != null && Home.Instance._isSceneOpenEventDone, GameFixture.MaxSeconds), "the home did not open");
            Host.RunFor(2f);
            Tap("TutorialFukidashi(Clone)/m_nextButton");
            Assert.True(Host.RunUntil(() => Host.Find("MaskCanvas/ButtonParent/_gachaButton") != null, GameFixture.MaxSeconds), "the gacha button is not highlighted");

            Tap("MaskCanvas/ButtonParent/_gachaButton");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Gacha" && GachaScenePresenter2.Instance != null, GameFixture.MaxSeconds), "the draw screen did not open");
        }

        [Fact]
        public void TenDraws_PickByTheWeights_AndGiveTheExtras()
        {
            StartLoggedIn();
            lock (fx.Server.Lock)
            {
                ServerUser.mny_coin = 1000000;
                ServerUser.mny_aura_stone = 270;
            }
            List<GameApi.ViewChara> drawn = null;
            // The fourth argument is a count of ten-draws: 10 here gives 100 crews and costs 10 ×
            // 9000 = 90000 coins.
            fx.Await(done => GameApi.GachaChara(50, DrawType.MoneyDrawTen, 0, 10, list => { drawn = list; done(); }, _ => done()));

            // Ten ten-draws: 100 crews from the coin gacha's lots (1001: 50, 1003: 30, 1004: 20).
            Assert.Equal(100, drawn.Count);
            Assert.Equal(1000000UL - 90000UL, ServerUser.mny_coin);
            var counts = drawn.GroupBy(a => a.Id).ToDictionary(g => g.Key, g => g.Count());
            Assert.Equal(new[] { 1001, 1003, 1004 }, counts.Keys.OrderBy(a => a));
            // The lot weights 50/30/20 over 100 draws give expected counts of 50/30/20. The ranges
            // allow about 15, 15 and 12 either way, so a normal random spread passes.
            Assert.InRange(counts[1001], 35, 65);
            Assert.InRange(counts[1003], 15, 45);
            Assert.InRange(counts[1004], 8, 32);

            // A ten-draw of the crew gacha takes its price in stones and gives its extra item.
            int potions = ServerUser.items[80100006];
            fx.Await(done => GameApi.GachaChara(300, DrawType.MoneyDrawTen, 0, 1, list => { drawn = list; done(); }, _ => done()));
            Assert.Equal(10, drawn.Count);
            Assert.Equal(0UL, Player.Instance.Stone.Value);
            Assert.Equal(potions + 1, ServerUser.items[80100006]);
            Assert.Equal(potions + 1, Player.Instance.Items.Single(a => a.Id == 80100006).Count);
        }

        [Fact]
        public void CrewsBeyondTheStorage_GoToThePresentBox_AndTheDrawScreenSaysSo()
        {
            StartLoggedIn();
            int crews = ServerUser.charas.Count;
            lock (fx.Server.Lock)
            {
                // The storage limit is set one above the current count, so only the first drawn
                // crew member fits.
                ServerUser.max_chara_count = crews + 1;
            }
            int presents = ServerUser.presents.Count;
            List<GameApi.ViewChara> drawn = null;
            fx.Await(done => GameApi.GachaChara(300, DrawType.MoneyDrawTen, 0, 1, list => { drawn = list; done(); }, _ => done()));

            Assert.Equal(10, drawn.Count);
            Assert.Equal(crews + 1, ServerUser.charas.Count);
            Assert.Equal(crews + 1, Player.Instance.Charas.Count);
            Assert.Equal(presents + 1, ServerUser.presents.Count);
            // The other nine go, in draw order, into one new present.
            Assert.Equal(drawn.Skip(1).Select(a => a.Id), ServerUser.presents.Last().chara.Select(r => r.id));
            Assert.True(GachaInfo.GachaDrawButton.charaUpperLimit);

            Open("Gacha");
            // Opening the draw screen shows the storage-full message and clears the static flag.
            Assert.False(GachaInfo.GachaDrawButton.charaUpperLimit);
            Assert.Contains("クルー最大所持数を超えました。", Host.Tree("Manager"));
        }

        [Fact]
        public void Draws_NeedTheirPriceOrTicket_AndTheHistoryShowsTheLatest()
        {
            StartLoggedIn();
            int crews = ServerUser.charas.Count;
            string error = null;

            // Too few coins, a draw type the gacha has not, a ticket draw without the ticket.
            lock (fx.Server.Lock)
            {
                ServerUser.mny_coin = 500;
                ServerUser.items[80200001] = 0;
            }
            // All three refusals return an error message and change neither coins nor crews.
            fx.Await(done => GameApi.GachaChara(50, DrawType.MoneyDrawOne, 0, 1, _ => done(), e => { error = e; done(); }));
            Assert.Equal("コインが足りません", error);
            fx.Await(done => GameApi.GachaChara(50, DrawType.ItemDrawOne, 0, 1, _ => done(), e => { error = e; done(); }));
            Assert.Equal("このガチャは引けません", error);
            fx.Await(done => GameApi.GachaChara(1, DrawType.ItemDrawOne, 80200001, 1, _ => done(), e => { error = e; done(); }));
            Assert.Equal("チケット数が足りません", error);
            Assert.Equal(500UL, ServerUser.mny_coin);
            Assert.Equal(crews, ServerUser.charas.Count);

            // With the ticket: it is used up, and the gacha's history shows the draw, newest first.
            lock (fx.Server.Lock)
            {
                ServerUser.items[80200001] = 1;
            }
            // Item info is refreshed first so that the client sees the ticket before
            // GetGachaTicketInfo counts it.
            fx.Await(done => GameApi.GetItemInfo(done, _ => done()));
            m_item ticket = GachaInfo.GetGachaTicketInfo(1, Def.Enum.ItemEffectType.GachaOneShot, out int tickets);
            Assert.Equal(80200001, ticket.id);
            Assert.Equal(1, tickets);
            fx.Await(done => GameApi.GachaChara(1, DrawType.ItemDrawOne, 80200001, 1, _ => done(), e => { error = e; done(); }));
            // Using the ticket brings the server count to 0, and the item disappears from the
            // client's item list.
            Assert.Equal(0, ServerUser.items[80200001]);
            Assert.DoesNotContain(Player.Instance.Items, a => a.Id == 80200001);
            for (int i = 0; i < 3; i++)
            {
                lock (fx.Server.Lock)
                {
                    // Stones are reset to 30 before each of the three single draws of gacha 300.
                    ServerUser.mny_aura_stone = 30;
                }
                fx.Await(done => GameApi.GachaChara(300, DrawType.MoneyDrawOne, 0, 1, _ => done(), e => { error = e; done(); }));
            }
            List<GameApi.APIGachaInfo> infos = null;
            fx.Await(done => GameApi.GetGachaInfo(list => { infos = list; done(); }, _ => done()));
            Assert.Equal(1004, infos.Single(a => a.id == 1).history.Single().character_id);
            var history = infos.Single(a => a.id == 300).history;
            Assert.Equal(3, history.Count);
            Assert.All(history, h => Assert.Equal("プレイヤー", h.user_name));
            // The last three crews added, reversed, give newest first, which is the order the
            // history must match.
            var last = ServerUser.charas.Skip(ServerUser.charas.Count - 3).Reverse().Select(c => c.id);
            Assert.Equal(last, history.Select(h => h.character_id));
        }
    }
}
