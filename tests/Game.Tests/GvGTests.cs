using System;
using System.Diagnostics;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Events and GvG: the union battle front's rankings, the bet event, the
    /// GvG-sim event home, the GvG field and the GvG-sim bot.
    /// </summary>
    public sealed class GvGTests : IDisposable
    {
        /// <summary>
        /// Created per test, like every test class's fixture here.
        /// </summary>
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            GameServerStandIn.State.ClockOffset = 0;
            fx.Dispose();
        }

        GameServerStandIn.User ServerUser(ulong aUid) { return fx.Server.State.FindUser(aUid); }

        /// <summary>
        /// Pushes the Union scene on the given front and ranking type, then waits until it is
        /// loaded and prepared. The extra two seconds let the rankings fill before rows are read.
        /// </summary>
        UnionBattleFrontScenePresenter OpenUnion(UnionBattleFront.FrontType aFront, UnionBattleFront.RankingType aType)
        {
            UnionBattleFrontScenePresenter.Push(aFront, aType);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Union" && SceneMan.i._curLoadedScene != null && SceneMan.i._curLoadedScene._isLoadPreparationDone, 15f));
            Host.RunFor(2f);
            return (UnionBattleFrontScenePresenter)SceneMan.i._curLoadedScene;
        }

        /// <summary>
        /// Skips the prefab cell, the player's own row and inactive cells, leaving the visible
        /// ranking rows in hierarchy order.
        /// </summary>
        static string[] Rows(UnionBattleFront.FrontRankingManager aRanking, Func<UnionBattleFront.FrontRankingCellView, Text> aText)
        {
            return aRanking.scroller.GetComponentsInChildren<UnionBattleFront.FrontRankingCellView>()
                .Where(c => c != aRanking.cellPrefab && c != aRanking.myCellView && c.gameObject.activeInHierarchy)
                .Select(c => aText(c).text).ToArray();
        }

        [Fact]
        public void UnionRanking_ListsGuildsByTheirMembersPoints()
        {
            GameFixture.StartToHome();
            lock (fx.Server.Lock)
            {
                // After this, the rows show 風の連合 at 2000 ahead of the player's 鉄の旅団 at 1520.
                ServerUser(900000000105).guild_point = 2000;
            }
            var union = OpenUnion(UnionBattleFront.FrontType.ranking, UnionBattleFront.RankingType.guild);
            var ranking = union.rankingManager;
            Assert.Equal(new[] { "風の連合", "鉄の旅団" }, Rows(ranking, c => c.txtGuildName));
            Assert.Equal(new[] { "1位", "2位" }, Rows(ranking, c => c.txtRank));
            Assert.Equal(new[] { "2000", "1520" }, Rows(ranking, c => c.txtGuildPoint));
            Assert.Equal("鉄の旅団", ranking.myCellView.txtGuildName.text);
            Assert.Equal("2位", ranking.myCellView.txtRank.text);
            Assert.Equal("ギルドマスター", ranking.myCellView.txtGuildLeaderName.text);
            // The overview shows the player's own places; back from the rankings returns to it.
            Assert.Equal("2位", union.topManager.txtGuildRank.text);
            // Back from the rankings stays in the Union scene and shows the overview again.
            union._onClickBack();
            Host.RunFor(1f);
            Assert.True(union.topManager.gameObject.activeSelf);
            Assert.False(ranking.gameObject.activeSelf);
            Assert.Equal("Union", SceneMan.i._currentSceneName);
        }

        [Fact]
        public void UnionRanking_PersonalPagesOnAndAPlayerWithoutAUnionIsNotPlaced()
        {
            GameFixture.StartToHome();
            lock (fx.Server.Lock)
            {
                // The union is cleared on the server and, at the next step, in the client's Player
                // copy loaded during the boot.
                ServerUser(Player.Instance.uid).guild_id = 0;
                for (int i = 0; i < 12; i++)
                {
                    var u = fx.Server.State.CreateUser(fx.Server.State.NewUid());
                    u.name = "user" + i;
                    // Twelve new users get 1000 to 1011 points, so user11 (1011) heads the
                    // personal list.
                    u.guild_point = 1000 + i;
                }
            }
            Player.Instance.guild_uid = 0;
            var union = OpenUnion(UnionBattleFront.FrontType.ranking, UnionBattleFront.RankingType.personal);
            var ranking = union.rankingManager;
            Assert.Equal("連合に加入していません", union.topManager.txtGuildRank.text);
            Assert.Equal("user11", Rows(ranking, c => c.txtUserName)[0]);
            // The first page holds 10 rows, so the later rows come only from the next page.
            Assert.Equal(10, ranking.dicRankingDetail[0][0].lstRanking.Count);
            // Scrolled to the end of the first page, the list asks for the next one.
            Host.Scroll(ranking.scroller.gameObject, 1f);
            Host.RunFor(1f);
            // Indices 11 to 15 are places 12 to 16: user0 after user11 down to user1, then four
            // seeded players.
            Assert.Equal(new[] { "user0", "ギルドマスター", "サブマスター", "風の長", "プレイヤー" }, ranking.dicRankingDetail[0][0].lstRanking.Skip(11).Take(5).Select(r => r.user.userName).ToArray());
            Assert.Equal("16位", ranking.myCellView.txtRank.text);
        }

        /// <summary>
        /// Reads a public or non-public instance field by name and casts it to T. A misspelled name
        /// fails at GetValue, because GetField returns null.
        /// </summary>
        static T Field<T>(object aObj, string aName)
        {
            return (T)aObj.GetType().GetField(aName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(aObj);
        }

        /// <summary>
        /// The GvG lobby's event part as the event home's lobby button opens it: the event checked and its
        /// UI shown, the player entered and matched.
        /// </summary>
        EventGVG LobbyEvent(int aPoints)
        {
            lock (fx.Server.Lock)
            {
                // Seeded before the push, because the lobby reads the player's points and ranking
                // as it opens.
                fx.Server.GvGSim[Player.Instance.uid] = new GameServerStandIn.GvGSimUser { total_point = aPoints, ranking_id = 1 };
            }
            SceneMan.Push("GvGLobby", 3001);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "GvGLobby" && SceneMan.i._curLoadedScene != null && SceneMan.i._curLoadedScene._isLoadPreparationDone, 15f));
            Host.RunFor(1f);
            // EndMatching shows the player was entered and matched before the event part is
            // returned.
            Assert.Equal(GvGStateType.EndMatching, SceneMan.i._curLoadedScene.GetState().Value);
            return SceneMan.i._curLoadedScene.GetComponent<EventGVG>();
        }

        void Bet(EventGVG aEvent, string aPoints)
        {
            // Types into the field directly and then taps bet, as a player would.
            Field<InputField>(aEvent, "inputFieldBet").text = aPoints;
            // A tap blocks every button for a moment.
            Host.RunFor(0.5f);
            Host.Click(Field<Button>(aEvent, "btnBet").gameObject);
            Host.RunFor(1f);
        }

        GameServerStandIn.GvGSimUser Sim { get { lock (fx.Server.Lock) { return fx.Server.GvGSim[Player.Instance.uid]; } } }

        int ConfirmResult()
        {
            lock (fx.Server.Lock)
            {
                fx.Server.GvGSimBattleEnd(ServerUser(Player.Instance.uid));
            }
            int get = 0;
            fx.Await(done => GameApi.GvGResult(r => { get = r["get_point"].ToInt(); done(); }, done));
            return get;
        }

        [Fact]
        public void BetEvent_ABetIsTakenAndKept_AndAWinPaysItTimesTheOddsTheLobbyShows()
        {
            // An afternoon: the master's second odds row (12:00 to 24:00, 2 times) holds the hour.
            GameServerStandIn.State.ClockOffset = (13 - DateTime.Now.Hour + 24) % 24 * 3600;
            GameFixture.StartToHome();
            var ev = LobbyEvent(1000);
            Assert.Contains("12:00～24:00 ポイント 2 倍中！", Field<Text>(ev, "txtMagf").text);
            Assert.Equal("1,000", ev.txtEventPoint.text);
            Assert.Equal("本日の残りbet回数 5/5", Field<Text>(ev, "txtLimit").text);
            Bet(ev, "300");
            Assert.Equal(700, Sim.total_point);
            Assert.Equal(300, Sim.bet_point);
            Assert.Equal("700", ev.txtEventPoint.text);
            Assert.Equal("300", Field<Text>(ev, "txtBetPoint").text);
            // The petp key holds 1000, the points the lobby showed before the bet.
            Assert.Equal(1000, PlayerPrefs.GetInt(AnimEventBetResult.PlayerPrefsKey.petp));

            // The player's guild holds the most guild points: the battle is won.
            int get = ConfirmResult();
            // The 300 bet at 2 times odds pays 600, and the total goes from 700 to 1300.
            Assert.Equal(600, get);
            Assert.Equal(700 + get, Sim.total_point);
            ev.animEventBetResult.StartAnimation(get);
            Host.RunFor(5f);
            // After the result animation, pegp holds the new total and pebp is cleared.
            Assert.Equal(700 + get, PlayerPrefs.GetInt(AnimEventBetResult.PlayerPrefsKey.pegp));
            Assert.Equal(0, PlayerPrefs.GetInt(AnimEventBetResult.PlayerPrefsKey.pebp));

            // Rows for set weekdays (1-7, Sunday 7), today's not first, are sorted and today's is kept.
            int today = ((int)GameApiBase.NowServerTimeDateTime.DayOfWeek + 6) % 7 + 1;
            var todays = Odds(0, 24, 30000, today);
            // today % 7 + 1 is tomorrow; after Sunday's 7 comes 1.
            Assert.Contains(todays, ev.SortSchedule(new List<DB.Master.m_event_gvg_simuration_odds> { Odds(0, 24, 15000, today % 7 + 1), todays }));
        }

        [Fact]
        public void BetEvent_ABetBeyondThePointsIsRefused_AndALostBetIsNotPaid()
        {
            GameFixture.StartToHome();
            var ev = LobbyEvent(500);
            // 800 is more than the 500 held: nothing moves on the server, and the input is reset
            // to "0".
            Bet(ev, "800");
            Assert.Equal(500, Sim.total_point);
            Assert.Equal(0, Sim.bet_point);
            Assert.Equal("0", Field<InputField>(ev, "inputFieldBet").text);

            Bet(ev, "200");
            Assert.Equal(300, Sim.total_point);
            lock (fx.Server.Lock)
            {
                // Lifts the rival guild past the player's, so this battle is lost.
                ServerUser(900000000105).guild_point = 5000;
            }
            int get = ConfirmResult();
            // A lost bet comes back as -200 and the total stays 300; the bet is cleared, not
            // refunded.
            Assert.Equal(-200, get);
            Assert.Equal(300, Sim.total_point);
            Assert.Equal(0, Sim.bet_point);
            ev.animEventBetResult.StartAnimation(get);
            Host.RunFor(5f);
            Assert.Equal(300, PlayerPrefs.GetInt(AnimEventBetResult.PlayerPrefsKey.pegp));
        }

        [Fact]
        public void EventHome_ShowsTheEventsPointsPlaceAndGrade_AndGoesOnToTheLobbyAndTheGacha()
        {
            GameFixture.StartToHome();
            lock (fx.Server.Lock)
            {
                fx.Server.GvGSim[Player.Instance.uid] = new GameServerStandIn.GvGSimUser { total_point = 1200, ranking_id = 1 };
                fx.Server.GvGSim[900000000101] = new GameServerStandIn.GvGSimUser { total_point = 3000, ranking_id = 1 };
                // Only the 3000 record shares ranking_id 1 with the player, so the place reads 2.
                // The 9000 record in ranking_id 2 does not count.
                fx.Server.GvGSim[900000000102] = new GameServerStandIn.GvGSimUser { total_point = 9000, ranking_id = 2 };
            }
            SceneMan.Push("EventGvgSim", 3001);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "EventGvgSim" && SceneMan.i._curLoadedScene != null && SceneMan.i._curLoadedScene._isLoadPreparationDone, 15f));
            Host.RunFor(1f);
            var home = SceneMan.i._curLoadedScene;
            Assert.Equal("1,200", Field<Text>(home, "totalPoint").text);
            Assert.Equal("2", Field<Text>(home, "ranking").text);
            Assert.Equal("ブロンズリーグ", Field<Text>(home, "txtRankingTitle").text);
            Assert.Equal("2020/01/01 00:00～2099/12/24 23:59", Field<Text>(home, "duration").text);
            Assert.True(Field<Button>(home, "btnEventGacha").gameObject.activeSelf);

            Host.Click(Field<Button>(home, "btnGvgSiml").gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "GvGLobby" && SceneMan.i._curLoadedScene != null && SceneMan.i._curLoadedScene._isLoadPreparationDone, 10f));
            Host.RunFor(1f);
            // The lobby's back-to-event button returns to the event home, from where the gacha
            // button opens the Gacha scene.
            Host.Click(Field<Button>(SceneMan.i._curLoadedScene.GetComponent<EventGVG>(), "btnToEventTop").gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "EventGvgSim" && SceneMan.i._curLoadedScene != null && SceneMan.i._curLoadedScene._isLoadPreparationDone, 15f));
            Host.RunFor(1f);
            Host.Click(Field<Button>(SceneMan.i._curLoadedScene, "btnEventGacha").gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Gacha", 10f));
        }

        [Fact]
        public void Bot_LogsInAsItsArgument_EntersFightsAndConfirmsTheResult_AgainstTheStandIn()
        {
            // Runs the built Play.dll with the bot's uid as argument. The environment selects the
            // Bot scene, points the process at this test's server and gives it its own data
            // directory under the test's.
            var psi = new ProcessStartInfo("dotnet", "Play.dll 700000000001")
            {
                WorkingDirectory = AppContext.BaseDirectory,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false,
            };
            psi.Environment["PLAY_SCENE"] = "Bot";
            psi.Environment["GAME_SERVER_URL"] = fx.Server.BaseUrl;
            psi.Environment["PERSISTENT_DATA_PATH"] = Path.Combine(fx.DataPath, "bot");
            using (var bot = Process.Start(psi))
            {
                // Feeds the bot's console its commands and closes stdin, so that quit is its last
                // input.
                bot.StandardInput.Write("wait 15\ntree Bot/m_scroller\nquit\n");
                bot.StandardInput.Close();
                // Reads all output before WaitForExit, so a full output pipe cannot stall the
                // child while the test waits for it to exit.
                string output = bot.StandardOutput.ReadToEnd();
                Assert.True(bot.WaitForExit(60000));
                Assert.Contains("GVGバトル終了", output);
                Assert.Contains("GVGバトルリザルト", output);
            }
            lock (fx.Server.Lock)
            {
                Assert.NotNull(fx.Server.State.FindUser(700000000001));
                var sim = fx.Server.GvGSim[700000000001];
                Assert.Equal(1, sim.streaks);
            }
        }

        [Fact]
        public void Bot_ANonNumericArgumentStopsAtTheParameterError()
        {
            // The test host's own first argument is not a number.
            Start.Boot();
            // Loads the Bot scene straight after the boot; the bot reads the host's arguments
            // itself.
            SceneManager.LoadScene("Bot");
            Host.RunFor(3f);
            var bot = (Bot)UnityEngine.Object.FindObjectOfType(typeof(Bot));
            Assert.Equal(new[] { "パラメーターエラー" }, bot.m_scroller.GetComponentsInChildren<BotMsg>().Where(m => m.gameObject.activeInHierarchy).Select(m => m.txt.text).ToArray());
            // With no valid uid, the bot stops at the error message and its PlayerUid stays 0.
            Assert.Equal(0UL, Bot.PlayerUid);
        }

        [Fact]
        public void Field_GaugesAndDamageTextsFollowTheModelsHp()
        {
            GameFixture.StartToHome();
            var self = new PositionStatus(1, Player.Instance.uid, 1, 1000, 0, 0, new GvGPlayModel.GvGPlayPhoenixGearInfoModel { GearId = 104 });
            var enemy = new PositionStatus(2, 900000000105, 3, 2000, 0, 0, new GvGPlayModel.GvGPlayPhoenixGearInfoModel { GearId = 104 });
            var arg = new KeyValueList<string, object>();
            arg["self"] = new List<PositionStatus> { self };
            arg["enemy"] = new List<PositionStatus> { enemy };
            SceneMan.Push("GvGField", arg);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "GvGField" && GvGFieldManager.Instance != null, 15f));
            // Three seconds let the field build both teams' models and gauges before they are
            // read.
            Host.RunFor(3f);
            var mine = GvGFieldManager.Instance._selfTeam._gearModelControllerList[1];
            var theirs = GvGFieldManager.Instance._enemyTeam._gearModelControllerList[3];
            Assert.True(mine._isAlive);
            Assert.True(theirs._isAlive);
            Assert.Equal(1f, theirs._hpGaugeCnavas._gaugeAnim._rate);

            // A hit of 1500: the damage text shows its digits, the gauge falls to a quarter.
            enemy.HP.Value = 500;
            var digits = theirs._damageTextCanvas.GetComponentsInChildren<SpriteRenderer>().Where(x => x.sprite != null).Select(x => x.sprite.name).ToArray();
            // Keeps sprite names ending in a digit and sorts them, so 1, 5, 0, 0 compare as 0, 0,
            // 1, 5 whatever the display order.
            Assert.Equal(new[] { "NormalDamage_0", "NormalDamage_0", "NormalDamage_1", "NormalDamage_5" }, digits.Where(x => char.IsDigit(x[x.Length - 1])).OrderBy(x => x).ToArray());
            Host.RunFor(1f);
            Assert.Equal(500, theirs._hp);
            // 500 of 2000 is 0.25, compared to 3 decimal places while the gauge animates.
            Assert.Equal(0.25f, theirs._hpGaugeCnavas._gaugeAnim._rate, 3);
            Assert.Equal(1f, mine._hpGaugeCnavas._gaugeAnim._rate);

            // The player's own gauge falls to zero once its model's HP is 0.
            self.HP.Value = 0;
            Host.RunFor(1f);
            Assert.Equal(0f, mine._hpGaugeCnavas._gaugeAnim._rate, 3);
        }

        /// <summary>
        /// day_of_week defaults to 0; rows built that way print as 毎日 in the schedule.
        /// </summary>
        static DB.Master.m_event_gvg_simuration_odds Odds(int aStart, int aEnd, int aOdds, int aDay = 0)
        {
            return new DB.Master.m_event_gvg_simuration_odds { day_of_week = aDay, hour_start = aStart, hour_end = aEnd, odds_percentage = aOdds };
        }

        [Fact]
        public void BetSchedule_DailyRowsWrapToTheNextDay_AndStopAtTheEventsEnd()
        {
            GameFixture.StartToHome();
            // odds_percentage counts 10000 as 1 times, so 15000 prints as 1.5倍. An hour_end of -1
            // prints as 24:00.
            var rows = new List<DB.Master.m_event_gvg_simuration_odds> { Odds(18, 21, 15000), Odds(21, -1, 20000), Odds(12, 18, 10000), Odds(20, 24, 30000) };
            DateTime now = GameApiBase.NowServerTimeDateTime;
            DateTime next = now.AddDays(1);
            Func<DateTime, string> day = d => string.Format("{0:MM}/{0:dd}(毎日) ", d);

            // The schedule is built on a bare GameObject; only eventInfo is set before
            // CreateSchedule.
            var schedule = new GameObject("BetSchedule").AddComponent<BetSchedule>();
            schedule.eventInfo = new DB.Master.m_event { enabled_to = "2099-12-31 23:59:59" };
            schedule.CreateSchedule(rows);
            var lines = Field<System.Collections.Generic.List<GameObject>>(schedule, "scheduleList").Select(x => x.GetComponentInChildren<Text>().text).ToArray();
            // The rows keep their order: the two from 18:00 fall on today, the 12:00 and 20:00
            // rows on tomorrow, and the closing notice ends the list.
            Assert.Equal(new[]
            {
                "本日 " + day(now) + "18:00～21:00 1.5倍！",
                "本日 " + day(now) + "21:00～24:00 2倍！",
                day(next) + "12:00～18:00 1倍！",
                day(next) + "20:00～24:00 3倍！",
                "今回のイベントはここまでです。",
            }, lines);

            // An event ending late tomorrow keeps tomorrow's rows that end by its last hour, and no more, then the closing notice.
            var ending = new GameObject("BetSchedule").AddComponent<BetSchedule>();
            // With the event ending tomorrow at 23:59:59, the result is the first three lines and
            // then the notice; tomorrow's 20:00～24:00 line is dropped.
            ending.eventInfo = new DB.Master.m_event { enabled_to = next.ToString("yyyy-MM-dd") + " 23:59:59" };
            ending.CreateSchedule(rows);
            Assert.Equal(lines.Take(3).Append(lines[4]), Field<System.Collections.Generic.List<GameObject>>(ending, "scheduleList").Select(x => x.GetComponentInChildren<Text>().text));
        }
    }
}
