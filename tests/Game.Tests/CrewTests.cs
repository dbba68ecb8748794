/*
 * Tests play the crew screens from the home scene and check both the client's Player state and the
 * server's records. OpenStorage and PushStorage open the crew list through the CharaMerge scene,
 * while OpenSeats opens it in Gear mode for one gear. Cells reads the buttons of the list's first
 * CharaCellView, and the tests index them as crews in display order, so every index depends on
 * which crews the current mode shows. Private members of the list, the detail and the popups are
 * read by reflection. Each Tap runs one second of frames so that the server reply and any popup
 * arrive before the next step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Crews: crew storage (training, limit break, lock and their refusals), a gear's
    /// seats, the crew detail. Opened from the start as Play does.
    /// The seed's crews, in the list's ID order: Alto Lv5 (rides the gear), Alto Lv1, Bell Lv3 exp
    /// 400 (rides the gear), Bell Lv2, Sion Lv1, Mira Lv1; all rank 1 with top level 5.
    /// </summary>
    public sealed class CrewTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new instance per test, so each test starts from its own fixture and server
        /// seed.
        /// </summary>
        readonly GameFixture fx = new GameFixture();
        /// <summary>
        /// Set by PushStorage or OpenSeats; Field reads private members from this instance.
        /// </summary>
        NewCharaListPopUpContents list;

        public void Dispose()
        {
            fx.Dispose();
        }

        /// <summary>
        /// Finds the server's user for the client's uid; this property takes no lock, while
        /// ServerChara wraps its search in one.
        /// </summary>
        User ServerUser { get { return fx.Server.State.FindUser(Player.Instance.uid); } }

        Chara ServerChara(ulong aUid)
        {
            lock (fx.Server.Lock)
            {
                // Returns null when the server has no crew with that uid, which the tests use to
                // show that a material was consumed.
                return ServerUser.charas.Find(c => c.uid == aUid);
            }
        }

        void OpenStorage()
        {
            GameFixture.StartToHome();
            PushStorage();
        }

        void PushStorage()
        {
            SceneMan.Push("CharaMerge");
            // Waits up to 15 seconds for the list singleton and at least one button, so the first
            // Cells call below finds a loaded row.
            Assert.True(Host.RunUntil(() => NewCharaListPopUpContents.i && Cells().Length > 0, 15f), "the crew list did not open");
            list = NewCharaListPopUpContents.i;
            Host.Settle();
        }

        /// <summary>
        /// The buttons of the list's first row.
        /// </summary>
        Button[] Cells()
        {
            // Each step uses Unity's bool test on the object, so Cells returns an empty array
            // while the list is still loading; PushStorage and OpenSeats poll for that.
            var lScroller = NewCharaListPopUpContents.i ? NewCharaListPopUpContents.i._Scroller : null;
            var lCell = lScroller ? lScroller.GetComponentsInChildren<CharaCellView>().FirstOrDefault() : null;
            return lCell ? lCell.GetComponentsInChildren<Button>() : new Button[0];
        }

        string CellText(int aIndex)
        {
            // The first Text under the button, which holds the crew's name, level and markers such
            // as "[ロック]".
            return Cells()[aIndex].GetComponentInChildren<Text>().text;
        }

        T Field<T>(string aName)
        {
            // Reads an instance field of any visibility on the current list and casts it to T.
            return (T)typeof(NewCharaListPopUpContents).GetField(aName, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).GetValue(list);
        }

        void Tap(Button aButton)
        {
            Host.Click(aButton.gameObject);
            // One second of frames after the click lets the list and any popup settle before the
            // next assertion.
            Host.RunFor(1f);
        }

        void Tap(ButtonInstantiater aButton)
        {
            Tap(aButton._button);
        }

        /// <summary>
        /// The body of the popup on top, or null when none is open.
        /// </summary>
        string TopPopupBody()
        {
            // Skips destroyed entries and popups that are closing, so a popup being dismissed is
            // not read as the top one.
            var lList = PopUpMan.i._popUpList.FindAll(p => p && p._Stat != PopUpBase.Stat.closing);
            var lTop = lList.LastOrDefault() as CommonPopUp;
            // The crew list sits inside a CommonPopUp itself; when that is the top popup there is
            // no message to read, so null comes back.
            if (lTop == null || lTop.GetComponentsInChildren<NewCharaListPopUpContents>(true).Length > 0)
            {
                return null;
            }
            return ((Text)typeof(CommonPopUp).GetField("txt_body", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(lTop)).text;
        }

        void CloseTopPopup()
        {
            // Closes the last popup, then runs a second so the list underneath takes input again.
            PopUpMan.CloseLast();
            Host.RunFor(1f);
        }

        [Fact]
        public void Training_TwoMaterials_RaiseTheLevel_AndRemoveThem_OnServerAndScreen()
        {
            OpenStorage();
            // Leaving during material selection (Mira, Alto and Sion picked) keeps no pick for the next visit.
            Tap(Cells()[2]);
            // With Bell Lv3 chosen as the target and left out of the list, index 4 here is Mira,
            // the first hand-picked material.
            Tap(list._BtnTraining);
            Tap(Cells()[4]);
            // Auto-select adds the lowest rarity first: Alto Lv1 (rarity 1), then Sion (rarity 3).
            Tap(list._BtnAutoSelect);
            TapPopupButton(PopUpBase.PopUpButtonType.Yes);
            // Mira, picked by hand, holds 1; auto-select gave Alto Lv1 and Sion the next values,
            // so the values above 1 in order give 1001 then 1003.
            Assert.Equal(new[] { 1001, 1003 }, Player.Instance.Charas.Where(c => c._isSelectedAsMergeFeed > 1).OrderBy(c => c._isSelectedAsMergeFeed).Select(c => c.Id));
            Host.Click(CommonUIMan.i.transform.Find("_BackButton").gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "HomeNew" && !NewCharaListPopUpContents.i, 10f));
            PushStorage();
            // Bell is still Lv3 at index 2 after coming back, so nothing was trained by the
            // abandoned selection.
            Assert.Contains("ベル Lv3/5", CellText(2));
            TChara lBell = Player.Instance.Charas.First(c => c.Id == 1002 && c.Lv == 3);
            // The coin before training, to check the cost of 300 afterwards.
            ulong lCoin = Player.Instance.Coin.Value;

            Tap(Cells()[2]);
            Tap(list._BtnTraining);
            // The crew in training leaves the list: Alto Lv5, Alto Lv1, Bell Lv2, Sion Lv1, Mira Lv1.
            Assert.DoesNotContain("ベル Lv3", CellText(2));
            TChara lAlto = Player.Instance.Charas.First(c => c.Id == 1001 && c.Lv == 1);
            TChara lSion = Player.Instance.Charas.First(c => c.Id == 1003);
            TChara lBell2 = Player.Instance.Charas.First(c => c.Id == 1002 && c.Lv == 2);
            // The list is now Alto Lv5, Alto Lv1, Bell Lv2, Sion, Mira, so indices 1 to 3 pick
            // Alto Lv1, Bell Lv2 and Sion.
            Tap(Cells()[1]);
            Tap(Cells()[2]);
            Tap(Cells()[3]);
            // Three materials picked out of at most ten.
            Assert.Equal("3/10", Field<Text>("_TxtFeedCnt").text);
            // 400 exp and 50 + 100 + 150 from the materials (a second Bell among them gives its exp, not a
            // limit break): Lv4 (600).
            Transform lExpBar = Field<GameObject>("_GoExpBar").transform;
            Assert.Equal("Lv3 → 4/5", lExpBar.Find("_TxtLv").GetComponent<Text>().text);
            Assert.Equal("EXP +300", lExpBar.Find("_TxtExp").GetComponent<Text>().text);

            Tap(list._BtnOk);
            Assert.Equal("トレーニングしました\nLv 3 → 4", TopPopupBody());
            Assert.Equal(4, ServerChara(lBell.uId).lv);
            // 700 is Bell's 400 exp plus the 300 from the three materials; rank and top level
            // below stay at 1 and 5.
            Assert.Equal(700, ServerChara(lBell.uId).exp);
            Assert.Equal(1, ServerChara(lBell.uId).rank);
            Assert.Equal(5, ServerChara(lBell.uId).max_lv);
            Assert.Null(ServerChara(lAlto.uId));
            Assert.Null(ServerChara(lSion.uId));
            Assert.Null(ServerChara(lBell2.uId));
            Assert.DoesNotContain(lAlto, Player.Instance.Charas);
            // The training cost 300 coins on the client.
            Assert.Equal(lCoin - 300, Player.Instance.Coin.Value);
            CloseTopPopup();
            // Back to picking the crew to train: the list shows all three left, Bell at Lv4.
            Assert.Contains("ベル Lv4/5 [選択]", CellText(1));
            // Three crews are left after the three materials were removed: Alto Lv5, Bell Lv4 and
            // Mira.
            Assert.Equal(3, Cells().Length);
            // Back goes home, and the list goes with the scene.
            Host.Click(CommonUIMan.i.transform.Find("_BackButton").gameObject);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "HomeNew" && !NewCharaListPopUpContents.i, 10f), "the list stayed after leaving crew storage");
        }

        [Fact]
        public void Refusals_LockedRidingNoMaterialAndTopLevel_ShowTheirPopup_AndChangeNothing()
        {
            OpenStorage();
            TChara lSion = Player.Instance.Charas.First(c => c.Id == 1003);
            TChara lMira = Player.Instance.Charas.First(c => c.Id == 1004);
            TChara lAlto = Player.Instance.Charas.First(c => c.Id == 1001 && c.Lv == 5);
            ulong lCoin = Player.Instance.Coin.Value;

            // Index 4 in the full list is Sion.
            Tap(Cells()[4]);
            Tap(list._BtnCharaLock);
            Assert.True(lSion._isLocked);
            Assert.Contains("[ロック]", CellText(4));

            // Alto is at its top level (5 at rank 1).
            Tap(Cells()[0]);
            Tap(list._BtnTraining);
            Tap(list._BtnOk);
            // OK with no material picked gives this refusal before any server change.
            Assert.Equal("素材となるクルーを\n選択してください", TopPopupBody());
            CloseTopPopup();
            // With Alto Lv5 as target, the list is Alto Lv1, Bell Lv3, Bell Lv2, Sion, Mira: index
            // 3 is the locked Sion and index 1 is Bell Lv3, which rides the gear.
            Tap(Cells()[3]);
            Assert.Equal("ロック中のクルーは\n素材にできません", TopPopupBody());
            CloseTopPopup();
            Tap(Cells()[1]);
            Assert.Equal("ギアに搭乗中のクルーは\n素材にできません", TopPopupBody());
            CloseTopPopup();
            // Both refusals left Sion unselected.
            Assert.Equal(0, lSion._isSelectedAsMergeFeed);

            Tap(Cells()[4]);
            Assert.Equal(1, lMira._isSelectedAsMergeFeed);
            // A valid material still fails because Alto is at its top level, and the popup points
            // to limit break.
            Tap(list._BtnOk);
            Assert.Equal("レベルが最大です\n限界突破でレベルの上限を上げてください", TopPopupBody());
            CloseTopPopup();
            Assert.NotNull(ServerChara(lMira.uId));
            Assert.Equal(5, ServerChara(lAlto.uId).lv);
            // Mira kept, Alto's level unchanged and the server's coin the same as before the
            // attempts.
            Assert.Equal(lCoin, ServerUser.mny_coin);
        }

        [Fact]
        public void LimitBreak_WithTheSameCrew_RaisesRankAndTopLevel_ThenTrainingGoesPastTheOldTop()
        {
            OpenStorage();
            TChara lAlto = Player.Instance.Charas.First(c => c.Id == 1001 && c.Lv == 5);
            TChara lAlto2 = Player.Instance.Charas.First(c => c.Id == 1001 && c.Lv == 1);
            TChara lBell2 = Player.Instance.Charas.First(c => c.Id == 1002 && c.Lv == 2);

            Tap(Cells()[0]);
            // Limit break for Alto Lv5, which leaves the list as it is listed in the comment
            // below.
            Tap(list._BtnLimitBreak);
            // The list without Alto Lv5: Alto Lv1, Bell Lv3, Bell Lv2, Sion, Mira.
            Tap(Cells()[2]);
            Assert.Equal("限界突破の素材には\n同じクルーを選択してください", TopPopupBody());
            CloseTopPopup();
            Assert.False(lBell2.New_isLimitBreakMergeFeed);
            // Index 0 is Alto Lv1, the same crew, which is accepted as the limit break material.
            Tap(Cells()[0]);
            Assert.True(lAlto2.New_isLimitBreakMergeFeed);
            Tap(list._BtnOk);
            Assert.Equal("限界突破しました\nランク2　Lv上限 5 → 10", TopPopupBody());
            CloseTopPopup();
            Chara lServer = ServerChara(lAlto.uId);
            Assert.Equal(2, lServer.rank);
            Assert.Equal(10, lServer.max_lv);
            // Limit break raises the rank and the top level but leaves the level at 5.
            Assert.Equal(5, lServer.lv);
            Assert.Null(ServerChara(lAlto2.uId));
            Assert.Equal(10, lAlto.MaxLv);

            // Mira (rarity 4, Lv1) gives 200: 400 + 200 = Lv7 on the rarity-1 table.
            Tap(list._BtnTraining);
            // After limit break consumed Alto Lv1, the list is Bell Lv3, Bell Lv2, Sion, Mira, so
            // index 3 is Mira.
            Tap(Cells()[3]);
            Tap(list._BtnOk);
            Assert.Equal("トレーニングしました\nLv 5 → 7", TopPopupBody());
            Assert.Equal(7, ServerChara(lAlto.uId).lv);
            Assert.Equal(7, lAlto.Lv);
        }

        /// <summary>
        /// The list opened for the seats of gear aGearIndex, as the gear garage opens it.
        /// </summary>
        void OpenSeats(int aGearIndex)
        {
            GameFixture.StartToHome();
            PlayerPrefs.SetInt("_GarageCharaPop", 1);
            // The two PlayerPrefs keys are written before the list opens, as the garage does; the
            // gear index goes under Gearnam, and the test at index 0 then checks that the list
            // shows Gears[0].
            PlayerPrefs.SetInt("Gearnam", aGearIndex);
            PopUpMan.i.ShowCharaList(NewCharaListPopUpContents.Mode.Gear);
            Assert.True(Host.RunUntil(() => NewCharaListPopUpContents.i && Cells().Length > 0, 15f), "the crew list did not open");
            list = NewCharaListPopUpContents.i;
            Host.RunFor(1f);
        }

        [Fact]
        public void Seats_ACrewPutInASeat_RidesTheGear_OnServerAndClient()
        {
            OpenSeats(0);
            TGear lGear = Player.Instance.Gears[0];
            Assert.Equal(lGear, list.GetComponentInChildren<UISysTGearRoot>()._data);
            TChara lSion = Player.Instance.Charas.First(c => c.Id == 1003);
            Assert.Null(lSion._AttachedGear);
            // In Gear mode the training, limit break and auto-select buttons are all hidden.
            Assert.DoesNotContain(new[] { list._BtnTraining, list._BtnLimitBreak, list._BtnAutoSelect }, b => b.gameObject.activeSelf);

            // Sion waits, then sits in the third seat.
            Tap(Cells()[4]);
            Tap(list.chara3);
            // chara3 is the third seat, held at index 2 of m_charaRootArry.
            Assert.Equal(lSion, list.m_charaRootArry[2]._data);
            // The new stats show before saving; they are the gear's once saved.
            string lHp = Field<Text>("_TxtHP").text;
            // The HP label already previews the new crew before saving, so it differs from the
            // gear's total.
            Assert.NotEqual(lGear._totalHp.ToString(), lHp);
            Tap(Field<Button>("_BtnEnd"));
            Assert.True(Host.RunUntil(() => !NewCharaListPopUpContents.i, 5f), "the list did not close");

            Assert.Equal(lSion, lGear.GetAttachedChara(2));
            Assert.Equal(lGear, lSion._AttachedGear);
            Chara lServer = ServerChara(lSion.uId);
            Assert.Equal(lGear.uId, lServer.gear_uid);
            // The server stores the zero-based seat index, 2 for the third seat.
            Assert.Equal(2, lServer.gear_order);
            // After saving, the gear's total equals the HP that was previewed.
            Assert.Equal(lGear._totalHp.ToString(), lHp);
        }

        void TapPopupButton(PopUpBase.PopUpButtonType aType)
        {
            // The last open popup that is not closing; the button of the given type in it is
            // tapped.
            var lTop = PopUpMan.i._popUpList.Last(p => p && p._Stat != PopUpBase.Stat.closing);
            Tap(lTop._addButtonList.Find(b => b._buttonType == aType)._button);
        }

        [Fact]
        public void Presets_SavedSeats_LoadBack_AfterClearingAll_KeepingTheMainCrew()
        {
            OpenSeats(0);
            TGear lGear = Player.Instance.Gears[0];
            Assert.True(lGear._isMainGear);
            TChara lAlto = list.m_charaRootArry[0]._data;
            TChara lBell = list.m_charaRootArry[1]._data;
            Assert.Equal(lGear.GetAttachedChara(1), lBell);
            Assert.Equal(lGear._totalHp.ToString(), Field<Text>("_TxtHP").text);

            // Opens the presets, picks the slot PuriG2 and saves the current seats into it.
            Tap(list.CharaPuri);
            Tap(list.PuriG2);
            Tap(list.CharaPuriSv);
            Assert.Equal(lBell.uId.ToString(), PlayerPrefs.GetString("SCI1b"));
            // Bell's uid is stored under SCI1b for seat index 1, and the empty seat index 2 is
            // stored as the text "null".
            Assert.Equal("null", PlayerPrefs.GetString("SCI2b"));

            Tap(list.CharaAllNo);
            // Confirms clearing all seats; as the main gear, the gear keeps its seat-0 crew and
            // shows the message below.
            TapPopupButton(PopUpBase.PopUpButtonType.Yes);
            Assert.Equal("メインギアのため、メイン以外のクルーを降ろしました", TopPopupBody());
            CloseTopPopup();
            Assert.Equal(lAlto, list.m_charaRootArry[0]._data);
            Assert.Null(list.m_charaRootArry[1]._data);
            // With Bell gone, the HP label no longer matches the gear's total.
            Assert.NotEqual(lGear._totalHp.ToString(), Field<Text>("_TxtHP").text);

            Tap(list.CharaPuriLd);
            // Loading the preset puts Bell back in seat index 1 and the HP label matches the
            // gear's total again.
            Assert.Equal(lBell, list.m_charaRootArry[1]._data);
            Assert.Equal(lGear._totalHp.ToString(), Field<Text>("_TxtHP").text);
        }

        static T DetailField<T>(CharacterDetailPopUpNew aDetail, string aName)
        {
            // Reads a private instance field of the detail popup and casts it to T.
            return (T)typeof(CharacterDetailPopUpNew).GetField(aName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(aDetail);
        }

        [Fact]
        public void Detail_FromTheList_ShowsTheCrew_LocksByLevel_LocksTheCrew_AndClosesOnBack()
        {
            OpenStorage();
            TChara lBell = Player.Instance.Charas.First(c => c.Id == 1002 && c.Lv == 3);
            Tap(Cells()[2]);
            // With Bell Lv3 selected, this button opens its detail.
            Tap(Field<Button>("_BtnLoope"));
            var lDetail = CharacterDetailPopUpNew.i;
            Assert.NotNull(lDetail);
            // The detail binds both the player's crew and its master entry.
            Assert.Equal(lBell, lDetail.GetComponent<UISysTCharaRoot>()._data);
            Assert.Equal(lBell._mChara, lDetail.GetComponent<UISysMCharaRoot>()._data);
            // Lv3: the second stage and its voices open at Lv10, the third at Lv50; Bell has no special skill.
            var lEvo2 = DetailField<Toggle>(lDetail, "_TglEvo2");
            Assert.False(lEvo2.enabled);
            Assert.Equal("Lv10で開放", lEvo2.GetComponentsInChildren<Text>(true).Last().text);
            Assert.False(DetailField<Toggle>(lDetail, "_TglEvo3").enabled);
            Assert.False(DetailField<GameObject>(lDetail, "_GoSpSkillVoice").activeSelf);

            Tap(DetailField<Button>(lDetail, "_BtnLock"));
            // Locking from the detail changes the crew, and the list's lock button then offers
            // unlocking.
            Assert.True(lBell._isLocked);
            Assert.Equal("ロック解除", list._BtnCharaLock.GetComponentInChildren<Text>().text);

            Host.Click(CommonUIMan.i.transform.Find("_BackButton").gameObject);
            // Back closes only the detail: the list stays open and the scene stays CharaMerge.
            Assert.True(Host.RunUntil(() => !CharacterDetailPopUpNew.i, 5f), "the detail did not close");
            Assert.True(NewCharaListPopUpContents.i);
            Assert.Equal("CharaMerge", SceneMan.i._currentSceneName);

            // Mira (Lv1, rarity 4) has a special skill: its voices show.
            TChara lMira = Player.Instance.Charas.First(c => c.Id == 1004);
            PopUpMan.i.ShowCharaDetail(lMira);
            Host.RunFor(1f);
            Assert.True(DetailField<GameObject>(CharacterDetailPopUpNew.i, "_GoSpSkillVoice").activeSelf);
            // At Lv1 Mira's total HP equals its master HP for level 1.
            Assert.Equal(lMira._totalHp, lMira._mChara.GetHp(1));
        }

        [Fact]
        public void SortAndFilter_ReorderAndNarrowTheList_AndAreKept()
        {
            OpenStorage();
            var lSort = list.GetComponentInChildren<SortFilter2>();
            // Sort option 2 of control 0 orders by level, highest first.
            lSort.Select(0, 2);
            Host.RunFor(0.5f);
            // Level, highest first: Alto Lv5, Bell Lv3, Bell Lv2, then the Lv1 crews.
            Assert.Contains("アルト Lv5", CellText(0));
            Assert.Contains("ベル Lv3", CellText(1));
            Assert.Contains("ベル Lv2", CellText(2));
            // Filter option 4 of control 1 leaves only Mira, and the choice is stored in
            // PlayerPrefs.
            lSort.Select(1, 4);
            Host.RunFor(0.5f);
            Assert.Single(Cells());
            Assert.Contains("ミラ", CellText(0));
            Assert.Equal(4, PlayerPrefs.GetInt("SortFilter2_chara_list_1"));
        }
    }
}
