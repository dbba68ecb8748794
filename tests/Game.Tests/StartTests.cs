using System;
using System.Collections.Generic;
using System.IO;
using DB.Master;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The start, as Play runs it: managers, title, login, master, home; a new user's first play.
    /// </summary>
    public sealed class StartTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        static void StartAndReachHome()
        {
            GameFixture.StartToHome();
        }

        [Fact]
        public void Start_LogsIn_DownloadsTheMaster_AndLandsHome_AndASecondStartSkipsTheDownload()
        {
            StartAndReachHome();
            Assert.NotEqual(0UL, Player.Instance.uid);
            Assert.True(GameMaster.Instance.IsOpen);
            Assert.Equal(GameMaster.SqliteRemoteFilePath, GameMaster.SqliteLocalFilePath);
            Assert.Equal(7, m_character.GetAll().Count);
            DateTime written = File.GetLastWriteTimeUtc(GameMaster.SqliteLocalFilePath);

            Host.Reset();
            StartAndReachHome();
            Assert.Equal(written, File.GetLastWriteTimeUtc(GameMaster.SqliteLocalFilePath));
            Assert.True(GameMaster.Instance.IsOpen);
        }

        // Taps the next button of the tutorial's balloons as each comes up; their texts.
        static List<string> TapBalloons(int aCount)
        {
            var texts = new List<string>();
            for (int i = 0; i < aCount; i++)
            {
                TutorialFukidashi balloon = null;
                Assert.True(Host.RunUntil(() => (balloon = Host.Find("TutorialFukidashi(Clone)")?.GetComponent<TutorialFukidashi>()) != null && balloon.m_nextButton.enabled, 10f), "no balloon " + i);
                texts.Add(balloon.m_fukidashiText.text);
                Host.Click(balloon.m_nextButton.gameObject);
                Host.RunFor(0.5f);
            }
            return texts;
        }

        [Fact]
        public void NewUser_StartsTheFirstPlay_AndItsLastStepsEndItAtHome()
        {
            // A new player has no step: the start opens the first gacha, which draws and saves the next step.
            fx.Server.State.Template.user.first_tutorial_step = 0;
            Start.Boot();
            Assert.True(Host.RunUntil(() => SceneMan.i != null && SceneMan.i._currentSceneName == "GachaPerformance", 60f), "the first gacha did not draw");
            var user = fx.Server.State.FindUser(Player.Instance.uid);
            Assert.Equal((int)TutorialMan.FirstTutorialStep.FirstGachaEnd, user.first_tutorial_step);

            // Started again at its last explanation, the home runs it; the last comic ends the tutorial at home.
            lock (fx.Server.Lock)
            {
                user.first_tutorial_step = (int)TutorialMan.FirstTutorialStep.LastExplanation;
            }
            Host.Reset();
            Start.Boot();
            Assert.Contains("すべきことに迷った時は\n『イア様からの司令』を見ると良いわ。", TapBalloons(5));
            Assert.True(Host.RunUntil(() => ComicScenePresenter.Instance != null && ComicScenePresenter.Instance._manager != null, 10f), "the last comic did not open");
            Host.RunFor(1f);
            Host.Click(ComicScenePresenter.Instance._allSkipButton.gameObject);
            Assert.True(Host.RunUntil(() => Home.Instance != null && Home.Instance._isSceneOpenEventDone, 10f), "the home did not open");
            Assert.Equal((int)TutorialMan.FirstTutorialStep.Finish, user.first_tutorial_step);
        }
    }
}
