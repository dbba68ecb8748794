using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Parts and materials: the material storage (J34) and the result's exp gauges (J36).
    /// </summary>
    public sealed class PartsTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        /// <summary>
        /// The material names the list's cells show, top first.
        /// </summary>
        static List<string> MaterialNames()
        {
            var list = ((MaterialListPopupContents)UnityEngine.Object.FindObjectOfType(typeof(MaterialListPopupContents)));
            return list._scroller.ScrollRect.content.GetComponentsInChildren<MaterialCellView>().OrderBy(c => c.cellIndex)
                .SelectMany(c => c.GetComponentsInChildren<UISysMMaterialName>()).Select(n => n._text.text).ToList();
        }

        [Fact]
        public void MaterialStorageListsOwnedThenMissingMaterials()
        {
            lock (fx.Server.Lock)
            {
                fx.Server.State.Template.user.materials.Remove(901003);
            }
            GameFixture.StartToHome();
            SceneMan.Push("MaterialStorage");
            Assert.True(Host.RunUntil(() => ((MaterialListPopupContents)UnityEngine.Object.FindObjectOfType(typeof(MaterialListPopupContents))) != null && MaterialNames().Count > 0, GameFixture.MaxSeconds), "no material list");
            Assert.Equal(new[] { "鉄板", "歯車", "ガーディアン設計図" }, MaterialNames());
            Assert.NotNull(SingletonBehaviour<PopUpMan>.i.QuestInfoList);

            // The filter's second choice: the master's materials the user has none of.
            ((MaterialListPopupContents)UnityEngine.Object.FindObjectOfType(typeof(MaterialListPopupContents))).GetComponentInChildren<SortFilter2>().Select(0, 1);
            Host.RunFor(0.2f);
            Assert.Equal(new[] { "合金" }, MaterialNames());
        }

        [Fact]
        public void CrewGaugeFillsPerLevelThenGrowsFromEmptyToTheNewRatio()
        {
            Start.FillScenes();
            var window = new GameObject("CharaWindow").AddComponent<CharaWindow>();
            var gauge = window.GetComponentsInChildren<Image>(true).First(c => c.name == "_charaGauges[0]");
            var lvup = window.GetComponentsInChildren<Text>(true).First(c => c.name == "_charaLvupTxts[0]");
            lvup.enabled = false;

            window.UpdateGauge(0, 2, 0.3f);
            var fills = new List<float>();
            for (int i = 0; i < 6 * 30; i++)
            {
                Host.Step();
                fills.Add(gauge.fillAmount);
            }
            // Two full fills (one per level), then the final fill from empty.
            int firstFull = fills.FindIndex(f => f >= 0.99f);
            Assert.True(firstFull >= 0, "the gauge never filled");
            int secondFull = fills.FindIndex(firstFull + 1, f => f < 0.5f);
            Assert.True(secondFull > 0 && fills.FindIndex(secondFull, f => f >= 0.99f) > 0, "no second level's fill");
            int last = fills.FindLastIndex(f => f >= 0.99f);
            Assert.True(fills[last + 1] < 0.05f, "the final fill did not start from empty: " + fills[last + 1]);
            Assert.Equal(0.3f, fills.Last(), 2);

            // No level: from the current fill straight to the new ratio.
            window.UpdateGauge(0, 0, 0.6f);
            Host.RunFor(1.5f);
            Assert.InRange(gauge.fillAmount, 0.35f, 0.55f);
            Host.RunFor(2f);
            Assert.Equal(0.6f, gauge.fillAmount, 2);
        }
    }
}
