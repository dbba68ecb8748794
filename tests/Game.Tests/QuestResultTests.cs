using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The quest result after a won battle, as the battle opens it: the clear time, the
    /// exp and level the server paid, the first-clear stones, and the way back to the area.
    /// </summary>
    public sealed class QuestResultTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();
        readonly TutorialMan.FirstTutorialStep step = TutorialMan._firstTutorialStep;
        readonly TutorialMan.IndividualTutorialType[] flagged = TutorialMan._flaggedIndividualTutorialList.ToArray();

        public void Dispose()
        {
            TutorialMan._firstTutorialStep = step;
            TutorialMan._flaggedIndividualTutorialList.Clear();
            TutorialMan._flaggedIndividualTutorialList.AddRange(flagged);
            fx.Dispose();
        }

        static void Tap(Button aButton)
        {
            Host.Click(aButton.gameObject);
            Host.RunFor(0.5f);
        }

        [Fact]
        public void WonBattle_ResultShowsExpLevelUpAndFirstClear_ThenTheUnlockedFeature()
        {
            lock (fx.Server.Lock)
            {
                fx.Server.State.Template.user.lv = 5;
                fx.Server.State.Template.user.exp = 2495;
                fx.Server.State.Template.user.finished_tutorials.Add((int)TutorialMan.IndividualTutorialType.Garage);
            }
            GameFixture.StartToHome();
            // The seed's player is past the first tutorial (the login brings its step back); no feature tutorial waiting.
            TutorialMan._flaggedIndividualTutorialList.Clear();
            ulong stone = Player.Instance.Stone.Value;
            Player.Instance.Battle.SelectedQuestId = 1;
            Player.Instance.Battle.SelectedAreaId = 1;
            Player.Instance.Battle.SelectQuestInfo = new QuestInfo { id = 1 };
            Player.Instance.Battle.BattleGears = new ulong[] { Player.Instance.main_gear.uId, 0, 0 };
            VGQuestTPSManager.PushSceneToQuestTPS();
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestBattleResult", 120f), "the battle did not end in the result");
            float clearTime = VGQuestTPSManager.i._clearTime;

            var result = ((QuestBattleResultScenePresenter)UnityEngine.Object.FindObjectOfType(typeof(QuestBattleResultScenePresenter)))._result;
            Assert.True(Host.RunUntil(() => result.btnOK.gameObject.activeInHierarchy && FadeMan.i._fade == 0f, 30f), "the gear phase did not end");
            var ts = TimeSpan.FromSeconds((int)clearTime);
            Assert.Equal(string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds), result.txtHeaderTime.text);
            // The gear's seven parts at their level, 1.
            Assert.All(result.resultParts, p => Assert.Equal("Lv.1", p.txtLv.text));

            Tap(result.btnOK);
            Assert.Equal(2, result.Phase.Value);
            Host.RunFor(2f);
            Assert.True(result.btnOK.gameObject.activeInHierarchy, "the summary did not end");
            Assert.Equal("Lv.6", result.resultLast.txtUserLv.text);
            Assert.Equal("2505", result.resultLast.txtUserExp.text);
            Assert.True(result.resultLast.goUserLvUp.activeSelf);
            Assert.Equal(6, Player.Instance.Lv.Value);
            // The level-up flags the features open at it that the player has not finished (the login brought those back).
            Assert.Contains(TutorialMan.IndividualTutorialType.TrainingCenter, TutorialMan._flaggedIndividualTutorialList);
            Assert.DoesNotContain(TutorialMan.IndividualTutorialType.Garage, TutorialMan._flaggedIndividualTutorialList);

            Tap(result.btnOK);
            Assert.Equal(3, result.Phase.Value);
            Assert.Equal("5", result.resultBonus.txtStone.text);
            Assert.Equal(stone + 5, Player.Instance.Stone.Value);

            // The quest's closing lines, tapped through, then the first feature the level-up opened is announced.
            Tap(result.btnOK);
            for (int i = 0; i < 20 && !Host.Tree("Manager").Contains("ファクトリー\\nが解放されました！"); i++)
            {
                var box = (OpeningProduction_TextBox)UnityEngine.Object.FindObjectOfType(typeof(OpeningProduction_TextBox));
                if (box != null)
                {
                    Host.Click(box.transform.Find("m_textSkipButton").gameObject);
                }
                Host.RunFor(2f);
            }
            Assert.Contains("ファクトリー\\nが解放されました！", Host.Tree("Manager"));
        }
    }
}
