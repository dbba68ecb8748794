/*
 * Tests the framework under the screens: the scene stack, background music, asset-bundle download
 * and load, local notifications on focus change, loading tips, camera letterboxing and the frame
 * counter. Each test gets a fresh instance, so the constructor and Dispose bracket every test. The
 * constructor fills the scene table, loads the managers' scene and steps once, so that singletons
 * such as SceneMan.i, SoundMan.i and FadeMan.i exist before a test body runs. Time only moves when
 * a test calls Host.RunFor, RunUntil or Step, so each assertion sits after the exact stretch of
 * simulated time it depends on.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.SimpleAndroidNotifications;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The framework the screens rest on: scenes, sound, asset bundles, app lifecycle,
    /// with the managers' scene loaded as the start loads it.
    /// </summary>
    public sealed class FrameworkTests : IDisposable
    {
        /// <summary>
        /// Disposed with the test class, after each test, so no login or server state carries into
        /// the next test.
        /// </summary>
        readonly GameFixture fx = new GameFixture();

        public FrameworkTests()
        {
            // The scene table is filled before the load so that "Manager" resolves, and the single
            // Step lets its components start before the test runs.
            Start.FillScenes();
            SceneManager.LoadScene("Manager");
            Host.Step();
        }

        public void Dispose()
        {
            fx.Dispose();
        }

        /// <summary>
        /// A scene that records what SceneMan calls on it.
        /// </summary>
        class ProbeScene : SceneBehaviour
        {
            /// <summary>
            /// Static so that every ProbeScene instance appends to one log. Because of that it
            /// outlives each test and has to be cleared at the start of a test.
            /// </summary>
            public static readonly List<string> Calls = new List<string>();

            /// <summary>
            /// Logs the active scene and argument, then adds one load job and marks it done half a
            /// second later. A test's RunFor(2f) after each Push or Pop gives that job time to
            /// finish.
            /// </summary>
            public override void LoadPreparation(object aArgument)
            {
                Calls.Add(SceneManager.GetActiveScene().name + " prepare " + aArgument);
                _LoadJob++;
                this.WaitForSeconds(0.5f, () => _LoadJobDone++);
            }

            public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
            {
                // The base call runs first so that _argument is set before it is logged.
                base.OnLoaded(aArgument, aOnFadeInDone);
                Calls.Add(SceneManager.GetActiveScene().name + " loaded " + _argument);
            }
        }

        [Fact]
        public void SceneMan_PushThenPop_PreparesBeforeLoaded_AndReturnsWithItsArgument()
        {
            // Cleared first, because the static log keeps entries from any earlier use.
            ProbeScene.Calls.Clear();
            Host.Scenes["ProbeA"] = new[] { typeof(ProbeScene) };
            Host.Scenes["ProbeB"] = new[] { typeof(ProbeScene) };

            SceneMan.Push("ProbeA", "a");
            Host.RunFor(2f);
            SceneMan.Push("ProbeB", "b");
            Host.RunFor(2f);
            SceneMan.Pop();
            Host.RunFor(2f);

            // The last pair shows that Pop reloads ProbeA and runs its preparation again with the
            // original argument "a", not with ProbeB's "b".
            Assert.Equal(new[] { "ProbeA prepare a", "ProbeA loaded a", "ProbeB prepare b", "ProbeB loaded b", "ProbeA prepare a", "ProbeA loaded a" }, ProbeScene.Calls);
            Assert.Equal("ProbeA", SceneMan.i._currentSceneName);
            // A fade of 0 means the fade-in after the last load has finished.
            Assert.Equal(0f, FadeMan.i._fade);
        }

        [Fact]
        public void Bgm_SwitchesTrack_AndTheSameTrackKeepsPlaying()
        {
            // Finds the one AudioSource on the sound manager whose clip name starts with "BGM_".
            // Single throws if no such source exists or if two do.
            AudioSource Bgm() => SoundMan.i.GetComponents<AudioSource>().Single(a => a.clip != null && a.clip.name.StartsWith("BGM_"));

            SoundMan.i.PlayBgm(SoundMan.BgmType.Home);
            Assert.Equal("BGM_Home", Bgm().clip.name);
            Assert.True(Bgm().isPlaying && Bgm().loop);
            Host.RunFor(1.5f);
            // After 1.5 s of play, the position is recorded so that replaying the same track can
            // be shown to leave it where it was instead of restarting at 0.
            float time = Bgm().time;
            SoundMan.i.PlayBgm(SoundMan.BgmType.Home);
            Assert.Equal(time, Bgm().time);

            SoundMan.i.PlayBgm(SoundMan.BgmType.MyTown);
            Assert.Equal("BGM_MyTown", Bgm().clip.name);
            Assert.Equal(SoundMan.BgmType.MyTown, SoundMan.i._nowBgm);
        }

        [Fact]
        public void AssetBundles_UpdateInfo_DownloadWithProgress_AndCancelStopsTheQueue()
        {
            fx.Login();
            AssetBundleMan.PrepareAssetBundleFolder();
            // Login and the bundle-info update come first so that the download requests below know
            // which bundles the categories hold.
            fx.Await(done => AssetBundleMan.i.UpdateAssetBundleInfoAll(done));
            string anime = Path.Combine(Application.persistentDataPath, "AssetBundle/Android/Anime/anime_op@1");
            string voice = Path.Combine(Application.persistentDataPath, "AssetBundle/Android/Voice/voice_01001_standby_0@1");

            AssetBundleMan.i.DownloadReqByCategory(Def.Enum.ABCategory.Anime);
            bool done1 = false;
            AssetBundleMan.i.StartDownload(() => done1 = true);
            // Progress is still 0 right after StartDownload, because no time has run yet. It
            // reaches 1 once the completion callback fires.
            Assert.Equal(0f, AssetBundleMan.i._downloadProgress);
            Assert.True(Host.RunUntil(() => done1, 10f));
            Assert.Equal(1f, AssetBundleMan.i._downloadProgress);
            Assert.True(File.Exists(anime));
            // Loaded by category and name, from the saved file; its assets are blank placeholders.
            Sprite frame = null;
            AssetBundleMan.i.LoadAssetBundleAsync(Def.Enum.ABCategory.Anime, "anime_op",
                ab => AssetBundleMan.i.LoadSingleAssetAsync<Sprite>(ab, "op_frame", s => frame = s, () => { }));
            Assert.True(Host.RunUntil(() => frame != null, 5f));
            Assert.Equal("op_frame", frame.name);

            // With two bundles queued, a cancel lets the one in flight finish and drops the rest.
            File.Delete(anime);
            // The info is refreshed after the delete so that the anime bundle counts as missing
            // again and gets queued.
            fx.Await(done => AssetBundleMan.i.UpdateAssetBundleInfoAll(done));
            AssetBundleMan.i.DownloadReqByCategoryList(new List<Def.Enum.ABCategory> { Def.Enum.ABCategory.Anime, Def.Enum.ABCategory.Voice });
            AssetBundleMan.i.StartDownload(() => { });
            // Cancelling right after the start: the in-flight anime bundle still finishes
            // (progress 1, file present), and the queued voice bundle is never fetched.
            AssetBundleMan.i.DownloadCancel();
            Host.RunFor(2f);
            Assert.Equal(1f, AssetBundleMan.i._downloadProgress);
            Assert.True(File.Exists(anime));
            Assert.False(File.Exists(voice));

            // A bundle downloaded but waiting to be saved later still answers a load (with nothing yet).
            AssetBundleMan.i.SetSaveLater();
            AssetBundleMan.i.DownloadReqByCategory(Def.Enum.ABCategory.Voice);
            fx.Await(done => AssetBundleMan.i.StartDownload(done));
            // The load calls back even though the bundle has not been saved yet. Await only
            // returns once done is called.
            fx.Await(done => AssetBundleMan.i.LoadAssetBundleAsync(Def.Enum.ABCategory.Voice, "voice_01001_standby_0", ab => done()));
        }

        [Fact]
        public void LocalPushes_AreScheduledWhenFocusIsLost_AndCancelledWhenItReturns()
        {
            fx.Login();
            NotificationManager.CancelAll();
            // One expedition ends 10 minutes after server time and the other ended a minute ago,
            // so only the first should produce a notification.
            ManagerPresenter.i.AddExpeditionLocalPush("荒野", GameApiBase.NowServerTimeDateTime.AddMinutes(10));
            ManagerPresenter.i.AddExpeditionLocalPush("砂の谷", GameApiBase.NowServerTimeDateTime.AddMinutes(-1));

            // Losing focus is what schedules the notifications. Two are expected: the future
            // expedition and the stamina recovery.
            Host.SetFocus(false);
            // The finished expedition gets none; stamina below its maximum gets one.
            Assert.Equal(2, NotificationManager.Pending.Count);
            Assert.Contains(NotificationManager.Pending, p => p.Message.Contains("荒野") && p.Delay == TimeSpan.FromMinutes(10));
            // The stamina delay is 3 minutes for each missing point plus 1. For example, 5 points
            // short gives 5 × 3 + 1 = 16 minutes.
            int minutes = (Player.Instance.MaxStamina - Player.Instance.Stamina.Value) * 3 + 1;
            Assert.Contains(NotificationManager.Pending, p => p.Delay == TimeSpan.FromMinutes(minutes));

            Host.SetFocus(true);
            Assert.Empty(NotificationManager.Pending);
        }

        [Fact]
        public void LoadingTips_ShowATipFromTheMaster_AndGoAwayWhenHidden()
        {
            fx.Login();
            // The tip text comes from the master data, so the master database has to be downloaded
            // before the tips are shown.
            fx.Await(done => MasterMan.i.DownLoadMasterSqlite(done));

            LoadingMan.i.ShowShortLoadingTips();
            Host.RunFor(1f);
            Assert.True(LoadingTips.i != null);
            Text title = LoadingTips.i.GetComponentsInChildren<Text>().Single(t => t.name == "_TipsTitle");
            // Any title from m_tips passes. The test only checks that the shown tip comes from the
            // master data.
            Assert.Contains(title.text, DB.Master.m_tips.GetAll().Select(t => t.title));

            LoadingMan.i.HideLoadingTips();
            Host.RunFor(1f);
            Assert.True(LoadingTips.i == null);
            Assert.Equal(0f, FadeMan.i._fade);
        }

        [Fact]
        public void ScreenHelpers_LetterboxTheCamera_AndCountFrames()
        {
            // A 1440×1920 screen has a 0.75 aspect ratio. The setter shrinks the viewport to 0.75
            // wide and centres it, leaving 0.125 on each side (0.125 + 0.75 + 0.125 = 1).
            Screen.width = 1440;
            Screen.height = 1920;
            try
            {
                Camera camera = new GameObject("Camera", typeof(Camera), typeof(CameraAspectratioSetter)).GetComponent<Camera>();
                Assert.Equal(4.8f, camera.orthographicSize, 3);
                Assert.Equal(new Rect(0.125f, 0f, 0.75f, 1f), camera.rect);
            }
            finally
            {
                // Restored in finally so that later steps run at 540×960 even if an assertion
                // above fails.
                Screen.width = 540;
                Screen.height = 960;
            }
            Host.RunFor(1f);
            // After one simulated second the FPS label reads 30.
            Assert.Equal("Fps:30", Fps.i.GetComponentsInChildren<Text>().Single(t => t.name == "txtFps").text);
        }
    }
}
