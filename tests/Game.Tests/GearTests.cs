using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Gears: the gear list with its sort and filter, the gear factory and the garage.
    /// </summary>
    public sealed class GearTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the test class for every test, so this initializer gives
        /// each test its own data path, its own server on a free port and reset statics.
        /// </summary>
        readonly GameFixture fx = new GameFixture();

        /// <summary>
        /// Steps half a second more before the fixture tears down, so that work started by a test's
        /// last tap runs out before Host is reset.
        /// </summary>
        public void Dispose()
        {
            Host.RunFor(0.5f);
            fx.Dispose();
        }

        /// <summary>
        /// Reaches a logged-in player with master data without the boot and the home that
        /// StartToHome goes through. Popups later show up under the Manager scene, as the
        /// "Manager/..." paths in these tests show.
        /// </summary>
        void StartLoggedIn()
        {
            Start.FillScenes();
            SceneManager.LoadScene("Manager");
            // Logs in first, then awaits MasterMan's DownLoadMasterSqlite. Later lookups such as
            // m_gear.Instance.ById and the cells' _MGear names read from that master data.
            fx.Login();
            MasterMan master = SingletonBehaviour<MasterMan>.i;
            fx.Await(done => master.DownLoadMasterSqlite(done));
        }

        /// <summary>
        /// Builds the gear of id from the player's free parts of that gear.
        /// </summary>
        void Assemble(int aGearId)
        {
            // Part ids are the gear id times 100 plus the slot. For gear 105 that is 10500, 10501
            // and so on, one per slot up to MAX_PARTS. First throws if any slot has no unequipped
            // part, which fails the test right here.
            var parts = Enumerable.Range(0, Def.Define.MAX_PARTS).Select(t => Player.Instance.Parts.First(p => p.Id == aGearId * 100 + t && !p._isEquipped).uId).ToList();
            // The success and failure callbacks both just call done, so a refused assembly is not
            // caught here. Callers check Player.Instance.Gears.Count afterwards.
            fx.Await(done => GameApi.GearAssemble(0, aGearId, parts, null, false, _ => done(), _ => done()));
        }

        /// <summary>
        /// The names the list's cells show, top first.
        /// </summary>
        static List<string> CellNames()
        {
            // Sorts by cellIndex rather than by order in the hierarchy, so the names come out top
            // first however the scroller keeps its cell objects.
            var cells = GearListPopupContents.i._scroller.ScrollRect.content.GetComponentsInChildren<GearCellView>().OrderBy(c => c.cellIndex);
            // A cell with no owned gear stands for an empty garage slot, and the tests expect it
            // under the label "空き".
            return cells.Select(c => c._TGear == null ? "空き" : c._TGear._mGear.name).ToList();
        }

        /// <summary>
        /// Taps the button of that label on the top popup once it has opened.
        /// </summary>
        static void ClickPopupButton(string aLabel)
        {
            // Looks only at the last entry of _popUpList, the popup opened most recently. A button
            // matches when the Text under it equals the label exactly.
            Func<Button> find = () => SingletonBehaviour<PopUpMan>.i._popUpList.Last().GetComponentsInChildren<Button>()
                .FirstOrDefault(b => b.GetComponentInChildren<Text>() != null && b.GetComponentInChildren<Text>().text == aLabel);
            // Requires both that the button exists and that the last popup's state has reached
            // opend. A button found while the popup is still opening would be clicked too early.
            Assert.True(Host.RunUntil(() => find() != null && SingletonBehaviour<PopUpMan>.i._lastPopupStat == PopUpBase.Stat.opend, GameFixture.MaxSeconds), "no button " + aLabel);
            Host.RunFor(0.3f);
            Host.Click(find().gameObject);
            // The half second after the tap outlasts the 0.3 s block a tap puts on every button,
            // so the caller's next tap is not swallowed.
            Host.RunFor(0.5f);
        }

        [Fact]
        public void GarageList_SortsByTheChosenKey_AndFilters()
        {
            StartLoggedIn();
            // The player starts with one gear, so building gear 105 makes two.
            Assemble(105);
            Assert.Equal(2, Player.Instance.Gears.Count);

            SingletonBehaviour<PopUpMan>.i.ShowGearList(GearListPopupContents.Mode.garage, 0f);
            Assert.True(Host.RunUntil(() => GearListPopupContents.i != null && GearListPopupContents.i._scroller.NumberOfCells > 0, GameFixture.MaxSeconds));
            Host.RunFor(0.5f);
            // Rank: the higher rarity first; the empty slots up to the garage's 10 follow.
            Assert.Equal(new[] { "ガーディアン", "ブレイザー", "空き" }, CellNames().Take(3));
            // Two gears plus eight empty slots make the garage's 10 cells.
            Assert.Equal(10, GearListPopupContents.i._scroller.NumberOfCells);

            var sortButton = GearListPopupContents.i.GetComponentInChildren<GearSortButton>();
            // Each tap moves the sort to the next key. The label reads Spec順 after the first tap
            // and ID順 after the second.
            Host.Click(sortButton.gameObject);
            Host.RunFor(0.5f);
            Assert.Equal("Spec順", sortButton.GetComponentInChildren<Text>().text);
            Host.Click(sortButton.gameObject);
            Host.RunFor(0.5f);
            Assert.Equal("ID順", sortButton.GetComponentInChildren<Text>().text);
            // In id order the Blazer (parts 104xx, so gear 104) comes before the Guardian (gear
            // 105).
            Assert.Equal(new[] { "ブレイザー", "ガーディアン" }, CellNames().Take(2));
            // The chosen key is stored in the player's int store under GearSortSaveKeyTGear, so it
            // holds beyond this list.
            Assert.Equal((int)GearSortButton.GearSortTypeTGear.Id, Player.Instance.GetInt("GearSortSaveKeyTGear"));

            // The filter: attribute "水" (attribute 1) keeps the Blazer only.
            Host.Click(GearListPopupContents.i.GetComponentInChildren<SortFilter2>()._BtnSortFilter.gameObject);
            // The first label opens the attribute choices and the second picks one;
            // ClickPopupButton waits for each new popup to open.
            ClickPopupButton("属性: 全て");
            ClickPopupButton("水");
            Assert.Equal(new[] { "ブレイザー", "空き" }, CellNames().Take(2));
        }

        /// <summary>
        /// The factory as the town's Factory button opens it, with its gear list loaded.
        /// </summary>
        void OpenFactory()
        {
            // Pushes the GearFactory scene directly, then waits for the factory's gear list to
            // have cells before anything is chosen.
            StartLoggedIn();
            SceneMan.Push("GearFactory");
            Assert.True(Host.RunUntil(() => GearListPopupContents.i != null && GearListPopupContents.i._scroller.NumberOfCells > 0, GameFixture.MaxSeconds));
            Host.RunFor(1f);
        }

        /// <summary>
        /// Chooses the factory list's gear of that name, then taps the detail's production button.
        /// </summary>
        void ChooseAndStartProduction(string aName)
        {
            // The cell is matched by its master gear's name, so gears the player does not own can
            // be chosen too.
            var cell = GearListPopupContents.i._scroller.ScrollRect.content.GetComponentsInChildren<GearCellView>().First(c => c._MGear.name == aName);
            // Taps the _BtnSelect under the Container child at the cell's sibling index, reaching
            // the cell by path through Host.Find.
            Host.Click(Host.Find("Manager/GearListPopUp(Clone)/Container").transform.GetChild(cell.transform.GetSiblingIndex()).Find("_BtnSelect").gameObject);
            Host.RunFor(0.5f);
            // The detail shows the name with a suffix: Mk2 for the Guardian, Mk1 for the others
            // tested here.
            Assert.Equal(aName + (aName == "ガーディアン" ? "Mk2" : "Mk1"), Host.Find("GearFactory/_GearUIManagment/gear_name_").GetComponent<Text>().text);
            Host.Click(Host.Find("GearFactory/_GearUIManagment/button_production_"));
            Host.RunFor(0.5f);
        }

        [Fact]
        public void Factory_ProducesAGearFromItsParts_AndTheServerKeepsIt()
        {
            OpenFactory();
            ulong coin = Player.Instance.Coin.Value;
            ChooseAndStartProduction("ガーディアン");
            // Auto-select fills the slots from the player's free parts; the Lv1 engine showing in
            // the tree shows that a part landed.
            Host.Click(Host.Find("GearFactory/_BtnAutoPartsSelect/_Prefab(Clone)"));
            Host.RunFor(0.5f);
            Assert.Contains("エンジン Lv1", Host.Tree("GearFactory"));
            Host.Click(Host.Find("GearFactory/_BtnProduction/_Prefab(Clone)"));
            // Production is finished once the client holds a second gear.
            Assert.True(Host.RunUntil(() => Player.Instance.Gears.Count == 2, GameFixture.MaxSeconds), "no gear was produced");

            // The new gear is appended after the starting one, at index 1.
            TGear made = Player.Instance.Gears[1];
            Assert.Equal(105, made.Id);
            // Its parts are 10500 up to 10500 + MAX_PARTS - 1, in slot order, the same set
            // Assemble(105) would use.
            Assert.Equal(Enumerable.Range(0, Def.Define.MAX_PARTS).Select(t => 10500 + t), made.AttachPartsEx.Values.Select(p => p.Id));
            Assert.Equal(coin - 4995, Player.Instance.Coin.Value);
            // Once its parts are consumed, the player no longer holds a full free set for gear
            // 105.
            Assert.False(m_gear105()._haveAllParts);
            lock (fx.Server.Lock)
            {
                var user = fx.Server.State.FindUser(Player.Instance.uid);
                Assert.Equal(2, user.gears.Count);
                Assert.Equal(made.uId, user.gears[1].uid);
                // The server keeps the same part uids in the same slot order as the client.
                Assert.Equal(made.AttachPartsEx.Values.Select(p => p.uId), user.gears[1].parts);
                Assert.Equal(coin - 4995, user.mny_coin);
            }
        }

        static DB.Master.m_gear m_gear105()
        {
            return DB.Master.m_gear.Instance.ById(105);
        }

        [Fact]
        public void Factory_RefusesAGearWhosePartsOrPriceThePlayerLacks()
        {
            // Setting the coin on the template before OpenFactory logs in means the new player
            // starts with 1000.
            lock (fx.Server.Lock)
            {
                fx.Server.State.Template.user.mny_coin = 1000;
            }
            OpenFactory();
            // The Blazer (999 after the discount) lacks six parts; the Guardian has its parts but costs 4995.
            ChooseAndStartProduction("ブレイザー");
            // The Blazer fails on parts alone, so only the parts message shows, not the gold one.
            Assert.Contains("パーツが足りません", Host.Tree("Manager"));
            Assert.DoesNotContain("ゴールドが足りません", Host.Tree("Manager"));
            // Closes the message first, so the next choice starts from the factory again.
            ClickPopupButton("確認");
            Host.RunFor(1f);
            ChooseAndStartProduction("ガーディアン");
            Assert.Contains("ゴールドが足りません", Host.Tree("Manager"));
            Assert.DoesNotContain("パーツが足りません", Host.Tree("Manager"));
            // Neither refusal produced a gear, on the client or on the server.
            Assert.Single(Player.Instance.Gears);
            lock (fx.Server.Lock)
            {
                Assert.Single(fx.Server.State.FindUser(Player.Instance.uid).gears);
            }
            // Back goes home, and the factory's gear list goes with the scene.
            ClickPopupButton("確認");
            Host.Click(Host.Find("CommonUIMan(Clone)/_BackButton"));
            // The list is checked as a Unity object, which reads false once destroyed: leaving the
            // scene has to remove it.
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "HomeNew" && !GearListPopupContents.i, 10f), "the factory's list stayed");
        }
    
        [Fact]
        public void Garage_APartChangedAndSaved_ShowsInTheStats_AndOnTheServer()
        {
            StartLoggedIn();
            ulong free;
            lock (fx.Server.Lock)
            {
                // The player's spare front part of the Blazer is a better one.
                var user = fx.Server.State.FindUser(Player.Instance.uid);
                // Picks a part 10400 that no server gear holds. Raising its hp by 100 only on the
                // server makes it the better choice once the client loads it.
                var spare = user.parts.First(p => p.id == 10400 && !user.gears.Any(g => g.parts.Contains(p.uid)));
                spare.hp += 100;
                free = spare.uid;
            }
            // Logs in again so the client loads the changed part; the hp values read next are from
            // before the swap.
            fx.Login();
            int hp = Player.Instance.Gears[0]._totalHp;
            int partsHp = Player.Instance.Gears[0]._partsHp;

            TGear changed = null;
            // GearGaragePop(0) opens the garage on the first gear. The callback records the gear
            // the save reports back.
            SingletonBehaviour<PopUpMan>.i.GearGaragePop(0)._onChangeGear = g => changed = g;
            Assert.True(Host.RunUntil(() => Host.Find("Manager/GearGaragePopUp(Clone)/_BtnPartsArr[0]") != null, GameFixture.MaxSeconds));
            Host.RunFor(0.5f);
            Host.Click(Host.Find("Manager/GearGaragePopUp(Clone)/_BtnPartsArr[0]"));
            // The label is the spare part's row in the part choice popup.
            ClickPopupButton("フロントアーマー Lv1 HP112 攻撃6");
            string shown = Host.Find("Manager/GearGaragePopUp(Clone)/_GearStatusView/txtHp").GetComponent<Text>().text;
            // The text reads "Hp:" and a number (see the check after the save); Substring(3) drops
            // the prefix before comparing.
            Assert.True(int.Parse(shown.Substring(3)) > hp, shown);
            // Not saved yet: the gear itself keeps its part.
            Assert.NotEqual(free, Player.Instance.Gears[0].AttachPartsEx[0].uId);

            // Saving alone commits the swap: _onChangeGear gets the gear and the server's slot 0
            // holds the spare.
            Host.Click(Host.Find("Manager/GearGaragePopUp(Clone)/_BtnSave"));
            Assert.True(Host.RunUntil(() => changed != null, GameFixture.MaxSeconds), "the save did not report the changed gear");
            Assert.Equal(free, changed.AttachPartsEx[0].uId);
            // The parts' hp rises by exactly the 100 added on the server.
            Assert.Equal(partsHp + 100, changed._partsHp);
            Assert.Equal(shown, "Hp:" + changed._totalHp);
            lock (fx.Server.Lock)
            {
                Assert.Equal(free, fx.Server.State.FindUser(Player.Instance.uid).gears[0].parts[0]);
            }

            // Opened again, the garage shows the saved part.
            Host.RunFor(0.5f);
            // Closes every popup and reopens the garage, so the value shown comes from the saved
            // gear and not from the preview.
            PopUpMan.CloseAll();
            Host.RunFor(1f);
            SingletonBehaviour<PopUpMan>.i.GearGaragePop(0);
            Host.RunFor(1f);
            Assert.Equal(shown, Host.Find("Manager/GearGaragePopUp(Clone)/_GearStatusView/txtHp").GetComponent<Text>().text);
        }
    
        [Fact]
        public void FactoryUnlockTutorial_TalksThroughItsLines_AndIsSavedAsFinished()
        {
            StartLoggedIn();
            // Sets the Factory tutorial running before the scene opens, so the scene starts with
            // its guide.
            TutorialMan.SetRunningIndividualTutorial(TutorialMan.IndividualTutorialType.Factory);
            try
            {
                SceneMan.Push("GearFactory");
                foreach (string line in new[] { "ここがファクトリーよ！", "素材を消費してパーツを", "勝てない敵が出てきたら", "どんどん新しいギアを", "もう少し成長したら" })
                {
                    Func<TutorialFukidashi> bubble = () =>
                    {
                        var f = (TutorialFukidashi)UnityEngine.Object.FindObjectOfType(typeof(TutorialFukidashi));
                        // A bubble counts only once its text starts with the expected line and its
                        // next button is enabled. A bubble still typing or still on the previous
                        // line is not tapped.
                        return f != null && f.m_fukidashiText.text.StartsWith(line) && f.m_nextButton.enabled ? f : null;
                    };
                    Assert.True(Host.RunUntil(() => bubble() != null, GameFixture.MaxSeconds), "no bubble " + line);
                    Host.RunFor(0.5f);
                    Host.Click(bubble().m_nextButton.gameObject);
                }
                // The running tutorial goes back to None after the last line, and the server then
                // records Factory among the finished tutorials.
                Assert.True(Host.RunUntil(() => TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.None, GameFixture.MaxSeconds));
                lock (fx.Server.Lock)
                {
                    Assert.Contains((int)TutorialMan.IndividualTutorialType.Factory, fx.Server.State.FindUser(Player.Instance.uid).finished_tutorials);
                }
            }
            finally
            {
                TutorialMan.SetRunningIndividualTutorial(TutorialMan.IndividualTutorialType.None);
                TutorialMan._finishedIndividualTutorialList.Clear();
            }
        }
    
        [Fact]
        public void GarageTutorial_TheGaragePopupGuideSpeaksInTurn()
        {
            GameFixture.StartToHome();
            TutorialMan.SetRunningIndividualTutorial(TutorialMan.IndividualTutorialType.Garage);
            try
            {
                SingletonBehaviour<PopUpMan>.i.GearGaragePop(0);
                foreach (string line in new[] { "ガレージにおける車体が", "せっかくだから新しいギアを" })
                {
                    Func<TutorialFukidashi> bubble = () =>
                    {
                        var f = (TutorialFukidashi)UnityEngine.Object.FindObjectOfType(typeof(TutorialFukidashi));
                        return f != null && f.m_fukidashiText.text.StartsWith(line) && f.m_nextButton.enabled ? f : null;
                    };
                    Assert.True(Host.RunUntil(() => bubble() != null, GameFixture.MaxSeconds), "no bubble " + line);
                    // The garage's own buttons wait while the guide speaks.
                    Assert.False(GearGaragePopUpContent.i.GetComponentsInChildren<Button>(true).Any(b => b.enabled && b.gameObject.name == "_BtnSave"));
                    Host.RunFor(0.5f);
                    Host.Click(bubble().m_nextButton.gameObject);
                }
            }
            finally
            {
                TutorialMan.SetRunningIndividualTutorial(TutorialMan.IndividualTutorialType.None);
            }
        }
    
        [Fact]
        public void Garage_CrewButton_SeatsACrewOnThatGear_AndTheGarageShowsIt()
        {
            GameFixture.StartToHome();
            SingletonBehaviour<PopUpMan>.i.GearGaragePop(0);
            Assert.True(Host.RunUntil(() => GearGaragePopUpContent.i != null, GameFixture.MaxSeconds));
            Host.RunFor(1f);
            string seat3 = "Manager/GearGaragePopUp(Clone)/_GearStatusView/imgCharas[2]";
            // The third seat has no icon before a crew is seated.
            Assert.Null(Host.Find(seat3));

            Host.Click(GearGaragePopUpContent.i._btnCharaChange.gameObject);
            Assert.True(Host.RunUntil(() => NewCharaListPopUpContents.i && NewCharaListPopUpContents.i._Scroller && NewCharaListPopUpContents.i._Scroller.GetComponentsInChildren<CharaCellView>().Length > 0, GameFixture.MaxSeconds), "the crew list did not open");
            var list = NewCharaListPopUpContents.i;
            Host.RunFor(1f);
            // The crew list opens bound to the garage's first gear.
            Assert.Equal(Player.Instance.Gears[0], list.GetComponentInChildren<UISysTGearRoot>()._data);
            Button[] cells = list._Scroller.GetComponentsInChildren<CharaCellView>().First().GetComponentsInChildren<Button>();
            Host.Click(cells[4].gameObject);
            Host.RunFor(1f);
            // Places the chosen crew in the list's third seat, chara3.
            Host.Click(list.chara3.gameObject);
            Host.RunFor(1f);
            // _BtnEnd is read by reflection over public and non-public instance fields.
            Host.Click(((Button)typeof(NewCharaListPopUpContents).GetField("_BtnEnd", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance).GetValue(list)).gameObject);
            // The list counts as closed once its object reads false.
            Assert.True(Host.RunUntil(() => !NewCharaListPopUpContents.i, GameFixture.MaxSeconds), "the list did not close");
            Host.RunFor(1f);

            // The seat is taken on the gear and its icon shows in the garage.
            Assert.NotNull(Player.Instance.Gears[0].GetAttachedChara(2));
            Assert.NotNull(Host.Find(seat3));
        }

        [Fact]
        public void GarageScene_OpensTheGarageOnTheStoredGear_AndBackLeavesAsGearFromSays()
        {
            GameFixture.StartToHome();
            Assemble(105);
            Assert.Equal(2, Player.Instance.Gears.Count);
            // Both keys are set before the push, since the garage scene reads them as it opens.
            PlayerPrefs.SetString("GearFrom", "Guild");
            PlayerPrefs.SetInt("GearIndex", 1);
            SceneMan.Push("GearGarage");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "GearGarage" && Host.Find("Manager/GearGaragePopUp(Clone)/_TxtGearName") != null, GameFixture.MaxSeconds), "the garage did not open");
            Host.RunFor(1f);
            TGear gear = Player.Instance.Gears[1];
            // The garage opens on Gears[1], the one stored in GearIndex, and shows its name
            // followed by sub_name.
            Assert.Equal(gear._mGear.name + gear._mGear.sub_name, Host.Find("Manager/GearGaragePopUp(Clone)/_TxtGearName").GetComponent<Text>().text);
            // The index is used once: the next opening starts from the first gear.
            Assert.Equal(0, PlayerPrefs.GetInt("GearIndex"));

            Host.Click(Host.Find("CommonUIMan(Clone)/_BackButton"));
            // Back returns to HomeNew.
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "HomeNew" && Home.Instance != null, GameFixture.MaxSeconds), "back did not return to the home");
        }

        [Fact]
        public void PartsList_ShowsTwoPartsARow_FiltersByAttribute_AndHandsOnTheTappedPart()
        {
            GameFixture.StartToHome();
            object tapped = null;
            // The first callback fills the list with every part; the second receives whatever the
            // player taps.
            SingletonBehaviour<PopUpMan>.i.ShowPartsList(PartsListPopupContents.Mode.parts_list, list => list.SetList(Player.Instance.Parts), o => tapped = o);
            Assert.True(Host.RunUntil(() => PartsListPopupContents.i != null && PartsListPopupContents.i._scroller.Delegate != null, GameFixture.MaxSeconds), "the list did not load");
            Host.RunFor(0.5f);
            int all = Player.Instance.Parts.Count;
            // Each row holds two parts, so rows are rounded up: 7 parts make 4 rows.
            Assert.Equal((all + 1) / 2, PartsListPopupContents.i._scroller.NumberOfCells);

            // The filter: attribute "水" (attribute 1) keeps the Blazer's parts only.
            Host.Click(PartsListPopupContents.i.GetComponentInChildren<SortFilter2>()._BtnSortFilter.gameObject);
            ClickPopupButton("属性: 全て");
            ClickPopupButton("水");
            int water = Player.Instance.Parts.Count(p => p._mGear.attribute == 1);
            // Requires the water parts to be neither none nor all, so the row count below shows
            // the filter really narrowed the list.
            Assert.InRange(water, 1, all - 1);
            Assert.Equal((water + 1) / 2, PartsListPopupContents.i._scroller.NumberOfCells);

            // The first row's first button is its left part.
            var row = PartsListPopupContents.i._scroller.ScrollRect.content.GetComponentsInChildren<PartsCellView>().OrderBy(c => c.cellIndex).First();
            Host.Click(row.GetComponentsInChildren<Button>().First().gameObject);
            // The tap hands on a PartsCell whose part has the water attribute, 1.
            var cell = Assert.IsType<PartsCell>(tapped);
            Assert.Equal(1, cell._tParts._mGear.attribute);
        }
    }
}
