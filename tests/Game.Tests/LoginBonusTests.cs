/*
 * These tests boot the game against the fixture's server, wait for the login bonus to appear, and
 * read its day cells and today's reward label. The first test covers the first start of a day. It
 * checks that day 1 is marked, that the server stored day 1, and that a tap goes home. It then
 * restarts with Host.Reset and Boot and expects home directly. The second test edits the server's
 * user, restarts, and checks the marked days and the coins paid.
 */
using System;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The login bonus: the title opens it when the login granted a bonus, marks the days up
    /// to today, shows today's reward and goes home on a tap; once a day.
    /// </summary>
    public sealed class LoginBonusTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own fixture, released
        /// in Dispose.
        /// </summary>
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        /// <summary>
        /// Boots, polls up to 60 seconds for a LoginBonus in the scene, then runs 3 more seconds
        /// before the object is read again and returned.
        /// </summary>
        static LoginBonus WaitForBonus()
        {
            Start.Boot();
            Assert.True(Host.RunUntil(() => (LoginBonus)UnityEngine.Object.FindObjectOfType(typeof(LoginBonus)) != null, 60f), "the login bonus did not open");
            Host.RunFor(3f);
            return (LoginBonus)UnityEngine.Object.FindObjectOfType(typeof(LoginBonus));
        }

        static bool Done(LoginBonus aBonus, int aDay)
        {
            // Cells are gathered including inactive ones, in hierarchy order; day N is element
            // N-1, so day 1 reads element 0.
            return aBonus.loginCellParent.GetComponentsInChildren<LoginBonusCellData>(true)[aDay - 1].imgDone.enabled;
        }

        static string TodayText(LoginBonus aBonus)
        {
            return aBonus.transform.Find("txtTodayItem").GetComponent<Text>().text;
        }

        [Fact]
        public void FirstStartOfTheDay_MarksToday_GoesHomeOnTap_AndTheSecondStartGoesStraightHome()
        {
            LoginBonus bonus = WaitForBonus();
            Assert.Equal("ゴールド x100", TodayText(bonus));
            Assert.True(Done(bonus, 1));
            Assert.False(Done(bonus, 2));
            Assert.NotEqual("HomeNew", SceneMan.i._currentSceneName);
            // Server state is read under its lock, as everywhere else in these tests.
            lock (fx.Server.Lock)
            {
                Assert.Equal(1, fx.Server.State.FindUser(Player.Instance.uid).login_bonus_day);
            }

            Host.Click(bonus.transform.Find("btnBg").gameObject);
            Assert.True(Host.RunUntil(() => Home.Instance != null && SceneMan.i._currentSceneName == "HomeNew", 15f));
            // Unity's == treats a destroyed object as null, so this checks the bonus was destroyed
            // on the way home.
            Assert.True(bonus == null);

            // A restart on the same day against the same server state, which must not open the
            // bonus again.
            Host.Reset();
            Start.Boot();
            Assert.True(Host.RunUntil(() => Home.Instance != null && SceneMan.i._currentSceneName == "HomeNew", 60f), "the second start did not go home");
            Assert.Null((LoginBonus)UnityEngine.Object.FindObjectOfType(typeof(LoginBonus)));
        }

        [Fact]
        public void TheNextDay_MarksThePastDaysAndToday_AndGrantsItsReward()
        {
            GameFixture.StartToHome();
            User user;
            ulong coin;
            lock (fx.Server.Lock)
            {
                user = fx.Server.State.FindUser(Player.Instance.uid);
                // Day 2 with the date cleared makes this start count as day 3: days 1 to 3 marked,
                // day 4 not, and the day's 300 coins paid.
                user.login_bonus_day = 2;
                user.login_bonus_date = string.Empty;
                coin = user.mny_coin;
            }

            Host.Reset();
            LoginBonus bonus = WaitForBonus();
            Assert.Equal("ゴールド x300", TodayText(bonus));
            Assert.True(Done(bonus, 1));
            Assert.True(Done(bonus, 2));
            Assert.True(Done(bonus, 3));
            Assert.False(Done(bonus, 4));
            // The coins read before the restart plus exactly 300.
            Assert.Equal(coin + 300, Player.Instance.Coin.Value);
        }
    }
}
