using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Opens the game's popups from their prefabs under this manager, keeps the open ones in
/// _popUpList (the last one on top), and closes them.
/// </summary>
public class PopUpMan : SingletonBehaviour<PopUpMan>
{
    public enum ConfirmationPopupSize
    {
        SMALL,
        MEDIUM,
    }

    const string SMALL_POPUP_PATH = "PopUp/CommonPopUpSmall";
    const string MEDIUM_POPUP_PATH = "PopUp/CommonPopUpMedium";

    /// <summary>
    /// One-shot callbacks run by the next popup that finishes opening or closing.
    /// </summary>
    public static Action gOnOpenDoneOnce;
    public static Action gOnCloseDoneOnce;

    public List<PopUpBase> _popUpList = new List<PopUpBase>();

    /// <summary>
    /// The user's quests with their clear state, loaded by the material storage for the
    /// favourite materials' quest popup.
    /// </summary>
    public List<QuestInfo> QuestInfoList;

    bool _MaintenancePopUpFlag;

    /// <summary>
    /// The state of the top popup that has started opening; none when there is none, so a new
    /// popup waits only while the one under it is still opening or closing.
    /// </summary>
    public PopUpBase.Stat _lastPopupStat
    {
        get
        {
            for (int i = _popUpList.Count - 1; i >= 0; i--)
            {
                if (_popUpList[i] && _popUpList[i]._Stat != PopUpBase.Stat.none)
                {
                    return _popUpList[i]._Stat;
                }
            }
            return PopUpBase.Stat.none;
        }
    }

    /// <summary>
    /// True while the maintenance popup is shown: no other popup opens then.
    /// </summary>
    public bool getMaintenancepopUpFlag()
    {
        return _MaintenancePopUpFlag;
    }

    /// <summary>
    /// Instantiates a popup prefab under this manager, puts it on top of the list and opens it.
    /// </summary>
    public GameObject InstantiatePopUp(GameObject aPrefab)
    {
        return Register(Instantiate(aPrefab, transform, false).GetComponent<PopUpBase>()).gameObject;
    }

    T InstantiatePopUp<T>(string aPath) where T : PopUpBase
    {
        GameObject lIns = Instantiate(Resources.Load<GameObject>(aPath), transform, false);
        T lPop = lIns.GetComponent<T>();
        if (lPop == null)
        {
            lPop = lIns.AddComponent<T>();
        }
        Register(lPop);
        return lPop;
    }

    PopUpBase Register(PopUpBase aPop)
    {
        _popUpList.Add(aPop);
        if (SingletonBehaviour<CameraMan>.i && SingletonBehaviour<CameraMan>.i._PopupCam)
        {
            SingletonBehaviour<CameraMan>.i._PopupCam.gameObject.SetActive(true);
        }
        aPop.Open();
        return aPop;
    }

    /// <summary>
    /// Opens an empty small popup; the caller fills title, body, content and buttons. aFront draws
    /// it over every other canvas.
    /// </summary>
    public CommonPopUp ShowSmallPopUp(bool aFront = false)
    {
        return ShowCommonPopUp(SMALL_POPUP_PATH, PopUpBase.PopupSize.small, aFront);
    }

    public CommonPopUp ShowMediumPopUp()
    {
        return ShowCommonPopUp(MEDIUM_POPUP_PATH, PopUpBase.PopupSize.medium, false);
    }

    CommonPopUp ShowCommonPopUp(string aPath, PopUpBase.PopupSize aSize, bool aFront)
    {
        var lPop = InstantiatePopUp<CommonPopUp>(aPath);
        lPop._PopupSize = aSize;
        if (aFront && lPop._Canvas)
        {
            lPop._Canvas.overrideSorting = true;
            lPop._Canvas.sortingOrder = 1000 + _popUpList.Count;
        }
        return lPop;
    }

    CommonPopUp ShowPopUp(ConfirmationPopupSize aSize)
    {
        return aSize == ConfirmationPopupSize.MEDIUM ? ShowMediumPopUp() : ShowSmallPopUp();
    }

    /// <summary>
    /// A title, a message and a yes button, plus a no button when sdwNoText or sdwNoClick is given.
    /// Each callback gets the popup and closes it itself; a missing yes callback just closes.
    /// aIsBlock keeps the buttons off until the popup has opened; aBg other than 0 sets the
    /// window's background sprite. closeButtonCallback, when given, adds a close button.
    /// </summary>
    public CommonPopUp ShowConfirmationPopup(string title, string message, string sdwYesText, Action<PopUpBase> sdwYesClick, string sdwNoText = null, Action<PopUpBase> sdwNoClick = null, bool aIsBlock = false, ConfirmationPopupSize aSize = ConfirmationPopupSize.SMALL, int aBg = 0, Action closeButtonCallback = null)
    {
        var lPop = ShowPopUp(aSize);
        lPop.SetTitle(title);
        lPop.SetBody(message);
        if (aBg != 0)
        {
            lPop.SetBG(aBg);
        }
        if (sdwNoText != null || sdwNoClick != null)
        {
            lPop.AddButton(PopUpBase.PopUpButtonType.No, () => CloseOrRun(lPop, sdwNoClick), sdwNoText, aIsBlock);
        }
        lPop.AddButton(PopUpBase.PopUpButtonType.Yes, () => CloseOrRun(lPop, sdwYesClick), sdwYesText, aIsBlock);
        if (closeButtonCallback != null)
        {
            lPop.AddButton(PopUpBase.PopUpButtonType.Closed, closeButtonCallback, null, aIsBlock);
        }
        return lPop;
    }

    /// <summary>
    /// The confirmation as the garage calls it; priority 0 opens it on top as any popup.
    /// </summary>
    public CommonPopUp ShowConfirmationPopup(string title, string message, string sdwYesText, Action<PopUpBase> sdwYesClick, ConfirmationPopupSize size, int priority)
    {
        return ShowConfirmationPopup(title, message, sdwYesText, sdwYesClick, null, null, false, size);
    }

    static void CloseOrRun(PopUpBase aPop, Action<PopUpBase> aOnClick)
    {
        if (aOnClick != null)
        {
            aOnClick(aPop);
        }
        else
        {
            aPop.Close(0.2f);
        }
    }

    /// <summary>
    /// A message with one close button; aOnClose runs once the popup has closed. is500 marks a
    /// server error.
    /// </summary>
    public CommonPopUp ShowInfomationPopUp(ConfirmationPopupSize aSize, string aMsg, Action aOnClose = null, bool is500 = false)
    {
        var lPop = ShowPopUp(aSize);
        lPop.SetTitle(is500 ? "エラー" : "インフォメーション");
        lPop.SetBody(aMsg);
        lPop.AddButton(PopUpBase.PopUpButtonType.Close, () =>
        {
            lPop.Close(0.2f)._OnCloseDone = aOnClose;
        }, null, false);
        return lPop;
    }

    /// <summary>
    /// No connection: one retry button whose callback gets the popup.
    /// </summary>
    public CommonPopUp ShowInternetNotAvirable(Action<PopUpBase> aOnRetry)
    {
        return ShowConfirmationPopup("確認", "通信に失敗しました。\n通信環境の良い所で再度お試しください。", "リトライ", aOnRetry);
    }

    /// <summary>
    /// One button per choice (the current one as the positive button); a tap closes the popup
    /// and hands the chosen index on.
    /// </summary>
    public CommonPopUp ShowSingleSelection(string aTitle, string[] aSelectionArr, Action<int> aOnSelect, int aSelected)
    {
        var lPop = ShowSmallPopUp();
        lPop.SetTitle(aTitle);
        lPop.SetBody(string.Empty);
        for (int i = 0; i < aSelectionArr.Length; i++)
        {
            int lIdx = i;
            var lType = i == aSelected ? PopUpBase.PopUpButtonType.Yes : PopUpBase.PopUpButtonType.No;
            lPop.AddButton(lType, () =>
            {
                lPop.Close(0.2f);
                aOnSelect(lIdx);
            }, aSelectionArr[i], false);
        }
        return lPop;
    }

    /// <summary>
    /// The exchange (stone) store: the store popup (PopUpItemShop, marked by ItemShopPopupContent)
    /// with the billing items.
    /// </summary>
    public PopUpBase ShowExchangeStore(bool aFlag = true)
    {
        var lPop = InstantiatePopUp<PopUpItemShop>("PopUp/PopUpItemShop");
        lPop.gameObject.GetOrAddComponent<ItemShopPopupContent>();
        lPop.ShowBillingShop();
        return lPop;
    }

    /// <summary>
    /// The item store: the store popup with the shop items bought with in-game possessions.
    /// </summary>
    public PopUpBase ShowItemStore()
    {
        var lPop = InstantiatePopUp<PopUpItemShop>("PopUp/PopUpItemShop");
        lPop.gameObject.GetOrAddComponent<ItemShopPopupContent>();
        lPop.ShowNormalShop();
        return lPop;
    }

    /// <summary>
    /// A user's profile; aOnClose runs when it has closed.
    /// </summary>
    public PopUpBase ShowUserProfile(TUser aUser, Action aOnClose = null)
    {
        var lPop = InstantiatePopUp<PopUpBase>("PopUp/UserProfilePopUp");
        lPop.gameObject.GetOrAddComponent<UserProfilePopUp>().Set(aUser);
        lPop._OnCloseDone = aOnClose;
        return lPop;
    }

    /// <summary>
    /// The profile of the user aUserId, once their details have come from the server.
    /// </summary>
    public void ShowUserProfile(ulong aUserId)
    {
        GameApi.GetUserDetails(aUserId, lUser => ShowUserProfile(lUser, null), null);
    }

    /// <summary>
    /// The achievement list popup on the tab aCategory; aOnClose runs when it has closed.
    /// </summary>
    public PopUpBase ShowAchievementPopUp(int aCategory, Action aOnClose = null, Action aOnOpenDone = null, Action aOnReceive = null)
    {
        var lPop = InstantiatePopUp<PopUpBase>("PopUp/AchievementPopUp");
        lPop._OnCloseDone = aOnClose;
        return lPop;
    }

    /// <summary>
    /// The present box: its list and receive buttons (PresentBoxPopUpContent) and a close button.
    /// </summary>
    public CommonPopUp ShowPresentBox()
    {
        var lPop = ShowMediumPopUp();
        lPop.SetTitle("プレゼントボックス");
        lPop.SetContent("popup/PresentBoxPopUpContent");
        lPop.AddButton(PopUpBase.PopUpButtonType.Close, () => lPop.Close(0.2f), null, false);
        return lPop;
    }

    /// <summary>
    /// A gear model's detail popup.
    /// </summary>
    public PopUpBase ShowGearModelDetail(DB.Master.m_gear aGear)
    {
        return InstantiatePopUp<PopUpBase>("PopUp/GearModelDetailPopUp");
    }

    /// <summary>
    /// The stamina recovery popup (a quest start that lacks stamina opens it in front).
    /// </summary>
    public PopUpBase UseRecovery(bool aIsQuest = false, bool aFront = false)
    {
        return InstantiatePopUp<PopUpBase>("PopUp/StaminaRecoveryPopUp");
    }

    /// <summary>
    /// The supporters (friends first) with aSelectUser on top; its OnClick names the one picked.
    /// </summary>
    public SupportListPopUpContent ShowSupportListPopUp(TUser aSelectUser)
    {
        var lPop = InstantiatePopUp<PopUpBase>("PopUp/SupportListPopUp");
        var lContent = lPop.gameObject.GetOrAddComponent<SupportListPopUpContent>();
        lContent._popUpBase = lPop;
        lContent.Initialize();
        lContent.Set(aSelectUser);
        return lContent;
    }

    /// <summary>
    /// The gear garage popup opened on the gear at aGearIndex.
    /// </summary>
    public GearGaragePopUpContent GearGaragePop(int aGearIndex)
    {
        var lPop = InstantiatePopUp<PopUpBase>("PopUp/GearGaragePopUp");
        var lContent = lPop.gameObject.GetOrAddComponent<GearGaragePopUpContent>();
        lContent.Init(aGearIndex);
        return lContent;
    }

    /// <summary>
    /// The gear list in aMode, scrolled to aScrollPos once it has loaded. The list loads when
    /// its slide-in tween (the prefab's TweenPos) has run.
    /// </summary>
    public PopUpBase ShowGearList(GearListPopupContents.Mode aMode, float aScrollPos)
    {
        var lPop = InstantiatePopUp<PopUpBase>("PopUp/GearListPopUp");
        lPop.gameObject.GetOrAddComponent<TweenPos>();
        var lContent = lPop.gameObject.GetOrAddComponent<GearListPopupContents>();
        lContent.Init(aMode);
        lContent.WaitUntil(() => lContent._scroller.Delegate != null, () => lContent._scroller.ReloadData(aScrollPos));
        return lPop;
    }

    /// <summary>
    /// The parts list in aMode: aOnReload gives it its parts each time it reloads (its sort and
    /// filter call Reload once it has opened), aOnClickParts gets the tapped PartsCell, aOnClickOk
    /// (when given, with its OK button) the chosen part.
    /// </summary>
    public PopUpBase ShowPartsList(PartsListPopupContents.Mode aMode, Action<PartsListPopupContents> aOnReload, Action<object> aOnClickParts = null, Action<TParts> aOnClickOk = null)
    {
        var lPop = InstantiatePopUp<PopUpBase>("PopUp/PartsListPopUp");
        lPop.gameObject.GetOrAddComponent<TweenPos>();
        var lContent = lPop.gameObject.GetOrAddComponent<PartsListPopupContents>();
        lContent.Init(aOnReload, aOnClickParts, aMode, aOnClickOk);
        return lPop;
    }

    /// <summary>
    /// The parts factory popup on that part (its content is PartsFactoryPopupContents).
    /// </summary>
    public PopUpBase ShowPartsFactory(DB.Master.m_gear_parts aMParts)
    {
        var lPop = InstantiatePopUp<PopUpBase>("PopUp/PartsFactoryPopUp");
        lPop.gameObject.GetOrAddComponent<UISysMPartsRoot>();
        var lContent = lPop.gameObject.GetOrAddComponent<PartsFactoryPopupContents>();
        lContent.SetParts(aMParts);
        lContent.ReloadScroll();
        return lPop;
    }

    /// <summary>
    /// Makes aMParts from its recipe's materials: refused when a material is short, else asked
    /// once and made on the server; aOnDone runs when the part is made.
    /// </summary>
    public CommonPopUp ShowPartsCreateFromMaterial(DB.Master.m_gear_parts aMParts, Action aOnDone)
    {
        if (!aMParts._haveAllRequiredMaterial)
        {
            return ShowInfomationPopUp(ConfirmationPopupSize.SMALL, "素材が足りません");
        }
        return ShowConfirmationPopup("パーツ作成", "素材からパーツを作成しますか？", "作成", lPop =>
        {
            lPop.Close(0.2f);
            GameApi.PartsCreate(aMParts.id, _ => ShowInfomationPopUp(ConfirmationPopupSize.SMALL, "パーツを作成しました", aOnDone),
                lError => ShowInfomationPopUp(ConfirmationPopupSize.SMALL, lError, null, true));
        }, "キャンセル", lPop => lPop.Close(0.2f));
    }

    /// <summary>
    /// Makes aMParts from the parts its composition asks for (a free one of each): refused when one
    /// is short, else asked once and made on the server; aOnDone runs when the part is made.
    /// </summary>
    public CommonPopUp ShowPartsCreateFromParts(DB.Master.m_gear_parts aMParts, Action aOnDone)
    {
        if (!aMParts._haveAllRequiredParts)
        {
            return ShowInfomationPopUp(ConfirmationPopupSize.SMALL, "パーツが足りません");
        }
        var lFree = Player.Instance.Parts.FindAll(a => !a._isEquipped && !a.IsBazaar);
        var lUids = new List<ulong>();
        foreach (var lRequired in aMParts._requiredPartsList)
        {
            var lPart = lFree.Find(a => a.Id == lRequired.id);
            lFree.Remove(lPart);
            lUids.Add(lPart.uId);
        }
        return ShowConfirmationPopup("パーツ作成", "パーツからパーツを作成しますか？", "作成", lPop =>
        {
            lPop.Close(0.2f);
            GameApi.PartsComposition(aMParts.id, lUids, _ => ShowInfomationPopUp(ConfirmationPopupSize.SMALL, "パーツを作成しました", aOnDone),
                lError => ShowInfomationPopUp(ConfirmationPopupSize.SMALL, lError, null, true));
        }, "キャンセル", lPop => lPop.Close(0.2f));
    }

    /// <summary>
    /// The user's materials (MaterialListPopupContents); the list loads when its slide-in tween
    /// has run.
    /// </summary>
    public PopUpBase ShowMaterialList()
    {
        var lPop = InstantiatePopUp<PopUpBase>("PopUp/MaterialListPopUp");
        lPop.gameObject.GetOrAddComponent<TweenPos>();
        lPop.gameObject.GetOrAddComponent<MaterialListPopupContents>();
        return lPop;
    }

    /// <summary>
    /// The quests of the favourite materials, with the quest list's clear state; aOnClose runs
    /// when it has closed.
    /// </summary>
    public CommonPopUp ShowFavMaterialQuest(Action aOnClose)
    {
        var lPop = ShowMediumPopUp();
        lPop.SetTitle("お気に入り素材のクエスト");
        lPop.QuestInfoList = QuestInfoList;
        lPop.AddButton(PopUpBase.PopUpButtonType.Close, () => lPop.Close(0.2f), null, false);
        lPop._OnCloseDone = aOnClose;
        return lPop;
    }

    /// <summary>
    /// The crew list (NewCharaListPopUpContents) in aMode, as a medium popup's content.
    /// </summary>
    public CommonPopUp ShowCharaList(CharaListPopUpContents.Mode aMode)
    {
        var lPop = ShowMediumPopUp();
        lPop.SetContent<NewCharaListPopUpContents>("PopUp/NewCharaListPopUpContents")._Mode = aMode;
        return lPop;
    }

    /// <summary>
    /// A crew's detail; aOnClose runs when it has closed. aOkButtonFlag shows its OK button.
    /// </summary>
    public PopUpBase ShowCharaDetail(TChara aTChara, Action aOnClose = null, bool aOkButtonFlag = false)
    {
        var lPop = InstantiatePopUp<CharacterDetailPopUpNew>("PopUp/CharacterDetailPopUpNew");
        lPop.Init(aTChara, aOkButtonFlag);
        lPop._OnCloseDone = aOnClose;
        return lPop;
    }

    /// <summary>
    /// The chat icon selection popup (its content is ChatIconSelect).
    /// </summary>
    public PopUpBase ShowChatIconSelect()
    {
        var lPop = InstantiatePopUp<PopUpBase>("PopUp/ChatIconSelectPopUp");
        lPop.gameObject.GetOrAddComponent<ChatIconSelect>();
        return lPop;
    }

    /// <summary>
    /// The tutorial debug menu (TutorialDebugPopUpContent): the opening movie, the opening, the
    /// comics, the feature-unlock tutorials.
    /// </summary>
    public CommonPopUp ShowTutorialDebugPopUp()
    {
        var lPop = ShowMediumPopUp();
        lPop.SetTitle("チュートリアル");
        lPop.SetContent<TutorialDebugPopUpContent>("PopUp/TutorialDebugPopUpContent").Initialize();
        lPop.AddButton(PopUpBase.PopUpButtonType.Close, () => lPop.Close(0.2f), CommonPopUp.CLOSE_BUTTON_TEXT);
        return lPop;
    }

    /// <summary>
    /// The comics by title; the one chosen opens.
    /// </summary>
    public CommonPopUp ShowComicTutorialPopUp()
    {
        var lComics = DB.Master.m_comic.GetAll();
        return ShowSingleSelection("漫画", lComics.ConvertAll(c => c.comic_title).ToArray(),
            i => ComicScenePresenter.StartComic((ComicScenePresenter.ComicType)lComics[i].comic_type), -1);
    }

    /// <summary>
    /// The feature-unlock tutorials (IndividualTutorialPopUpContent), one button each.
    /// </summary>
    public CommonPopUp ShowIndividualTutorialPopUp()
    {
        var lPop = ShowMediumPopUp();
        lPop.SetTitle("個別チュートリアル");
        lPop.SetContent<IndividualTutorialPopUpContent>("PopUp/IndividualTutorialPopUpContent").Initialize();
        lPop.AddButton(PopUpBase.PopUpButtonType.Close, () => lPop.Close(0.2f), CommonPopUp.CLOSE_BUTTON_TEXT);
        return lPop;
    }

    /// <summary>
    /// Closes the top popup unless it is already closing.
    /// </summary>
    public static void CloseLast()
    {
        var lList = SingletonBehaviour<PopUpMan>.i._popUpList;
        if (lList.Count > 0 && lList[lList.Count - 1]._Stat != PopUpBase.Stat.closing)
        {
            lList[lList.Count - 1].Close(0.2f);
        }
    }

    /// <summary>
    /// Closes every popup that is not closing yet, top first.
    /// </summary>
    public static void CloseAll()
    {
        var lList = new List<PopUpBase>(SingletonBehaviour<PopUpMan>.i._popUpList);
        for (int i = lList.Count - 1; i >= 0; i--)
        {
            if (lList[i] && lList[i]._Stat != PopUpBase.Stat.closing)
            {
                lList[i].Close(0.2f);
            }
        }
    }
}
