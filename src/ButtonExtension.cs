using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Tap handlers on a button, all through the button's OnClickButton (added when missing): obj is
/// handed to the handler. By default a tap plays the positive button sound, shrinks the button
/// while pressed, and blocks every button for 0.3 s.
/// </summary>
public static class ButtonExtension
{
    const float SHORT_TIMER = 0.05f;

    static OnClickButton GetClick(Button aButton)
    {
        var lClick = aButton.GetComponent<OnClickButton>();
        if (lClick == null)
        {
            lClick = aButton.gameObject.AddComponent<OnClickButton>();
        }
        return lClick;
    }

    /// <summary>
    /// Replaces the button's tap handlers with onClick.
    /// </summary>
    public static void SetOnClick(this Button aButton, object obj = null, Action<object> onClick = null, bool isTween = true, bool isIgnoreBlock = false, bool isSoundPlay = true)
    {
        GetClick(aButton).InitClick(aButton, onClick, obj, isTween, isSoundPlay ? SoundMan.SeType.UICommon_ButtonPositive : SoundMan.SeType.None, false, false, false, 0.3f, isIgnoreBlock);
    }

    public static void SetOnClick(this Button aButton, Action<object> onClick, bool isTween = true)
    {
        aButton.SetOnClick(null, onClick, isTween);
    }

    public static void SetOnClickNoTween(this Button aButton, Action<object> onClick, bool isIgnoreBlock = false)
    {
        aButton.SetOnClick(null, onClick, false, isIgnoreBlock);
    }

    public static void SetOnClickNoTween(this Button aButton, object obj, Action<object> onClick, bool isIgnoreBlock = false)
    {
        aButton.SetOnClick(obj, onClick, false, isIgnoreBlock);
    }

    public static void SetOnClickNoTweenAndNoSound(this Button aButton, object obj, Action<object> onClick, bool isIgnoreBlock = false)
    {
        GetClick(aButton).InitClick(aButton, onClick, obj, false, SoundMan.SeType.None, false, false, false, 0.3f, isIgnoreBlock);
    }

    public static void SetOnClickNoSound(this Button aButton, object obj = null, Action<object> onClick = null, bool isTween = true)
    {
        GetClick(aButton).InitClick(aButton, onClick, obj, isTween, SoundMan.SeType.None);
    }

    public static void SetOnClickNoTweenAndNoSound(this Button aButton, object obj = null, Action<object> onClick = null)
    {
        aButton.SetOnClickNoSound(obj, onClick, false);
    }

    /// <summary>
    /// Works while a fade or the loading screen blocks the other buttons.
    /// </summary>
    public static void SetOnClickIgnoreBlock(this Button aButton, object obj, Action<object> onClick, bool isTween = true)
    {
        aButton.SetOnClick(obj, onClick, isTween, true);
    }

    /// <summary>
    /// onClick runs on the next tap only; isAdd keeps the handlers set before (run with it).
    /// </summary>
    public static void SetOnClickOnce(this Button aButton, object obj, Action<object> onClick, bool isAdd = false)
    {
        GetClick(aButton).InitClick(aButton, onClick, obj, true, SoundMan.SeType.UICommon_ButtonPositive, true, isAdd);
    }

    /// <summary>
    /// As SetOnClickOnce, without the press tween.
    /// </summary>
    public static void SetOnClickNoTweenOnce(this Button aButton, object obj, Action<object> onClick, bool isAdd = false)
    {
        GetClick(aButton).InitClick(aButton, onClick, obj, false, SoundMan.SeType.UICommon_ButtonPositive, true, isAdd);
    }

    /// <summary>
    /// The handlers run in the opposite order from now on.
    /// </summary>
    public static void ReverseOnClickList(this Button aButton)
    {
        GetClick(aButton).ReverseOnClickList();
    }

    /// <summary>
    /// The next tap runs only onClickEvent; later taps run the handlers set before.
    /// </summary>
    public static void SetOnClickOverrideOnce(this Button aButton, object obj = null, Action<object> onClickEvent = null)
    {
        var lClick = GetClick(aButton);
        lClick.InitClick(aButton, onClickEvent, obj, true, SoundMan.SeType.UICommon_ButtonPositive, true, true, true);
        lClick.ReverseOnClickList();
    }

    /// <summary>
    /// Blocks the buttons only briefly after a tap, for quick repeated taps.
    /// </summary>
    public static void SetOnClickShortTimer(this Button aButton, object obj, Action<object> onClick, bool isTween = true, bool isIgnoreBlock = false)
    {
        GetClick(aButton).InitClick(aButton, onClick, obj, isTween, SoundMan.SeType.UICommon_ButtonPositive, false, false, false, SHORT_TIMER, isIgnoreBlock);
    }

    /// <summary>
    /// Highlights this button with the tutorial mask (TutorialButtonMask.Mask_On on its rect).
    /// </summary>
    public static void TutorialMask_On(this Button aButton, TutorialFinger.Direction fingerPos, TutorialFinger.Direction fukidashiPos, Vector2 fingerOffset, string fukidashiText = "", Action callback = null, bool isCloseOnPush = true, bool isButtonInactive = false, bool isBlackPanel = true)
    {
        TutorialButtonMask.Mask_On(aButton.rectTransform(), fingerPos, fukidashiPos, fingerOffset, fukidashiText, callback, isCloseOnPush, isButtonInactive, isBlackPanel);
    }

    /// <summary>
    /// White when active, gray when not; aTween fades to the color.
    /// </summary>
    public static void SetActiveColor(this Button aButton, bool aActive, bool aTween = false)
    {
        if (aButton.targetGraphic == null)
        {
            aButton.targetGraphic = aButton.GetComponent<Image>();
        }
        var lColor = aActive ? Color.white : new Color(0.5f, 0.5f, 0.5f);
        if (aTween)
        {
            aButton.targetGraphic.DOColor(lColor, 0.1f);
        }
        else
        {
            aButton.targetGraphic.color = lColor;
        }
    }

    /// <summary>
    /// Taps on the button as Click events; a sideways flick over it would come as LeftSwipe or
    /// RightSwipe (the typed console only taps).
    /// </summary>
    public static IObservable<ButtonEventInfo> OnClickAsObservableEx(this Button aButton)
    {
        var lSubject = new UniRx.Subject<ButtonEventInfo>();
        aButton.onClick.AddListener(() => lSubject.OnNext(new ButtonEventInfo { EventType = ButtonEventType.Click }));
        return lSubject;
    }
}

public enum ButtonEventType
{
    Click,
    LeftSwipe,
    RightSwipe,
}

/// <summary>
/// One event of OnClickAsObservableEx.
/// </summary>
public class ButtonEventInfo
{
    public ButtonEventType EventType;
}
