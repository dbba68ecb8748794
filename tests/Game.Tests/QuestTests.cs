using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Quests (J37–J40): the world map, the area map, the quest detail and the event tower, opened
    /// from the start as Play does.
    /// </summary>
    public sealed class QuestTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        static T Field<T>(object aTarget, string aName)
        {
            return (T)aTarget.GetType().GetField(aName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(aTarget);
        }

        GameServerStandIn.User ServerUser { get { return fx.Server.State.FindUser(Player.Instance.uid); } }

        void Boot()
        {
            GameFixture.StartToHome();
        }

        /// <summary>
        /// Marks quests cleared on the server, as battles won would (all missions of the first).
        /// </summary>
        void ClearOnServer(params int[] aQuestIds)
        {
            lock (fx.Server.Lock)
            {
                foreach (int id in aQuestIds)
                {
                    ServerUser.quests.Add(new GameServerStandIn.QuestClear { id = id, clear_time = 90, mission_clear = new[] { true, id == aQuestIds[0], false } });
                }
            }
        }

        QuestMapScenePresenter OpenWorldMap()
        {
            SceneMan.Push("QuestMap", QuestMapScenePresenter.MapState.Normal);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestMap" && QuestMapScenePresenter.i != null, 15f));
            Host.RunFor(1f);
            return QuestMapScenePresenter.i;
        }

        [Fact]
        public void WorldMap_OpensTheFirstArea_NotALockedOne()
        {
            Boot();
            var map = OpenWorldMap();
            Assert.Equal(new[] { 1 }, Player.Instance.OpenArea);
            var cells = Field<QuestMapCell[]>(map, "mapCells");
            Assert.Equal("はじまりの荒野", cells[0].txtName.text);
            Assert.True(cells[0].btnSortie.gameObject.activeSelf);
            Assert.False(cells[0].prefabOutLine.activeSelf);
            Assert.False(cells[1].btnSortie.gameObject.activeSelf);
            Assert.True(cells[1].prefabOutLine.activeSelf);

            Host.Click(cells[0].btnSortie.gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "QuestSelect", 5f), "the area did not open");
            Assert.Equal(1, Player.Instance.Battle.SelectedAreaId);
        }
    }
}
