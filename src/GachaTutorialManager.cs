/*
 * Runs the first-tutorial steps of the gacha scene through GachaScenePresenter2.Instance.
 * TutorialAction, called from OnLoaded, finds the list indices of gacha ids 100 and 1, then acts
 * on TutorialMan._firstTutorialStep. Depending on the step, it shows a speech mask, slides to a
 * gacha and masks its draw button and then the confirmation popup's button, or masks the back
 * button. Each mask adds a TutorialButtonMaskSwitch, and the next step runs from its MaskOn
 * callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GachaTutorialManager : MonoBehaviour
{
    [SerializeField]
    private RectTransform _root;

    private int freeGachaNum;
    private int tutorialGachaNum;
    private TutorialButtonMaskSwitch _serifMask;
    private Button okButton;

    /// <summary>
    /// Which draw button GachaButtonMask masks.
    /// </summary>
    public enum DrawButtonType
    {
        None,
        One,
        Ten
    }

    /// <summary>
    /// gachaNum is a 0-based index into the presenter's gachaInfos; the text is shown below the
    /// button when given.
    /// </summary>
    public void GachaButtonMask(DrawButtonType buttonType,int gachaNum,string serif, Action callback)
    {
        var gachaInfo = GachaScenePresenter2.Instance.gachaInfos[gachaNum];

        TutorialButtonMaskSwitch tuto = null;
        if (buttonType == DrawButtonType.One)
        {
            tuto = gachaInfo.m_oneGachaButton.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        }
        else if (buttonType == DrawButtonType.Ten)
        {
            tuto = gachaInfo.m_tenGachaButton.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        }

        if (string.IsNullOrEmpty(serif))
        {
            tuto.fukidashiPos = TutorialFinger.Direction.None;
        }
        else
        {
            tuto.fukidashiPos = TutorialFinger.Direction.Down;
            tuto.fukidashiText = serif;
        }
        tuto.fingerPos = TutorialFinger.Direction.Up;
        tuto.MaskOn(() =>
        {
            if (callback != null)
                callback();

        }, true);
    }
    /// <summary>
    /// Shows nothing now. It installs a one-shot handler on GachaDrawButton's static hook. That
    /// handler masks the second added button of the opened popup, keeps it in okButton, and clears
    /// the hook so later popups stay untouched.
    /// </summary>
    public void GachaConfirmationPopUpButtonMask(Action callback)
    {
        GachaDrawButton.gachaConfirmationPopUpOpenDone = (pop) =>
        {
            okButton = pop._addButtonList[1]._button;
            TutorialButtonMaskSwitch maskSwitch = okButton.gameObject.AddComponent<TutorialButtonMaskSwitch>();
            maskSwitch.fingerPos = TutorialFinger.Direction.Down;
            maskSwitch.fukidashiPos = TutorialFinger.Direction.None;
            maskSwitch.MaskOn(() =>
            {
                if (callback != null)
                    callback();

            }, true);
            GachaDrawButton.gachaConfirmationPopUpOpenDone = null;
        };
    }
    /// <summary>
    /// One mask on _root is created on first use and reused for every speech-only step.
    /// </summary>
    public void SerifOnly(string serif, Action callback) {
        if (_serifMask == null)
        {
            _serifMask = this._root.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        }
        _serifMask.fingerPos = TutorialFinger.Direction.None;
        _serifMask.fukidashiPos = TutorialFinger.Direction.Down;
        _serifMask.m_isOverlay = true;
        _serifMask.m_isNextButton = true;
        _serifMask.fukidashiText = serif;
        _serifMask.MaskOn(() =>
        {
            if (callback != null)
                callback();
        }, true);
    }

    /// <summary>
    /// Disables scene buttons and every common button except back, and stops swipes. It then masks
    /// back and re-enables the common buttons when back is pressed.
    /// </summary>
    public void BackButtonMask(string serif, Action callback)
    {
        TutorialMan.DisableSceneButton<GachaScenePresenter2>();
        CommonUIMan.i.AllDisableButton(CommonUIMan.i._BackButton);
        TutorialButtonMaskSwitch tuto = CommonUIMan.i._BackButton.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        GachaScenePresenter2.Instance.m_canSwipe = false;
        if (string.IsNullOrEmpty(serif))
        {
            tuto.fukidashiPos = TutorialFinger.Direction.None;
        }
        else
        {
            tuto.fukidashiPos = TutorialFinger.Direction.Up;
            tuto.fukidashiText = serif;
        }
        tuto.fingerPos = TutorialFinger.Direction.Down;
        tuto.MaskOn(() =>
        {
            CommonUIMan.i.AllEnableButton();
            if (callback != null)
                callback();

        }, true);
    }
    /// <summary>
    /// Turns the 0-based aGachaNum into the 1-based current value. It then waits for that slide to
    /// finish before chaining the draw-button mask, the popup mask, and the step increment and
    /// save.
    /// </summary>
    public void GachaTutorial(DrawButtonType buttonType,int aGachaNum, string serif = "")
    {
        GachaScenePresenter2.Instance.m_canSwipe = false;
        TutorialMan.DisableSceneButton<GachaScenePresenter2>();
        Debug.Log("current:" + GachaScenePresenter2.Instance.current);
        GachaScenePresenter2.Instance.current.Value = aGachaNum+1;
        // Assigning null first drops any earlier handler, so the += below leaves exactly this one.
        GachaScenePresenter2.Instance.m_onSlideAnimationDone = null;
        GachaScenePresenter2.Instance.m_onSlideAnimationDone += (gachaNum) =>
        {
            if (gachaNum == aGachaNum+1)
            {
                Debug.Log("gachaNum:"+gachaNum + "  aGachaNum + 1"+ (aGachaNum + 1));
                GachaButtonMask(buttonType,aGachaNum,serif,()=> {
                    GachaConfirmationPopUpButtonMask(()=> {
                        okButton.gameObject.SetActive(false);
                        CommonUIMan.i.AllEnableButton();
                        TutorialMan._firstTutorialStep++;
                        TutorialMan.SaveFirstTutorialStep();
                    });
                });
                // Clears itself so later slides do not add more masks.
                GachaScenePresenter2.Instance.m_onSlideAnimationDone = null;
            }
        };
    }
    public void TutorialAction()
    {

        // Must run before the steps below; an index stays 0 when its id is not in the list.
        GetGachaOrder();
        if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.Gacha1)
        {
            CommonUIMan.i.AllDisableButton();
            SerifOnly("今回は、イア様がくれた\n専用のチケットで\nガチャを回せるわ。", () =>
            {
                GachaTutorial(DrawButtonType.Ten, freeGachaNum, "ガチャボタンを\n押してみて！");
            });
        }
        else if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.Gacha2)
        {
            GachaTutorial(DrawButtonType.One, tutorialGachaNum, "2枚目のチケットは、\nなんとスペシャルクルーガチャを回すことが\nできるわ！");
        }
        if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.GachaExit)
        {
            BackButtonMask("仲間が増えたわね！\nホームに戻りましょう。", () =>
            {
                TutorialMan.NextTutorial();
            });
        }
    }
    /// <summary>
    /// For a repeated id, the last matching index wins.
    /// </summary>
    void GetGachaOrder()
    {
        var gachaInfo = GachaScenePresenter2.Instance.m_gachaInfoList;

        for (int i = 0; i < gachaInfo.Count; i++)
        {
            if (gachaInfo[i].id == 100)
            {
                freeGachaNum = i;
            }
            else if (gachaInfo[i].id == 1)
            {
                tutorialGachaNum = i;
            }
        }
    }
}
