/*
 * These tests drive the parts factory, the parts storage and the material storage through PopUpMan
 * and SceneMan. After each action they compare the client's Player holdings with the server's
 * user. Changes to the server's Template are made before StartToHome, so the user that the login
 * starts from already carries them. ClickPopupButton waits for the topmost popup to be fully open
 * before tapping one of its buttons. MaterialNames reads the material list back in display order.
 * The last test steps CharaWindow frame by frame and records the fill of one gauge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Parts and materials: the parts factory, the parts storage, the material storage
    /// and the result's exp gauges.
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
            // Cells are sorted by cellIndex so the names come in list order whatever their order
            // in the hierarchy; a cell can hold several names.
            var list = ((MaterialListPopupContents)UnityEngine.Object.FindObjectOfType(typeof(MaterialListPopupContents)));
            return list._scroller.ScrollRect.content.GetComponentsInChildren<MaterialCellView>().OrderBy(c => c.cellIndex)
                .SelectMany(c => c.GetComponentsInChildren<UISysMMaterialName>()).Select(n => n._text.text).ToList();
        }

        /// <summary>
        /// Taps the button of that label on the top popup once it has opened.
        /// </summary>
        static void ClickPopupButton(string aLabel)
        {
            // Searches only the last popup in _popUpList, taking the first button whose child Text
            // equals the label.
            Func<Button> find = () => SingletonBehaviour<PopUpMan>.i._popUpList.Last().GetComponentsInChildren<Button>()
                .FirstOrDefault(b => b.GetComponentInChildren<Text>() != null && b.GetComponentInChildren<Text>().text == aLabel);
            // Waits both for the button and for the popup's state to reach opend, then pauses 0.3
            // seconds before the tap and 0.5 seconds after it.
            Assert.True(Host.RunUntil(() => find() != null && SingletonBehaviour<PopUpMan>.i._lastPopupStat == PopUpBase.Stat.opend, GameFixture.MaxSeconds), "no button " + aLabel);
            Host.RunFor(0.3f);
            Host.Click(find().gameObject);
            Host.RunFor(0.5f);
        }

        /// <summary>
        /// Opens the parts factory on part 10400 as a part's widget does, and taps its create button.
        /// </summary>
        static void CreateFromFactory()
        {
            GameFixture.StartToHome();
            // The factory is opened directly on part 10400 rather than through the part's widget.
            var factory = SingletonBehaviour<PopUpMan>.i.ShowPartsFactory(DB.Master.m_gear_parts.Instance.ById(10400));
            Assert.True(Host.RunUntil(() => SingletonBehaviour<PopUpMan>.i._lastPopupStat == PopUpBase.Stat.opend, GameFixture.MaxSeconds));
            // The material tab lists the recipe: 2 plates, 1 cog, with the stock.
            Assert.Contains("鉄板", Host.Tree("Manager"));
            Host.RunFor(0.5f);
            Host.Click(Host.Find("Manager/PartsFactoryPopUp(Clone)/_BtnCreate/_Prefab(Clone)"));
        }

        [Fact]
        public void PartsFactoryMakesAPartFromItsRecipesMaterials()
        {
            CreateFromFactory();
            // The client's count before creation, checked against both sides afterwards.
            int before = Player.Instance.Parts.Count(p => p.Id == 10400);
            // The row shows 10 held over 2 needed for the plate.
            Assert.Contains("10/2", Host.Tree("Manager"));
            ulong coin = Player.Instance.Coin.Value;
            ClickPopupButton("作成");
            Assert.True(Host.RunUntil(() => Host.Tree("Manager").Contains("パーツを作成しました"), GameFixture.MaxSeconds), "no part made");
            // 10 − 2 = 8 plates; the cog drops by its single unit to 4.
            Assert.Equal(8, Player.Instance.Materials.Find(m => m.Id == 901001).Count);
            Assert.Equal(4, Player.Instance.Materials.Find(m => m.Id == 901002).Count);
            // Only a decrease is checked, and the server's coin must match the client's.
            Assert.True(Player.Instance.Coin.Value < coin);
            lock (fx.Server.Lock)
            {
                var user = fx.Server.State.FindUser(Player.Instance.uid);
                Assert.Equal(before + 1, user.parts.Count(p => p.id == 10400));
                Assert.Equal(8, user.materials[901001]);
                Assert.Equal(Player.Instance.Coin.Value, user.mny_coin);
            }
            Assert.Equal(before + 1, Player.Instance.Parts.Count(p => p.Id == 10400));
            // The factory's row shows the new stock once the popup has closed.
            ClickPopupButton("閉じる");
            // 8 held, 2 still needed.
            Assert.Contains("8/2", Host.Tree("Manager"));
        }

        [Fact]
        public void PartsFactoryRefusesWhenAMaterialIsShort()
        {
            lock (fx.Server.Lock)
            {
                // The seeded user starts with none of 901002, so the recipe cannot be met.
                fx.Server.State.Template.user.materials[901002] = 0;
            }
            CreateFromFactory();
            Assert.True(Host.RunUntil(() => Host.Tree("Manager").Contains("素材が足りません"), GameFixture.MaxSeconds), "no refusal");
            // The confirmation is never shown, and the server's plates stay at 10.
            Assert.DoesNotContain("素材からパーツを作成しますか？", Host.Tree("Manager"));
            lock (fx.Server.Lock)
            {
                Assert.Equal(10, fx.Server.State.FindUser(Player.Instance.uid).materials[901001]);
            }
        }

        [Fact]
        public void PartsStorageListsTheFreePartsTwoARow()
        {
            GameFixture.StartToHome();
            // Free means neither equipped nor in the bazaar.
            int free = Player.Instance.Parts.Count(p => !p._isEquipped && !p.IsBazaar);
            Assert.True(free < Player.Instance.Parts.Count, "the seed has no equipped part");
            SceneMan.Push("PartsList");
            Assert.True(Host.RunUntil(() => PartsListPopupContents.i != null && PartsListPopupContents.i._scroller.NumberOfCells > 0, GameFixture.MaxSeconds), "no parts list");
            // Two parts a row rounds up: 7 free parts give (7 + 1) / 2 = 4 rows.
            Assert.Equal((free + 1) / 2, PartsListPopupContents.i._scroller.NumberOfCells);
            Assert.Contains("フロントアーマー Lv1", Host.Tree("Manager/PartsListPopUp(Clone)/Container"));
            // The storage hands a tap to no handler: tapping a part throws nothing.
            var exceptions = new List<string>();
            // Collects exceptions logged during the tap; the handler is removed before the assert.
            Application.LogCallback log = (text, trace, type) => { if (type == LogType.Exception) exceptions.Add(text); };
            Application.logMessageReceived += log;
            Host.Click(Host.Find("Manager/PartsListPopUp(Clone)/Container/_CellView(Clone)/_BtnL"));
            Application.logMessageReceived -= log;
            Assert.Empty(exceptions);
        }

        [Fact]
        public void MaterialStorageListsOwnedThenMissingMaterials()
        {
            lock (fx.Server.Lock)
            {
                // Without 901003 the user owns none of it, so it shows only under the
                // missing-materials filter.
                fx.Server.State.Template.user.materials.Remove(901003);
            }
            GameFixture.StartToHome();
            SceneMan.Push("MaterialStorage");
            Assert.True(Host.RunUntil(() => ((MaterialListPopupContents)UnityEngine.Object.FindObjectOfType(typeof(MaterialListPopupContents))) != null && MaterialNames().Count > 0, GameFixture.MaxSeconds), "no material list");
            // Owned materials only, in list order.
            Assert.Equal(new[] { "鉄板", "歯車", "ガーディアン設計図" }, MaterialNames());
            Assert.NotNull(SingletonBehaviour<PopUpMan>.i.QuestInfoList);
            Assert.Contains("Count \"10\"", Host.Tree("Manager/MaterialListPopUp(Clone)/Container"));
            // 歯車 marked favourite by a tap on its mark.
            Host.Click(Host.Find("Manager/MaterialListPopUp(Clone)/Container/_CellView(Clone)/Material1/Favorite"));

            // The filter's second choice: the master's materials the user has none of.
            ((MaterialListPopupContents)UnityEngine.Object.FindObjectOfType(typeof(MaterialListPopupContents))).GetComponentInChildren<SortFilter2>().Select(0, 1);
            Host.RunFor(0.2f);
            Assert.Equal(new[] { "合金" }, MaterialNames());
            ((MaterialListPopupContents)UnityEngine.Object.FindObjectOfType(typeof(MaterialListPopupContents))).GetComponentInChildren<SortFilter2>().Select(0, 2);
            Host.RunFor(0.2f);
            Assert.Equal(new[] { "歯車" }, MaterialNames());
        }

        [Fact]
        public void CrewGaugeFillsPerLevelThenGrowsFromEmptyToTheNewRatio()
        {
            Start.FillScenes();
            var window = new GameObject("CharaWindow").AddComponent<CharaWindow>();
            var gauge = window.GetComponentsInChildren<Image>(true).First(c => c.name == "_charaGauges[0]");
            var lvup = window.GetComponentsInChildren<Text>(true).First(c => c.name == "_charaLvupTxts[0]");
            lvup.enabled = false;

            // Two level-ups ending at a ratio of 0.3: the gauge fills twice, then rises from empty
            // to 0.3.
            window.UpdateGauge(0, 2, 0.3f);
            var fills = new List<float>();
            // 180 host steps, recording the fill after each.
            for (int i = 0; i < 6 * 30; i++)
            {
                Host.Step();
                fills.Add(gauge.fillAmount);
            }
            // Two full fills (one per level), then the final fill from empty.
            int firstFull = fills.FindIndex(f => f >= 0.99f);
            Assert.True(firstFull >= 0, "the gauge never filled");
            // After the first full fill, a fall below half marks the restart for the next level,
            // which must fill again.
            int secondFull = fills.FindIndex(firstFull + 1, f => f < 0.5f);
            Assert.True(secondFull > 0 && fills.FindIndex(secondFull, f => f >= 0.99f) > 0, "no second level's fill");
            int last = fills.FindLastIndex(f => f >= 0.99f);
            // The step after the last full fill must be near empty, proving the final rise starts
            // from zero.
            Assert.True(fills[last + 1] < 0.05f, "the final fill did not start from empty: " + fills[last + 1]);
            Assert.Equal(0.3f, fills.Last(), 2);

            // No level: from the current fill straight to the new ratio.
            window.UpdateGauge(0, 0, 0.6f);
            Host.RunFor(1.5f);
            // Halfway through, the fill lies between the old 0.3 and the new 0.6.
            Assert.InRange(gauge.fillAmount, 0.35f, 0.55f);
            Host.RunFor(2f);
            Assert.Equal(0.6f, gauge.fillAmount, 2);
        }
    }
}
