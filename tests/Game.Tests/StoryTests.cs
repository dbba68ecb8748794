using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Story and tutorials (J53–J57): the scenario dialogue box, the opening, the comics, the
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
            Assert.True(Host.RunUntil(() => BaseTownScenePresenter.Instance != null && CommonUIMan.i != null, 10f));
            Host.RunFor(1f);
        }

        static T Find<T>() where T : UnityEngine.Object
        {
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
            for (int i = 0; i < 20 && box != null; i++)
            {
                Host.RunFor(2f);
                if (box == null)
                {
                    break;
                }
                string line = (plate.activeSelf ? name.text : "") + ": " + text.text;
                if (lines.Count == 0 || lines[lines.Count - 1] != line)
                {
                    lines.Add(line);
                }
                Host.Click(next);
            }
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
            Player.Instance.QuestsInfos.Add(new QuestInfo { id = 1, is_cleared = true });
            done = false;
            OpeningProduction_TextBox.ShowQuestScenario(1, OpeningProduction_TextBox.QuestScenarioTiming.Before, null, () => done = true);
            Assert.True(done);
            Assert.True(Find<OpeningProduction_TextBox>() == null);

            // The detail screens' path shows it even so.
            done = false;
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
    }
}
