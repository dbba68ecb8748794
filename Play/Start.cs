// The start: does the Unity host's part for the game. It starts the game server stand-in (unless
// GAME_SERVER_URL names one), fills the table of scene roots, loads the managers' scene and the
// first scene, and hands over to the typed console. No game logic lives here.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Start
{
    /// <summary>
    /// Scene name to the component types on that scene's root object.
    /// </summary>
    public static void FillScenes()
    {
        Host.Scenes["Manager"] = new[]
        {
            typeof(ManagerPresenter), typeof(SceneMan), typeof(PopUpMan), typeof(ResourceMan), typeof(SoundMan),
            typeof(AssetBundleMan), typeof(LoadingMan), typeof(FadeMan), typeof(CameraMan), typeof(MasterMan),
            typeof(ConfigInfo), typeof(FrameMan), typeof(Fps), typeof(ARInputMan), typeof(SystemNoticeManager),
            typeof(FireBaseMan), typeof(PrivateChatMan),
        };
        // The managers' popups and the common UI sit on canvases drawn by the popup and the main camera.
        Host.Content["Manager"] = root => root.AddComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(540f, 960f);
        Host.PlaceholderSetup["CameraMan._PopupCam"] = cam =>
        {
            if (cam.transform.root.GetComponent<Canvas>() != null)
            {
                cam.transform.root.GetComponent<Canvas>().worldCamera = cam.GetComponent<Camera>();
            }
        };
        Host.Content["CommonUIMan"] = SceneCanvas;
        Host.Scenes["Title"] = new[] { typeof(TitleScenePresenter) };
        Host.Scenes["Chat"] = new[] { typeof(ChatScenePresenter) };
        Host.PlaceholderTypes["ChatScenePresenter._ChatCell"] = typeof(ChatCellView);
        Host.PlaceholderTypes["ChatScenePresenter._GroupChatRoomCell"] = typeof(GroupChatRoomCellView);
        Host.PlaceholderTypes["ChatScenePresenter._PrivateChatRoomCell"] = typeof(PrivateChatRoomCellView);
        // The chat's icon select: rows of five crews, and its text-size toggles (15, 17, 19).
        Host.PlaceholderTypes["ChatIconSelect._Cell"] = typeof(CharaCellView);
        Host.Content["ChatIconSelectPopUp"] = pop => { foreach (string size in new[] { "15", "17", "19" }) Child(pop, "Toggle" + size).AddComponent<UnityEngine.UI.Toggle>(); };
        Host.Scenes["HomeNew"] = new[] { typeof(Home) };
        // The home's eight menu buttons each carry the tutorial's highlight switch, its finger and balloon pointing down at
        // the button; the home's canvas.
        foreach (string lButton in new[] { "_questButton", "_friendButton", "_domeButton", "_teamEditButton", "_gachaButton", "_guildButton", "_achievementButton", "_unionButton" })
        {
            Host.PlaceholderRefs["HomeTutorialManager." + lButton] = lButton;
            Host.PlaceholderSetup["HomeTutorialManager." + lButton] = HighlightDown;
        }
        Host.Content["HomeNew"] = SceneCanvas;
        Host.Scenes["Movie"] = new[] { typeof(MovieScenePresenter) };
        Host.Scenes["BaseTown"] = new[] { typeof(BaseTownScenePresenter) };
        // The town's facility buttons: button i is FacilityType i + 1, from Garage to ExchangeStore.
        Host.PlaceholderArrays["BaseTownScenePresenter._BtnArr"] = (int)Def.Enum.FacilityType.max - 1;
        // The town tutorial's highlight switches sit on the facility buttons, the go and the upgrade button; the town's canvas.
        foreach (var lSwitch in new[] { ("_questGateButton", "_BtnArr[10]"), ("_gearFactory", "_BtnArr[1]"), ("_partsBazaar", "_BtnArr[9]"),
            ("_trainingCenter", "_BtnArr[4]"), ("_gearGarage", "_BtnArr[0]"), ("_controllTower", "_BtnArr[14]"), ("_moveButton", "_BtnGoTo"), ("_upgradeButton", "_BtnUpgrade") })
        {
            Host.PlaceholderRefs["BaseTownTutorialManager." + lSwitch.Item1] = lSwitch.Item2;
            if (lSwitch.Item2.StartsWith("_BtnArr"))
            {
                Host.PlaceholderSetup["BaseTownTutorialManager." + lSwitch.Item1] = HighlightDown;
            }
        }
        Host.Content["BaseTown"] = SceneCanvas;
        Host.Scenes["Shop"] = new[] { typeof(ShopScenePresenter) };
        Host.PlaceholderTypes["ShopScenePresenter._itemCellView"] = typeof(ShopCellView);
        Host.PlaceholderTypes["BuyPopUp._itemCellView"] = typeof(GetItemCellView);
        Host.PlaceholderValues["ShopScenePresenter._scrollerSize"] = 40;
        Host.PlaceholderValues["BuyPopUp._scrollerSize"] = 40;
        // Two tabs: shop_type 0 and 1 of m_shop_item.
        foreach (string lArr in new[] { "_btnTab", "_canvasGroup", "_imgOn", "_imgOff", "_imgLine" })
        {
            Host.PlaceholderArrays["ShopScenePresenter." + lArr] = 2;
        }
        // The login bonus's seven day cells.
        Host.PlaceholderArrays["LoginBonus.loginCellParent"] = 7;
        Host.PlaceholderTypes["LoginBonus.loginCellParent"] = typeof(LoginBonusCellData);
        // The friend popup: its four tabs (FriendPopUpContent.TabKind).
        Host.PlaceholderTypes["FriendPopUp"] = typeof(FriendPopUpContent);
        Host.PlaceholderArrays["FriendPopUpContent.m_tabButtons"] = 4;
        // A user list's row template is not a live row; a row's user root shows the user's name.
        Host.PlaceholderSetup["UserListPopUpContent.m_cellPrefab"] = cell => cell.SetActive(false);
        Host.PlaceholderSetup["UserListCellView.m_tUserRoot"] = root =>
        {
            Child(root, "Name").AddComponent<UnityEngine.UI.Text>();
            Child(root, "Name").AddComponent<UISysTUserName>();
        };
        // A present row's reward icons.
        Host.PlaceholderArrays["PresentNode.pis"] = 4;
        Host.PlaceholderTypes["GearListPopupContents._CellView"] = typeof(GearCellView);
        // The factory's gear tutorial finds a cell as "GearCellView(Clone)".
        Host.PlaceholderNames["GearListPopupContents._CellView"] = "GearCellView";
        Host.Scenes["GearFactory"] = new[] { typeof(GearFactoryScenePresenter) };
        // The production panel's slot and the gear detail's part icon of each of the 7 part types.
        Host.PlaceholderArrays["GearFactoryScenePresenter._PartsCellArr"] = 7;
        Host.PlaceholderArrays["GearUIManagment.ui_sys_m_parts_type_image_"] = 7;
        // The garage popup: a slot and its button a part type; the stats view's crew and part icons.
        Host.PlaceholderArrays["GearGaragePopUpContent._PartsCellArr"] = 7;
        Host.PlaceholderArrays["GearGaragePopUpContent._BtnPartsArr"] = 7;
        Host.PlaceholderArrays["GearStatusView4.imgCharas"] = 5;
        Host.PlaceholderArrays["GearStatusView4.imgCharasMidle"] = 5;
        Host.PlaceholderArrays["GearStatusView4.imgParts"] = 7;
        Host.Scenes["GearGarage"] = new[] { typeof(GearGarageScenePresenter) };
        // The parts list's rows (two parts a row).
        Host.PlaceholderTypes["PartsListPopupContents._CellView"] = typeof(PartsCellView);
        Host.Scenes["ItemStore"] = new[] { typeof(ItemStoreScenePresenter) };
        Host.Scenes["ExchangeStore"] = new[] { typeof(ExchangeStoreScenePresenter) };
        Host.PlaceholderTypes["PopUpItemShop.topContent"] = typeof(ItemShopCellView);
        Host.PlaceholderTypes["PopUpItemShop.bottomContent"] = typeof(ItemShopCellView);
        Host.PlaceholderTypes["item_popup_content"] = typeof(ItemPopupContent);
        Host.Scenes["CampaignList"] = new[] { typeof(CampaignScenePresenter) };
        Host.PlaceholderArrays["CampaignScenePresenter._btnTab"] = 3;
        Host.PlaceholderValues["CampaignScenePresenter._cellSize"] = 40f;
        Host.Scenes["TestScene"] = new[] { typeof(TestScene) };
        Host.Scenes["QuestTPS"] = new[] { typeof(VGQuestTPSManager) };
        // The opening: its group plays the productions on the root in this order; the fade is the
        // last and ends the group.
        Host.Scenes["OpeningProduction"] = new[]
        {
            typeof(OpeningProductionScenePresenter), typeof(ProductionGroup), typeof(UnityEngine.UI.Image), typeof(OpeningProduction_QuestMapLoader),
            typeof(OpeningProduction_ObjectActiveChange), typeof(Production_Move), typeof(Production_Rotation), typeof(Production_Scale),
            typeof(OpeningProduction_TeamIconActivetor), typeof(OpeningProduction_TeamIconMove), typeof(OpeningProduction_TeamIconRotation),
            typeof(OpeningProduction_Pause), typeof(OpeningProduction_ImageFade),
        };
        foreach (string field in new[] { "OpeningProduction_ObjectActiveChange.m_target", "Production_Move.m_content", "Production_Rotation.m_content",
            "Production_Scale.m_content", "OpeningProduction_TeamIconActivetor.m_icon", "OpeningProduction_TeamIconMove.m_icon",
            "OpeningProduction_TeamIconRotation.m_icon", "OpeningProduction_ImageFade.m_target" })
        {
            Host.PlaceholderArrays[field] = 1;
        }
        Host.PlaceholderTypes["OpeningProduction_ImageFade.m_target"] = typeof(UnityEngine.UI.Image);
        Host.Scenes["Comic"] = new[] { typeof(ComicScenePresenter) };
        // A comic prefab's pages.
        Host.PlaceholderArrays["ComicProduction_Manager.m_pageList"] = 3;
        // The quest result: a row per part slot (0..6), the gear's six stats (HP, attack, defense,
        // mobility, conversion, luck), five crew gauges.
        Host.Scenes["QuestBattleResult"] = new[] { typeof(QuestBattleResultScenePresenter) };
        Host.PlaceholderArrays["QuestBattleResult.resultParts"] = 7;
        Host.PlaceholderArrays["QuestBattleResult.gearStatus"] = 6;
        Host.PlaceholderArrays["ResultParts.txtValues"] = 6;
        Host.PlaceholderArrays["ResultParts.pType"] = 7;
        foreach (string lArr in new[] { "_charaIcons", "_charaGauges", "_charaNames", "_charaLvupTxts" })
        {
            Host.PlaceholderArrays["CharaWindow." + lArr] = 5;
        }
        // Quests: the world map's cells are areas 1 and 2 (cell i is area i + 1).
        Host.Scenes["QuestMap"] = new[] { typeof(QuestMapScenePresenter) };
        Host.PlaceholderArrays["QuestMapScenePresenter.mapCells"] = 2;
        // The map tutorial's highlight switch sits on area 1's sortie button; the map's canvas.
        Host.PlaceholderRefs["QuestMapSceneTutorialManager.m_area1Button"] = "mapCells[0]/btnSortie";
        Host.PlaceholderSetup["QuestMapSceneTutorialManager.m_area1Button"] = HighlightDown;
        Host.PlaceholderRefs["QuestMapSceneTutorialManager.m_dragCamera"] = "_dragCamera";
        Host.Content["QuestMap"] = SceneCanvas;
        // GvG mode: the auction pins (possible, bidding, capture, none) and the battle pin.
        Host.PlaceholderArrays["GVGMapMan._pinSprites"] = 5;
        Host.PlaceholderTypes["GVGMapMan._prefabGVGContets"] = typeof(GVGMapContent);
        // The picture book: two tabs (crews, gears), the type buttons (all, then one per battle style),
        // sprites by rarity 0-5, five entries a page.
        Host.Scenes["DataBase"] = new[] { typeof(DataBaseScenePresenter) };
        Host.PlaceholderArrays["DataBaseScenePresenter.lstTabButton"] = 2;
        Host.PlaceholderArrays["DataBaseScenePresenter.lstTypeButton"] = 6;
        Host.PlaceholderTypes["DataBaseCellView.goPageContentPrefab"] = typeof(DataBaseCellPageContent);
        Host.PlaceholderArrays["DataBaseCellView.lstSpriteHeader"] = 6;
        Host.PlaceholderArrays["DataBaseCellView.lstSpritePossesionBg"] = 6;
        Host.PlaceholderArrays["DataBaseCellPageContent.lstSpriteBg"] = 6;
        Host.PlaceholderArrays["DataBaseCellPageContent.lstSpriteBgComp"] = 6;
        Host.PlaceholderArrays["DataBaseCellPageContent.lstDataContent"] = 5;
        Host.PlaceholderArrays["DataBaseDataContent.lstSpriteRarityFrame"] = 6;
        Host.PlaceholderArrays["DataBaseDataContent.lstSpriteRarityFrameComp"] = 6;
        // The parts bazaar: the market list and the sell screen on one root, rows of BazaarOpenCellView.
        Host.Scenes["Bazaar"] = new[] { typeof(BazaarScenePresenter), typeof(PictureBookCell), typeof(BazzarSelectPerts) };
        Host.PlaceholderTypes["PictureBookCell.m_cellviewPrefab"] = typeof(BazaarOpenCellView);
        Host.PlaceholderTypes["BazzarSelectPerts.m_partsCellPrefab"] = typeof(BazaarOpenCellView);
        // Lists laid out to fill the screen.
        Host.PlaceholderSizes["DataBaseScenePresenter.m_scroller"] = new Vector2(540f, 960f);
        Host.PlaceholderSizes["PictureBookCell.m_scroller"] = new Vector2(540f, 960f);
        Host.PlaceholderSizes["BazzarSelectPerts.m_partsScroller"] = new Vector2(540f, 960f);
        Host.PlaceholderSizes["PopupObjList.m_scroller"] = new Vector2(540f, 960f);
        Host.PlaceholderSizes["GachaListScenePresenter.m_scroller"] = new Vector2(540f, 960f);
        Host.PlaceholderSizes["PresentBoxPopUpContent._scroller"] = new Vector2(540f, 960f);
        Host.PlaceholderSizes["UserListPopUpContent.m_scroller"] = new Vector2(540f, 960f);
        Host.PlaceholderSizes["ChatScenePresenter._Scroller"] = new Vector2(540f, 960f);
        Host.PlaceholderSizes["ChatIconSelect._Scroller"] = new Vector2(540f, 960f);
        Host.PlaceholderSizes["NewCharaListPopUpContents._ScrollTweenPos"] = new Vector2(540f, 960f);
        // The gear and parts lists scroll on their popup's own object.
        Host.Content["GearListPopUp"] = pop => ((RectTransform)pop.transform).sizeDelta = new Vector2(540f, 960f);
        Host.Content["PartsListPopUp"] = pop => ((RectTransform)pop.transform).sizeDelta = new Vector2(540f, 960f);
        // The union rankings between the header and the player's own row.
        Host.PlaceholderSizes["FrontRankingManager.scroller"] = new Vector2(540f, 800f);
        // Crew storage: the crew list popup's rows of five crews, its seats and presets.
        Host.Scenes["CharaMerge"] = new[] { typeof(CharaListScenePresenter) };
        Host.PlaceholderTypes["NewCharaListPopUpContents._CellView"] = typeof(CharaCellView);
        Host.PlaceholderArrays["CharaCellView._BtnCharas"] = 5;
        foreach (string lSeats in new[] { "m_charaRootArry", "m_charaRootArry2", "m_charaRootArry3", "m_charaRootArry4", "PR_charaRootArry", "PR_charaRootArry2", "PR_charaRootArry3", "PR_charaRootArry4", "PR_charaRootArry5" })
        {
            Host.PlaceholderArrays["NewCharaListPopUpContents." + lSeats] = 5;
        }
        // Union battle front: the gear slots, the ranking cylinder's three types (personal, union, in union).
        Host.Scenes["Union"] = new[] { typeof(UnionBattleFrontScenePresenter) };
        // The GvG-sim (bet) event's home, opened with the event id (the lobby's event button).
        Host.Scenes["EventGvgSim"] = new[] { typeof(EventGvgSimScenePresenter) };
        // The GvG lobby: its event part (the bet) and its layout on the lobby's root.
        Host.Scenes["GvGLobby"] = new[] { typeof(GvGLobbyScenePresenter), typeof(GvGLobby_AnchorPosSetter), typeof(EventGVG) };
        Host.PlaceholderValues["EventGVG.isLobby"] = true;
        Host.PlaceholderSelf.Add("EventGVG.gvgScene");
        Host.PlaceholderSelf.Add("EventGVG.anchorPosSetter");
        // The GvG-sim bot (PLAY_SCENE=Bot, the user id as the argument): its message rows.
        Host.Scenes["Bot"] = new[] { typeof(Bot) };
        Host.PlaceholderTypes["Bot.m_cellviewPrefab"] = typeof(BotMsg);
        // The GvG field: the teams' gear controllers made from their template.
        Host.Scenes["GvGField"] = new[] { typeof(GvGFieldScenePresenter), typeof(GvGFieldManager), typeof(DamageTextSpriteLoader) };
        Host.PlaceholderTypes["GvGGearTeam._gearControllerPrefab"] = typeof(GvGGearModelController);
        Host.PlaceholderArrays["UnionBattleFrontScenePresenter.positions"] = 5;
        Host.PlaceholderArrays["FrontCylinder.list"] = 3;
        Host.PlaceholderValues["FrontCylinder.cellviewSize"] = 300;
        // The crew detail's 23 voice buttons: standby 1-3, skill name, skill 1-3, ultimate name,
        // ultimate 1-3, win, lose, level up and hit 1-3 each.
        Host.PlaceholderArrays["CharacterDetailPopUpNew._TweenVoice"] = 23;
        Host.PlaceholderTypes["CharacterDetailPopUpNew._TweenVoice[]"] = typeof(UnityEngine.UI.Button);
        // The area map: the map grid, the camera rig the points pan, and each area's map prefab with a point per quest (MapPointMgr.QuestId).
        Host.Scenes["QuestSelect"] = new[] { typeof(QuestSelectScenePresenter) };
        Host.Content["QuestSelect"] = root =>
        {
            root.AddComponent<Canvas>().worldCamera = CameraMan.i._MainCam;
            Child(root, "CanvasMap/imgMapGrid").AddComponent<UnityEngine.UI.Image>();
            Child(root, "CanvasMap/Drag");
        };
        // The area map tutorial's go and friend buttons are the quest detail's.
        Host.PlaceholderRefs["QuestSelectTutorialManager._goButtonInstantiater"] = "m_detaile/m_btn_start";
        Host.PlaceholderRefs["QuestSelectTutorialManager._goFriend"] = "m_detaile/m_deck_1/btnFrind";
        // The supporters' row template is a prefab, outside the list (the tutorial highlights the first row); a row's
        // body button is the row's own.
        Host.PlaceholderAssets.Add("SupportListPopUpContent.m_cellPrefab");
        Host.PlaceholderSelf.Add("UserListCellView.m_btnBody");
        Host.Content["MapArea_1"] = area => MapPoints(area, 1, 2, 3);
        Host.Content["MapArea_2"] = area => MapPoints(area, 4, 5, 6);
        Host.PlaceholderTypes["Quest3DMapIcon.glasses"] = typeof(MeshRenderer);
        Host.PlaceholderArrays["Quest3DMapIcon.glasses"] = 4;
        Host.PlaceholderArrays["ExpeditionIcon._icons"] = 2;
        Host.PlaceholderTypes["MapPoint._ModelBoss"] = typeof(MeshRenderer);
        Host.PlaceholderTypes["MapPoint._MiddleModelBoss"] = typeof(MeshRenderer);
        // The quest detail is its own popup root; the expedition button's label; three missions, two reward columns, decks of
        // five crew and a supporter.
        Host.PlaceholderSelf.Add("QuestInfoPopUpContent.m_rect_parent");
        Host.PlaceholderSetup["QuestInfoPopUpContent.m_btn_expedition"] = button => Child(button, "Text").AddComponent<UnityEngine.UI.Text>();
        Host.PlaceholderArrays["QuestInfoPopUpContent.m_mission_infos"] = 3;
        Host.PlaceholderArrays["QuestInfoPopUpContent.m_txt_stage_reward"] = 2;
        Host.PlaceholderArrays["Deck.m_charaRootArry"] = 5;
        Host.PlaceholderArrays["Deck.m_FrcharaRootArry"] = 1;
        // The raid board's search: HP and time sorts ascending and descending, and the joined-only sort.
        Host.PlaceholderArrays["RaidSearchPop.btnHpSorts"] = 2;
        Host.PlaceholderArrays["RaidSearchPop.btnTimeSorts"] = 2;
        Host.PlaceholderArrays["RaidSearchPop.btnMyJoinSorts"] = 1;
        // An input field's placeholder text (the raid search sets it).
        Host.PlaceholderTypes["InputField.m_Placeholder"] = typeof(UnityEngine.UI.Text);
        // The event tower: three map buttons (current, up, down), the quest detail beside the map, maps of ten floors
        // loaded as the scene starts.
        Host.Scenes["EventTowerMap"] = new[] { typeof(EventTowerMapScenePresenter) };
        Host.Content["EventTowerMap"] = root => root.AddComponent<Canvas>().worldCamera = CameraMan.i._MainCam;
        Host.PlaceholderArrays["EventTowerMapScenePresenter.btns"] = 3;
        Host.PlaceholderArrays["EventTowerMapScenePresenter.m_charaRootArry"] = 5;
        Host.PlaceholderRoots.Add("MapView.popupQuestInfoContent");
        Host.PlaceholderArrays["MapView.mapBgColors"] = 10;
        Host.PlaceholderArrays["EventMapArea.Mpm"] = 10;
        foreach (string map in new[] { "mapBottom", "mapMiddle", "mapTop" })
        {
            Host.PlaceholderSetup["MapView." + map] = loader => loader.GetComponent<PrefabLoader>()._LoadOnStart = true;
            Host.Content[map] = prefab => prefab.AddComponent<EventMapArea>();
        }
        Host.Scenes["GachaList"] = new[] { typeof(GachaListScenePresenter) };
        Host.PlaceholderTypes["GachaListScenePresenter.m_cellViewPrefab"] = typeof(GachaListCell);
        Host.Scenes["Gacha"] = new[] { typeof(GachaScenePresenter2) };
        Host.Content["Gacha"] = SceneCanvas;
        // A gacha's panel (GachaInfo) with its three latest draws.
        Host.PlaceholderTypes["GachaScenePresenter2.goGachaInfoPrefab"] = typeof(GachaInfo);
        Host.PlaceholderArrays["GachaInfo.m_gachaHistoryNode"] = 3;
        Host.Scenes["GachaPerformance"] = new[] { typeof(NewGachaPerformanceScenePresenter), typeof(GachaCharaName) };
        // The performance: card backs by rarity 1 to 5, ten card slots (the icon group's children) with a name
        // text each, and the points the orbs fly by for one card and for ten.
        Host.PlaceholderArrays["NewGachaPerformanceScenePresenter.m_backImageSprites"] = 5;
        Host.PlaceholderArrays["GachaCharaName._names"] = 10;
        Host.PlaceholderChildren["NewGachaPerformanceScenePresenter.m_iconGroup"] = 10;
        foreach (string point in new[] { "PathPos", "StopPos", "EndPos" })
        {
            Host.PlaceholderChildren["NewProduction_GachaCharaIconGroup.m_soulEffectMarker1/" + point] = 1;
            Host.PlaceholderChildren["NewProduction_GachaCharaIconGroup.m_soulEffectMarker10/" + point] = 10;
        }
        Host.Scenes["GachaResult"] = new[] { typeof(GachaResultScenePresenter) };
        Host.Scenes["FirstGacha"] = new[] { typeof(FirstGachaScenePresenter) };
        // The parts factory popup: the bazaar button, the two recipe tabs (materials, parts), a material row of two
        // slots (name and stock over the recipe's count) and a parts row (the parts list's row).
        Host.Content["PartsFactoryPopUp"] = pop => Child(pop, "PartsInfo/PartsInfoLarge/btnBazaar").AddComponent<ButtonInstantiater>();
        Host.PlaceholderArrays["PartsFactoryPopupContents._BtnRecipeArr"] = 2;
        Host.PlaceholderTypes["PartsFactoryPopupContents._CellViewMaterial"] = typeof(MaterialCellView);
        Host.PlaceholderTypes["PartsFactoryPopupContents._CellViewParts"] = typeof(PartsCellView);
        Host.PlaceholderSetup["PartsFactoryPopupContents._CellViewMaterial"] = cell => MaterialSlots(cell, false);
        // The parts storage: the scene CustomizePartsPopUpContent pushes.
        Host.Scenes["PartsList"] = new[] { typeof(PartsStorageScenePresenter) };
        // The material storage: its list's cell holds two material slots, each with the material's name, stock
        // and favourite mark.
        Host.Scenes["MaterialStorage"] = new[] { typeof(MaterialStorageScenePresenter) };
        Host.PlaceholderTypes["MaterialListPopupContents._CellView"] = typeof(MaterialCellView);
        Host.PlaceholderSetup["MaterialListPopupContents._CellView"] = cell => MaterialSlots(cell, true);
    }

    /// <summary>
    /// A material cell's two slots, each with the material's name and stock, and its favourite mark where asked.
    /// </summary>
    static void MaterialSlots(GameObject cell, bool favorite)
    {
        foreach (string slot in new[] { "Material0", "Material1" })
        {
            Child(cell, slot).AddComponent<UISysMMaterialRoot>();
            Child(cell, slot + "/Name").AddComponent<UnityEngine.UI.Text>();
            Child(cell, slot + "/Name").AddComponent<UISysMMaterialName>();
            Child(cell, slot + "/Count").AddComponent<UnityEngine.UI.Text>();
            Child(cell, slot + "/Count").AddComponent<UISysMMaterialCount>();
            if (favorite)
            {
                Child(cell, slot + "/Favorite").AddComponent<UnityEngine.UI.Image>();
                Child(cell, slot + "/Favorite").AddComponent<UnityEngine.UI.Button>();
                Child(cell, slot + "/Favorite").AddComponent<UISysMMaterialIsFavorite>();
            }
        }
    }

    /// <summary>
    /// A tutorial highlight switch whose finger and balloon point down at its button.
    /// </summary>
    static void HighlightDown(GameObject button)
    {
        button.GetComponent<TutorialButtonMaskSwitch>().Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Down, false, string.Empty);
    }

    /// <summary>
    /// A scene's screen canvas: drawn by the main camera, scaled from the 540 x 960 screen.
    /// </summary>
    static void SceneCanvas(GameObject root)
    {
        root.AddComponent<UnityEngine.UI.CanvasScaler>().referenceResolution = new Vector2(540f, 960f);
        root.GetComponent<Canvas>().worldCamera = CameraMan.i._MainCam;
    }

    /// <summary>
    /// The object at that path below parent, made where missing.
    /// </summary>
    static GameObject Child(GameObject parent, string path)
    {
        foreach (string name in path.Split('/'))
        {
            Transform t = parent.transform.Find(name);
            if (t == null)
            {
                var go = new GameObject(name);
                go.transform.SetParent(parent.transform, false);
                t = go.transform;
            }
            parent = t.gameObject;
        }
        return parent;
    }

    /// <summary>
    /// An area map prefab: its MapArea and one point placeholder per quest.
    /// </summary>
    static void MapPoints(GameObject area, params int[] questIds)
    {
        area.AddComponent<MapArea>();
        foreach (int id in questIds)
        {
            Child(area, "point_" + id).AddComponent<MapPointMgr>().QuestId = id;
        }
    }

    /// <summary>
    /// Starts the server stand-in when no server is set, fills the scenes, and loads the managers
    /// and the first scene (PLAY_SCENE, else "Title"). Returns the server it started, or null.
    /// </summary>
    public static GameServerStandIn.GameServer Boot()
    {
        GameServerStandIn.GameServer server = null;
        if (string.IsNullOrEmpty(Host.ServerUrl))
        {
            // The server keeps its users in the data folder between runs.
            server = GameServerStandIn.GameServer.Start(0, System.IO.Path.Combine(Application.persistentDataPath, "server.json"));
            Host.ServerUrl = server.BaseUrl;
        }
        FillScenes();
        Host.Commands["push"] = rest =>
        {
            string[] words = rest.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length > 0)
            {
                SceneMan.Push(words[0], words.Length > 1 ? words[1] : null);
            }
        };
        // The tutorial debug menu, whose opener is not in the project.
        Host.Commands["tutorialdebug"] = rest => PopUpMan.i.ShowTutorialDebugPopUp();
        // The home menu's present box button.
        Host.Commands["present"] = rest => PopUpMan.i.ShowPresentBox();
        SceneManager.LoadScene("Manager");
        SceneManager.LoadScene(Environment.GetEnvironmentVariable("PLAY_SCENE") ?? "Title");
        return server;
    }

    public static void Main()
    {
        GameServerStandIn.GameServer server = Boot();
        Host.Console();
        if (server != null)
        {
            server.Stop();
        }
    }
}
