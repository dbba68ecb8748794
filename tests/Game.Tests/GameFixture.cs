using System;
using System.IO;
using GameServerStandIn;
using UnityEngine;
using Xunit;

// The engine stand-in, the server clock and the game's statics are process-wide: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    /// <summary>
    /// A fresh world for one test: the game server stand-in in-process on a free loopback port
    /// (Host.ServerUrl points every request there), a new persistentDataPath, Host reset.
    /// </summary>
    public sealed class GameFixture : IDisposable
    {
        public const float MaxSeconds = 15f;

        public readonly GameServer Server;
        public readonly string DataPath;

        public GameFixture()
        {
            DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(DataPath);
            Application.persistentDataPath = DataPath;
            Host.Reset();
            // The tutorials' progress is the game's static state: each test starts with none.
            TutorialMan._firstTutorialStep = TutorialMan.FirstTutorialStep.None;
            TutorialMan._runningIndividualTutorialType = TutorialMan.IndividualTutorialType.None;
            TutorialMan._flaggedIndividualTutorialList.Clear();
            TutorialMan._finishedIndividualTutorialList.Clear();
            Server = GameServer.Start(0);
            // A new player of the seed is at the first play's start; tests start past it (and its quest's level-up) unless they set it back to 0.
            Server.State.Template.user.first_tutorial_step = (int)TutorialMan.FirstTutorialStep.Finish;
            Server.State.Template.user.lv = 5;
            Server.State.Template.user.exp = 1800;
            Host.ServerUrl = Server.BaseUrl;
        }

        /// <summary>
        /// Starts a call whose callbacks invoke done, then steps frames until done ran.
        /// </summary>
        public void Await(Action<Action> call, float maxSeconds = MaxSeconds)
        {
            bool ran = false;
            call(() => ran = true);
            Assert.True(Host.RunUntil(() => ran, maxSeconds), "the call's callback did not run");
        }

        /// <summary>
        /// Logs in through GameApi.Login and fails the test when it fails.
        /// </summary>
        public void Login()
        {
            string error = null;
            Await(done => GameApi.Login(done, e => { error = e; done(); }));
            Assert.Null(error);
        }

        /// <summary>
        /// Starts as Play does and goes on to the home, tapping through the login bonus screen
        /// when the login granted one.
        /// </summary>
        public static void StartToHome()
        {
            Start.Boot();
            Assert.True(Host.RunUntil(() => (LoginBonus)UnityEngine.Object.FindObjectOfType(typeof(LoginBonus)) != null || (Home.Instance != null && SceneMan.i._currentSceneName == "HomeNew"), 60f), "the start did not reach the login bonus or HomeNew");
            LoginBonus bonus = (LoginBonus)UnityEngine.Object.FindObjectOfType(typeof(LoginBonus));
            if (bonus != null)
            {
                Host.RunFor(0.5f);
                Host.Click(bonus.transform.Find("btnBg").gameObject);
            }
            Assert.True(Host.RunUntil(() => Home.Instance != null && SceneMan.i._currentSceneName == "HomeNew" && Home.Instance._isSceneOpenEventDone, 60f), "the start did not reach HomeNew");
        }

        public void Dispose()
        {
            // A tap blocks every button for 0.3 s on a countdown that Reset would drop.
            Host.RunFor(0.5f);
            Host.Reset();
            // The tutorials' state is static in the game and a test may have moved it on: a fresh process has none.
            TutorialMan._firstTutorialStep = TutorialMan.FirstTutorialStep.None;
            TutorialMan._runningIndividualTutorialType = TutorialMan.IndividualTutorialType.None;
            TutorialMan._finishedIndividualTutorialList.Clear();
            TutorialMan._flaggedIndividualTutorialList.Clear();
            Host.ServerUrl = null;
            Server.Stop();
            try
            {
                Directory.Delete(DataPath, true);
            }
            catch (IOException)
            {
            }
        }
    }
}
