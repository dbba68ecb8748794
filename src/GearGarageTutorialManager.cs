/*
 * Runs the gear garage tutorials as chains of highlight masks. Each step adds a
 * TutorialButtonMaskSwitch to a target (the root, a chara base button, the edit button, a list
 * icon, an OK button or the back button), and the next step starts from that mask's completion
 * callback. TutorialAction, ExpeditionTutorialAction and GarageTutorialAction each check a step or
 * tutorial type on TutorialMan and disable the common and scene buttons. Each then runs its nested
 * chain, which ends by re-enabling buttons and advancing or flagging the tutorial. Some steps wait
 * on static one-shot hooks (_onCharaRootAnimationDone, _OnCharaTweenDone), and the handler clears
 * each hook when it runs.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GearGarageTutorialManager : MonoBehaviour
{
    /// <summary>
    /// Chara base buttons in slot order. Callers pass a 1-based slot number, so slot 2 reads index
    /// 1.
    /// </summary>
    [SerializeField]
    private Button[] m_charaBaseButton;

    [SerializeField]
    private RectTransform _root;

    /// <summary>
    /// Created on _root the first time SerifOnly runs and reused by every later speech-only step.
    /// The other steps add a fresh component to their target instead.
    /// </summary>
    private TutorialButtonMaskSwitch _serifMask;

    /// <summary>
    /// Speech-only step: no finger, the bubble set to Down, an overlay and a next button. The
    /// callback runs when this mask completes.
    /// </summary>
    public void SerifOnly(string serif, System.Action callback)
    {
        if (_serifMask == null)
        {
            _serifMask = _root.gameObject.AddComponent<TutorialButtonMaskSwitch>();            
        }
        _serifMask.fingerPos = TutorialFinger.Direction.None;
        _serifMask.fukidashiPos = TutorialFinger.Direction.Down;
        _serifMask.m_isOverlay = true;
        _serifMask.m_isNextButton = true;
        _serifMask.fukidashiText = serif;
        _serifMask.MaskOn(() => { callback?.Invoke(); }, true);
    }
    
    /// <summary>
    /// Setup is deferred. The mask is only added when the presenter fires its chara root animation
    /// hook, so the highlight appears after that animation.
    /// </summary>
    public void CharaBaseButtonMask(int buttonNum, string serif = "", System.Action callback = null)
    {
        TutorialMan.DisableSceneButton<GearGarageScenePresenter>(m_charaBaseButton[buttonNum - 1].gameObject);
        GearGarageScenePresenter.i._onCharaRootAnimationDone = () =>
        {
            var tutorialButton = m_charaBaseButton[buttonNum - 1].gameObject.AddComponent<TutorialButtonMaskSwitch>();
            // Empty serif passes None as the second direction and non-empty serif passes Up; the
            // first direction is Down in both cases. Every masked step in this class uses this
            // same choice.
            if (string.IsNullOrEmpty(serif))
            {
                tutorialButton.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.None, false, serif);
            }
            else
            {
                tutorialButton.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, serif);
            }
            tutorialButton.MaskOn(() =>
            {
                callback?.Invoke();
            }, true);
            // Cleared inside the handler so the next chara root animation does not add a second
            // mask.
            GearGarageScenePresenter.i._onCharaRootAnimationDone = null;
        };
    }

    /// <summary>
    /// Masks the edit button immediately rather than waiting on a hook. It also clears the
    /// presenter's edit-open hook.
    /// </summary>
    public void EditButtonMask(string serif = "", System.Action callback = null)
    {
        var btn = GearGarageScenePresenter.i._BtnCharaEdit._button;
        TutorialMan.DisableSceneButton<GearGarageScenePresenter>(btn.gameObject);
        var tutorialButton = btn.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        if (string.IsNullOrEmpty(serif))
        {
            tutorialButton.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.None, false, serif);
        }
        else
        {
            tutorialButton.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, serif);
        }
        tutorialButton.MaskOn(() =>
        {
            callback?.Invoke();
        }, true);
        GearGarageScenePresenter.i._onEditButtonOpenDone = null;
    }

    /// <summary>
    /// Three masks in a row: the edit button, then the first chara icon once the list cell tween
    /// hook fires, then the tutorial OK button. The callback runs after the OK mask completes.
    /// </summary>
    void CharaListMask(string serif_editButton = "", string serif_icon = "", string serif_okButton = "", System.Action callback = null)
    {
        EditButtonMask(serif_editButton, () =>
        {
            // Armed only after the edit button mask completes, so it is the list tween that
            // follows the press that triggers the icon step.
            CharaCellView._OnCharaTweenDone = () =>
            {
                // Inactive icons are included, and index 0 is taken as the first icon.
                var charaIcons = NewCharaListPopUpContents.i.GetComponentsInChildren<UISysMCharaIcon>(true);
                var tutorialButton1 = charaIcons[0].gameObject.AddComponent<TutorialButtonMaskSwitch>();
                if (string.IsNullOrEmpty(serif_icon))
                {
                    tutorialButton1.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.None, false, serif_icon);
                }
                else
                {
                    tutorialButton1.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, serif_icon);
                }
                tutorialButton1.MaskOn(() =>
                {
                    var tutorialButton2 = CharaListPopUpContents.i._BtnTutorialOk._button.gameObject.AddComponent<TutorialButtonMaskSwitch>();
                    if (string.IsNullOrEmpty(serif_okButton))
                    {
                        tutorialButton2.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.None, false, serif_okButton);
                    }
                    else
                    {
                        tutorialButton2.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, serif_okButton);
                    }
                    tutorialButton2.MaskOn(() =>
                    {
                        callback?.Invoke();
                    }, true);
                }, true);
                // Cleared after arming the icon mask, so later cell tweens in the same list do not
                // add more masks.
                CharaCellView._OnCharaTweenDone = null;
            };
        });
    }

    /// <summary>
    /// Variant for later slots. After the edit button, the tutorial OK button is hidden and the
    /// regular OK button is shown, enabled and given a click handler.
    /// </summary>
    void CharaSecondListMask(string serif_editButton = "", string serif_icon = "", string serif_okButton = "", System.Action callback = null)
    {
        EditButtonMask(serif_editButton, () =>
        {
            CharaCellView._OnCharaTweenDone = () =>
            {
                CharaListPopUpContents.i._BtnOk.gameObject.SetActive(true);
                CharaListPopUpContents.i._BtnTutorialOk.gameObject.SetActive(false);
                CharaListPopUpContents.i._BtnOk._button.enabled = true;
                // The click handler replaces the existing one. It calls OnClickOk itself and then
                // the callback, so the chain resumes only when the player confirms.
                CharaListPopUpContents.i._BtnOk._button.SetOnClick(null, _ =>
                {
                    CharaListPopUpContents.i.OnClickOk();
                    callback?.Invoke();
                });
                CharaCellView._OnCharaTweenDone = null;
            };
        });
    }

    //編成のやり方チュートリアル
    public void TutorialAction()
    {
        // Sequence: a speech line, slot 1 through the full list chain, slot 2 through the base
        // button and the second-list variant, slot 3 the same way without serif, then a
        // back-button mask. Completing that last mask calls NextTutorial and re-enables the common
        // buttons.
        if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.TeamEdit)
        {
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<GearGarageScenePresenter>();
            SerifOnly("このエリアはNO-RAが\n" +
                    "少ないらしいわ。\n" +
                    "少数で向かいましょう。",
                    () =>
                    {
                        CharaListMask("ここを押して\n" +
                                    "乗せ換えてね。",

                                    "アイコンをタップして\n" +
                                    "乗せる子を選んでみて。",

                                    "これで大丈夫なら\n" +
                                    "決定ボタンを押して。",
                                    //一人目選択完了
                                    () =>
                                    {
                                        // Slot 2 reads m_charaBaseButton[1].
                                        CharaBaseButtonMask(2, "2人目以降も同じように\n" +
                                                                "乗せ換えてみよう。",
                                                                //二人目の編成を促す
                                                                () =>
                                                                {
                                                                    CharaSecondListMask(callback: () =>
                                                                    {
                                                                        // No serif, so the second direction is None for this
                                                                        // slot.
                                                                        CharaBaseButtonMask(3, callback: () =>
                                                                        {
                                                                            CharaSecondListMask(callback: () =>
                                                                            {
                                                                                //編成終了
                                                                                var layer = CommonUIMan.i._BackButton.gameObject.AddComponent<TutorialButtonMaskSwitch>();
                                                                                // Unlike Back, this mask keeps the default offset
                                                                                // and overlay settings that Set leaves.
                                                                                layer.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, "編成はこれで完了ね！");
                                                                                layer.MaskOn(() =>
                                                                                {
                                                                                    TutorialMan.NextTutorial();
                                                                                    CommonUIMan.i.AllEnableButton();
                                                                                }, true);
                                                                            });
                                                                        });
                                                                    });
                                                                });
                                    });
                    });
        }
    }

    //戻るを促すチュートリアル
    public void Back(string msg, System.Action Callback)
    {
        // Masks the shared back button with a fixed finger offset of (-200, -425). There is no
        // next button, so the step waits for its own completion.
        var layer = CommonUIMan.i._BackButton.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        layer.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, msg);
        layer.m_fingerPosOffset = new Vector2(-200f, -425f);
        layer.m_isOverlay = true;
        layer.m_isNextButton = false;
        layer.MaskOn(() =>
        {
            Callback?.Invoke();
        }, true);
    }

    //冒険編成チュートリアル
    public void ExpeditionTutorialAction()
    {
        // One slot only: a speech line, the list chain for the first slot, then the back prompt.
        // The completion sets _expeditionBool and re-enables the common buttons.
        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition)
        {
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<GearGarageScenePresenter>();
            SerifOnly("編成の仕方は同じよ。\n" +
            "一番目にクルーを乗せて。",
            () =>
            {
                CharaListMask(callback: () =>
                {
                    Back("編成完了ね！\n" + 
                         "戻りましょう。",
                         () =>
                         {
                            TutorialMan._expeditionBool = true;
                            CommonUIMan.i.AllEnableButton();
                         });
                });
            });
        }
    }

    //ガレージチュートリアル
    public void GarageTutorialAction()
    {
        // Two speech lines, then the back prompt. The completion sets _garageBool and re-enables
        // the common buttons.
        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Garage)
        {
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<GearGarageScenePresenter>();
            SerifOnly("ガレージにおける車体が\n" +
                      "増えたわ！\n" +
                      "これで状況に応じたギアの\n" +
                      "使い分けが出来るわね。",
            () =>
            {
                SerifOnly("せっかくだから新しいギアを生産してみよう！",
                () =>
                {
                    Back("一度ドームに戻りましょう。",
                         () =>
                         {
                            TutorialMan._garageBool = true;
                            CommonUIMan.i.AllEnableButton();
                         });
                });
            });
        }
    }
}
