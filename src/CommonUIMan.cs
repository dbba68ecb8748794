using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The UI shared by every scene: the header, the back button and the side menu. SceneMan creates
/// it from "Prefab/CommonUIMan" and calls SetSceneUI after each scene load; popup contents laid
/// over the scene push their own state and remove it when they go.
/// </summary>
public class CommonUIMan : SingletonBehaviour<CommonUIMan>
{
    public Header _Header;
    public Button _BackButton;
    public GameObject _SideMenu;
    public Image _ImgSideMenuAchievementBadge;

    /// <summary>
    /// The side-menu entry of what is shown now.
    /// </summary>
    public SideMenuCategory _sideMenuCategory;

    SceneBehaviour _Scene;
    readonly List<ICommmonUIState> _StateList = new List<ICommmonUIState>();

    /// <summary>
    /// Header on unless the scene says none, side menu as the scene says, and the back button
    /// shown (calling the scene's back action) only when the scene has one.
    /// </summary>
    public void SetSceneUI(SceneBehaviour aScene)
    {
        _Scene = aScene;
        _StateList.Clear();
        Apply(aScene._headerMode, aScene._showSideMenu, aScene._sideMenuCategory, aScene._onClickBack);
    }

    /// <summary>
    /// A popup content's state, shown over the scene's until it is removed.
    /// </summary>
    public void PushCommonUI(ICommmonUIState aState)
    {
        _StateList.Add(aState);
        Apply(aState._headerMode, aState._showSideMenu, aState._sideMenuCategory, aState._onClickBack);
    }

    /// <summary>
    /// Drops aState and shows the state under it again (the scene's when none is left).
    /// </summary>
    public static void RemoveCommonUI(ICommmonUIState aState)
    {
        if (i == null || !i._StateList.Remove(aState))
        {
            return;
        }
        if (i._StateList.Count > 0)
        {
            var lTop = i._StateList[i._StateList.Count - 1];
            i.Apply(lTop._headerMode, lTop._showSideMenu, lTop._sideMenuCategory, lTop._onClickBack);
        }
        else if (i._Scene != null)
        {
            i.SetSceneUI(i._Scene);
        }
    }

    void Apply(HeaderMode aHeaderMode, bool aShowSideMenu, SideMenuCategory aCategory, Action aOnBack)
    {
        _Header.gameObject.SetActive(aHeaderMode != HeaderMode.none);
        _SideMenu.SetActive(aShowSideMenu);
        _sideMenuCategory = aCategory;

        if (aOnBack != null)
        {
            _BackButton.SetOnClick(null, _ => aOnBack(), true, false);
            ShowBackButton();
        }
        else
        {
            HideBackButton();
        }
    }

    public bool IsBackButtonHide
    {
        get { return !_BackButton.gameObject.activeSelf; }
    }

    public void ShowBackButton(bool aTween = true)
    {
        _BackButton.gameObject.SetActive(true);
        if (aTween)
        {
            _BackButton.transform.localScale = Vector3.zero;
            _BackButton.transform.DOScale(1.0f, 0.2f);
        }
    }

    public void HideBackButton(bool aTween = true)
    {
        _BackButton.gameObject.SetActive(false);
    }

    public void ShowHideHomeHeader(bool aShow, System.Action aOnDone = null)
    {
        _Header.gameObject.SetActive(aShow);
        if (aOnDone != null)
        {
            aOnDone();
        }
    }

    public void HideSlideMenu()
    {
        _SideMenu.SetActive(false);
    }

    /// <summary>
    /// Turns off every button of the common UI but aExcept (tutorials use it to leave one usable).
    /// </summary>
    public void AllDisableButton(Button aExcept = null)
    {
        foreach (var lButton in GetComponentsInChildren<Button>(true))
        {
            lButton.enabled = lButton == aExcept;
        }
    }

    public void AllEnableButton()
    {
        foreach (var lButton in GetComponentsInChildren<Button>(true))
        {
            lButton.enabled = true;
        }
    }

    /// <summary>
    /// The side menu's badge shows while any achievement is still open.
    /// </summary>
    public void UpdateSideMenuAchievementState(List<AchievementInfoData> aList)
    {
        _ImgSideMenuAchievementBadge.gameObject.SetActive(aList != null && aList.Exists(a => !a.is_done));
    }
}
