/*
 * Drives scenario, tutorial and comic screens after a real login and master download, reading the
 * dialogue box's Text components and tapping its skip button through Host. StartLoggedIn stops
 * after the master download without loading home; StartInTown then opens BaseTown so the common UI
 * exists. Tutorial progress is checked both in TutorialMan's static step and in the server user's
 * first_tutorial_step, the latter under fx.Server.Lock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Story and tutorials: the scenario dialogue box, the opening, the comics, the
    /// highlight toolkit and the tutorial debug menus.
    /// </summary>
    public sealed class StoryTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            Host.RunFor(0.5f);
            fx.Dispose();
        }

        /// <summary>
        /// Fills the scene list, loads the Manager scene, logs in and waits for the master
        /// download, in that order; the comic rows checked below are read from that master.
        /// </summary>
        void StartLoggedIn()
        {
            Start.FillScenes();
            SceneManager.LoadScene("Manager");
            fx.Login();
            fx.Await(done => MasterMan.i.DownLoadMasterSqlite(done));
        }

        // A scene under the common UI, where the quest and crew screens show their scenarios.
        void StartInTown()
        {
            StartLoggedIn();
            SceneMan.Push("BaseTown");
            // BaseTown's presenter and CommonUIMan must both exist before scenarios are shown.
            Assert.True(Host.RunUntil(() => BaseTownScenePresenter.Instance != null && CommonUIMan.i != null, 10f));
            Host.RunFor(1f);
        }

        static T Find<T>() where T : UnityEngine.Object
        {
            // Returns null, by Unity's comparison, when no active object of type T exists.
            return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
        }

        // Taps the dialogue box on until it is gone; returns each line shown, as typed out in full.
        static List<string> ReadScenario(OpeningProduction_TextBox box)
        {
            var lines = new List<string>();
            var text = box.transform.Find("m_text").GetComponent<Text>();
            var plate = box.transform.Find("m_characterNamePlate").gameObject;
            var name = box.transform.Find("m_characterNameText").GetComponent<Text>();
            var next = box.transform.Find("m_textSkipButton").gameObject;
            // At most 20 taps, so a box that never closes ends the loop instead of hanging the
            // test.
            for (int i = 0; i < 20 && box != null; i++)
            {
                Host.RunFor(2f);
                // box == null uses Unity's check, which is true once the box has been destroyed.
                if (box == null)
                {
                    break;
                }
                // Narration has no name plate, so it is recorded with an empty name, as ": text".
                string line = (plate.activeSelf ? name.text : "") + ": " + text.text;
                // A tap that leaves the same line on screen is recorded only once.
                if (lines.Count == 0 || lines[lines.Count - 1] != line)
                {
                    lines.Add(line);
                }
                Host.Click(next);
            }
            // A last second gives the end callback time to run; callers check it after the lines
            // are returned.
            Host.RunFor(1f);
            return lines;
        }

        [Fact]
        public void QuestScenario_ShowsItsLinesInOrder_AndCallsBackAtTheEnd()
        {
            StartInTown();
            bool done = false;

            OpeningProduction_TextBox.ShowQuestScenario(1, OpeningProduction_TextBox.QuestScenarioTiming.Before, null, () => done = true);
            var box = Find<OpeningProduction_TextBox>();
            Assert.NotNull(box);
            var lines = ReadScenario(box);

            // Player.Instance.Name is filled into the lines that address the player.
            Assert.Equal(new[] { "見張り: 見て、砂煙が上がってる。", "アルト: " + Player.Instance.Name + "、荒野の入口に着いたわ。", "ベル: ギアで進みましょう。" }, lines);
            Assert.True(done);
            Assert.True(Find<OpeningProduction_TextBox>() == null);
        }

        [Fact]
        public void ScenarioRules_TimingPicksTheLines_ClearedOrMissingCallsBackAtOnce_CharaScenarioByKey()
        {
            StartInTown();
            bool done = false;

            // After the quest: only the After lines.
            OpeningProduction_TextBox.ShowQuestScenario(1, OpeningProduction_TextBox.QuestScenarioTiming.After, null, () => done = true);
            Assert.Equal(new[] { "アルト: 入口は片付いたわね。" }, ReadScenario(Find<OpeningProduction_TextBox>()));
            Assert.True(done);

            // A quest with no rows, and a cleared quest: no box, the callback at once.
            done = false;
            OpeningProduction_TextBox.ShowQuestScenario(2, OpeningProduction_TextBox.QuestScenarioTiming.Before, null, () => done = true);
            Assert.True(done);
            // Marking quest 1 as cleared in the client's quest list is enough to skip its
            // scenario.
            Player.Instance.QuestsInfos.Add(new QuestInfo { id = 1, is_cleared = true });
            done = false;
            OpeningProduction_TextBox.ShowQuestScenario(1, OpeningProduction_TextBox.QuestScenarioTiming.Before, null, () => done = true);
            Assert.True(done);
            Assert.True(Find<OpeningProduction_TextBox>() == null);

            // The detail screens' path shows it even so.
            done = false;
            // ShowQuestScenario_ skips the cleared check, so quest 1's 3 Before lines are shown.
            OpeningProduction_TextBox.ShowQuestScenario_(1, OpeningProduction_TextBox.QuestScenarioTiming.Before, null, () => done = true);
            Assert.Equal(3, ReadScenario(Find<OpeningProduction_TextBox>()).Count);
            Assert.True(done);

            // A crew's scenario by crew and scenario id; none for another key.
            Assert.Null(OpeningProduction_TextBox.CheckCharaScenario(1001, 2));
            var chara = OpeningProduction_TextBox.CheckCharaScenario(1001, 1);
            done = false;
            OpeningProduction_TextBox.ShowCharaScenario(chara, null, () => done = true);
            Assert.Equal(new[] { "アルト: " + Player.Instance.Name + "、これからよろしくね。" }, ReadScenario(Find<OpeningProduction_TextBox>()));
            Assert.True(done);
        }

        [Fact]
        public void Opening_PlaysItsProductionsAndScenario_ThenSavesAndRunsTheNextTutorialStep()
        {
            StartLoggedIn();
            // The static step decides what TutorialAction runs.
            TutorialMan._firstTutorialStep = TutorialMan.FirstTutorialStep.OpeningProduction;

            TutorialMan.TutorialAction();
            Assert.True(Host.RunUntil(() => OpeningProductionScenePresenter.Instance != null, 10f));
            var group = OpeningProductionScenePresenter.Instance.GetComponent<ProductionGroup>();
            Assert.True(Host.RunUntil(() => group.m_CompleteFlg, 10f), "the productions did not reach their end");
            var fade = OpeningProductionScenePresenter.Instance.GetComponent<OpeningProduction_ImageFade>();
            // The first fade target has reached full alpha, checked to 3 decimal places.
            Assert.Equal(1f, fade.transform.Find("m_target[0]").GetComponent<Image>().color.a, 3);
            Assert.True(Host.RunUntil(() => Find<OpeningProduction_TextBox>() != null, 5f));
            var lines = ReadScenario(Find<OpeningProduction_TextBox>());

            // The first line is narration, so it has no name.
            Assert.Equal(new[] { ": 荒野の向こうから、敵のギアが迫ってくる。", "アルト: " + Player.Instance.Name + "、出撃よ！" }, lines);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Comic", 10f), "the next step's comic did not open");
            // The next step is set on the client and saved on the server.
            Assert.Equal(TutorialMan.FirstTutorialStep.Comic1_1, TutorialMan._firstTutorialStep);
            lock (fx.Server.Lock)
            {
                Assert.Equal((int)TutorialMan.FirstTutorialStep.Comic1_1, fx.Server.State.Users.Find(u => u.uid == Player.Instance.uid).first_tutorial_step);
            }
        }
    
        [Fact]
        public void Comic_PagesThroughWithItsButtons_AndTheEndRunsTheNextTutorialStep()
        {
            StartLoggedIn();
            // Ending the comic moves this step to Finish.
            TutorialMan._firstTutorialStep = TutorialMan.FirstTutorialStep.Comic_Line16;

            ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.Opening);
            Assert.True(Host.RunUntil(() => ComicScenePresenter.Instance != null && ComicScenePresenter.Instance._manager != null, 10f));
            var comic = ComicScenePresenter.Instance;
            Host.RunFor(1f);
            var pages = comic._manager.m_pageList;
            Assert.Equal(3, pages.Length);
            // Only the first of the 3 pages shows, and there is no back button on it.
            Assert.Equal(new[] { true, false, false }, Array.ConvertAll(pages, p => p.gameObject.activeSelf));
            Assert.False(comic._pageBackButton.gameObject.activeSelf);

            Host.Click(comic._pageAdvanceButton.gameObject);
            Host.RunFor(1f);
            Assert.Equal(new[] { false, true, false }, Array.ConvertAll(pages, p => p.gameObject.activeSelf));
            Assert.True(comic._pageBackButton.gameObject.activeSelf);
            // Back returns to page 0.
            Host.Click(comic._pageBackButton.gameObject);
            Host.RunFor(1f);
            Assert.Equal(0, comic._manager.m_currentPageNum);
            Assert.True(pages[0].gameObject.activeSelf);
            // Two advances reach the last page.
            for (int i = 0; i < 2; i++)
            {
                Host.Click(comic._pageAdvanceButton.gameObject);
                Host.RunFor(1f);
            }
            Assert.Equal(new[] { false, false, true }, Array.ConvertAll(pages, p => p.gameObject.activeSelf));

            // Going on from the last page ends the comic: the tutorial's last step is saved.
            Host.Click(comic._pageAdvanceButton.gameObject);
            // The client step changes at once on the tap; the server save comes later, so it is
            // polled.
            Assert.Equal(TutorialMan.FirstTutorialStep.Finish, TutorialMan._firstTutorialStep);
            Assert.True(Host.RunUntil(() =>
            {
                lock (fx.Server.Lock)
                {
                    return fx.Server.State.FindUser(Player.Instance.uid).first_tutorial_step == (int)TutorialMan.FirstTutorialStep.Finish;
                }
            }, 10f), "the step was not saved");

            // Every comic the code starts has its row; the tower map hands its comic as a ToComicData.
            Assert.All((ComicScenePresenter.ComicType[])Enum.GetValues(typeof(ComicScenePresenter.ComicType)), t => Assert.NotNull(DB.Master.m_comic.Find(x => x.comic_type == (int)t)));
            ComicScenePresenter.StartComic(new ComicScenePresenter.ToComicData(ComicScenePresenter.ComicType.Comic_AfterEventTower_1001, "EventTowerMap", "1"));
            // A new presenter instance shows that the tower's comic opened.
            Assert.True(Host.RunUntil(() => ComicScenePresenter.Instance != comic && ComicScenePresenter.Instance != null && ComicScenePresenter.Instance._manager != null, 10f), "the tower's comic did not open");
        }

        [Fact]
        public void NameInput_ChecksTheName_AndSavesAGoodOneOnTheServer()
        {
            StartLoggedIn();
            // The InputName comic hosts the name input.
            SceneMan.Push("Comic", ComicScenePresenter.ComicType.InputName);
            Assert.True(Host.RunUntil(() => Find<UserNameInputCheck>() != null, 10f));
            Host.RunFor(1f);
            var check = Find<UserNameInputCheck>();
            var input = check.m_EditorInputField;
            var ok = check.m_okButton._button;
            // The field starts with the current name.
            Assert.Equal(Player.Instance.Name, input.text);

            // Empty or a banned word is refused on the spot, a too-long name by the server: the reason on the button's text.
            foreach (var bad in new[] { "", "あいうえおかきくけこさ", "ばかもの" })
            {
                // The three tries are empty, 11 characters long and a banned word; each must leave
                // a reason instead of OK.
                Host.Type(input.gameObject, bad);
                Host.Click(ok.gameObject);
                Host.RunFor(0.5f);
                Assert.NotEqual("OK", check.m_infomationText.text);
            }
            // None of them changed the name.
            Assert.Equal("プレイヤー", Player.Instance.Name);

            Host.Type(input.gameObject, "アルファ");
            Host.RunFor(0.5f);
            Host.Click(ok.gameObject);
            // The save completes later, so the client name is polled before the server's is
            // checked.
            Assert.True(Host.RunUntil(() => Player.Instance.Name == "アルファ", 5f), "the name was not saved");
            lock (fx.Server.Lock)
            {
                Assert.Equal("アルファ", fx.Server.State.FindUser(Player.Instance.uid).name);
            }
        }
    
        [Fact]
        public void MaskGroup_ShowsEachStepsBalloonInTurn_AndCallsBackAfterTheLast()
        {
            StartInTown();
            // The entry is set only around AddComponent, where the group builds the 2 mask
            // switches checked below, and removed in finally so it never outlives that call.
            Host.PlaceholderArrays["TutorialButtonMaskGroup.m_maskSwitch"] = 2;
            TutorialButtonMaskGroup group;
            try
            {
                group = new GameObject("Group").AddComponent<TutorialButtonMaskGroup>();
            }
            finally
            {
                Host.PlaceholderArrays.Remove("TutorialButtonMaskGroup.m_maskSwitch");
            }
            var steps = group.GetComponentsInChildren<TutorialButtonMaskSwitch>();
            Assert.Equal(2, steps.Length);
            for (int i = 0; i < steps.Length; i++)
            {
                // Each step gets an overlay, a next button, no finger, and a balloon below with
                // its own text.
                steps[i].m_isOverlay = true;
                steps[i].m_isNextButton = true;
                steps[i].fingerPos = TutorialFinger.Direction.None;
                steps[i].fukidashiPos = TutorialFinger.Direction.Down;
                steps[i].fukidashiText = "ステップ" + (i + 1);
            }
            bool done = false;

            group.TutorialStart(() => done = true);
            var shown = new List<string>();
            // At most 3 rounds for 2 steps, so a missing callback cannot loop forever; the loop
            // stops once done is set.
            for (int i = 0; i < 3 && !done; i++)
            {
                Host.RunFor(1f);
                var balloon = Find<TutorialFukidashi>();
                shown.Add(balloon.m_fukidashiText.text);
                Host.Click(balloon.m_nextButton.gameObject);
                Host.RunFor(0.5f);
            }

            // Two balloons in order, then the callback after the second.
            Assert.Equal(new[] { "ステップ1", "ステップ2" }, shown);
            Assert.True(done);
        }
    
        // The top popup, and a tap on its button with that label.
        static CommonPopUp TopPopUp()
        {
            // The cast throws if the top popup is not a CommonPopUp.
            return (CommonPopUp)PopUpMan.i._popUpList[PopUpMan.i._popUpList.Count - 1];
        }

        static string Body(CommonPopUp pop)
        {
            return pop.transform.Find("txt_body").GetComponent<Text>().text;
        }

        static void ClickLabel(Component root, string label)
        {
            // Matches the label's Text exactly, then clicks the Button above it.
            var text = Array.Find(root.GetComponentsInChildren<Text>(), t => t.text == label);
            Assert.True(text != null, "no button " + label);
            Host.Click(text.GetComponentInParent<Button>().gameObject);
            Host.RunFor(1f);
        }

        [Fact]
        public void DebugMenus_OpenTheOpening_AndAFeatureTutorialAfterItsLevelCheck()
        {
            StartInTown();

            // The debug menu's opening button, confirmed, opens the opening.
            var menu = PopUpMan.i.ShowTutorialDebugPopUp();
            Host.RunFor(1f);
            // The menu's content holds the opening button.
            Host.Click(menu.GetComponentInChildren<TutorialDebugPopUpContent>().transform.Find("_openingProductionButton").gameObject);
            Host.RunFor(1f);
            Assert.Equal("OP演出を開始しますか？", Body(TopPopUp()));
            ClickLabel(TopPopUp(), "はい");
            Assert.True(Host.RunUntil(() => OpeningProductionScenePresenter.Instance != null, 10f));

            // A feature tutorial below its level: the level is asked for, nothing is flagged.
            Player.Instance.Lv.Value = 3;
            // The training center needs level 4, and 3 is below it.
            var list = PopUpMan.i.ShowIndividualTutorialPopUp();
            Host.RunFor(1f);
            ClickLabel(list, "トレーニングセンター");
            ClickLabel(TopPopUp(), "はい");
            Assert.Equal("レベルを4以上にする必要があります！", Body(TopPopUp()));
            Assert.DoesNotContain(TutorialMan.IndividualTutorialType.TrainingCenter, TutorialMan._flaggedIndividualTutorialList);
            // The list popup stays open under the message, so the same list is tapped again below.
            ClickLabel(TopPopUp(), "もどる");

            // At its level: flagged, started, and its unlock is announced.
            Player.Instance.Lv.Value = 5;
            // 5 is above the required 4.
            ClickLabel(list, "トレーニングセンター");
            ClickLabel(TopPopUp(), "はい");
            Assert.Contains(TutorialMan.IndividualTutorialType.TrainingCenter, TutorialMan._flaggedIndividualTutorialList);
            Assert.Equal(TutorialMan.IndividualTutorialType.TrainingCenter, TutorialMan._runningIndividualTutorialType);
            Assert.Equal("トレーニングセンター\nが解放されました！", Body(TopPopUp()));
        }
    }
}
