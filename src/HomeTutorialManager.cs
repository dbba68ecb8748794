/*
 * Runs the home screen's part of the tutorial. It picks a prepared button mask and its speech
 * bubble text from TutorialMan's current first-tutorial step or from the individual tutorial type
 * that is running. Most branches disable the scene buttons and the common UI buttons, then show
 * masks or speech-only bubbles chained through completion callbacks. The last callback re-enables
 * buttons and in some branches advances or ends the tutorial. SerifOnly lends a mask, added on the
 * root when first needed, for speech that highlights no button.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HomeTutorialManager : MonoBehaviour
{
    // ボタンマスクを全部あらかじめ張っておく（非アクティブ）
    // チュートリアルによってマスクを貼る順番、吹き出しの話す順番を決める
    [SerializeField]
    private TutorialButtonMaskSwitch _questButton;

    [SerializeField]
    private TutorialButtonMaskSwitch _friendButton;

    [SerializeField]
    private TutorialButtonMaskSwitch _domeButton;

    [SerializeField]
    private TutorialButtonMaskSwitch _teamEditButton;

    [SerializeField]
    private TutorialButtonMaskSwitch _gachaButton;
    [SerializeField]
    private TutorialButtonMaskSwitch _guildButton;
    [SerializeField]
    private TutorialButtonMaskSwitch _achievementButton;
    [SerializeField]
    private TutorialButtonMaskSwitch _unionButton;

    [SerializeField]
    private RectTransform _root;

    // 発言用のButtonMaskSwitch
    TutorialButtonMaskSwitch _serifMask;

    /// <summary>
    /// Clears every reference this component holds when it is destroyed.
    /// </summary>
    void OnDestroy() {
        _questButton = null;
        _friendButton = null;
        _domeButton = null;
        _teamEditButton = null;
        _gachaButton = null;
        _guildButton = null;
        _unionButton = null;
        _achievementButton = null;
        _root = null;
        _serifMask = null;
    }

    /// <summary>
    /// Sets fukidashiPos Down, no finger, overlay and next button on the mask, then calls callback
    /// once the mask completes; callback may be null. Nesting calls inside each other's callbacks
    /// plays the lines in order.
    /// </summary>
    public void SerifOnly(string serif, Action callback) {
        if (_serifMask == null) {
            _serifMask = _root.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        }
        _serifMask.fingerPos = TutorialFinger.Direction.None;
        _serifMask.fukidashiPos = TutorialFinger.Direction.Down;

        _serifMask.m_isOverlay = true;
        _serifMask.m_isNextButton = true;
        _serifMask.fukidashiText = serif;
        _serifMask.MaskOn(() => {
            if (callback != null) {
                callback();
            }
        }, clearMask: true);
    }

    /// <summary>
    /// Holds the friend-request message; only that branch writes it.
    /// </summary>
    string msg;
    /// <summary>
    /// Branches are tested in order, so first-tutorial steps take priority over any running
    /// individual tutorial. The TrainingCenter case with _extend set must come before the plain
    /// TrainingCenter case, or it would never be reached.
    /// </summary>
    public void TutorialAction() {
        // 最初のQuestチュートリアル
        if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.QuestStage1) {
            // Only the common UI buttons are re-enabled when the dome mask closes.
            TutorialMan.DisableSceneButton<Home>();
            CommonUIMan.i.AllDisableButton();
            _domeButton.fukidashiText = "出撃ゲートには、\nドームから行けるわ！";
            _domeButton.MaskOn(() => {
                CommonUIMan.i.AllEnableButton();
            }, clearMask: true);
        }
        // フレンド申請
        else if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.FriendRequest) {
            msg = "フレンド申請や\nフレンドの確認は、\nここからできるわ。";
            // The returned buttons are kept so the completion callback can set each one's enabled
            // back to true.
            var disableButton = TutorialMan.DisableSceneButton<Home>();
            CommonUIMan.i.AllDisableButton();
            _friendButton.Set(TutorialFinger.Direction.Up, TutorialFinger.Direction.Down, true, msg);
            _friendButton.MaskOn(() => {
                CommonUIMan.i.AllEnableButton();
                foreach (var b in disableButton) {
                    b.enabled = true;
                }
                // The step is checked again because it may have changed while the mask was shown;
                // NextTutorial runs only if it is still FriendRequest.
                if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.FriendRequest) {
                    TutorialMan.NextTutorial();
                }
            }, clearMask: true);
        }
        // チュートリアルクエスト中のホーム画面への移行
        else if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.ExplanationHomeQuestButton) {
            var disableButton = TutorialMan.DisableSceneButton<Home>();
            CommonUIMan.i.AllDisableButton();
            // Three bubbles run in sequence: an intro line, the quest button mask, then a closing
            // line whose callback restores buttons and advances the tutorial.
            SerifOnly("それともう一つ。", () => {
                _questButton.fukidashiText = "さっき行ったクエストには、\nこのボタンからも行くことができるわ。";
                _questButton.fingerPos = TutorialFinger.Direction.Down;
                _questButton.m_isButtonInactive = true;
                _questButton.MaskOn(() => {

                    SerifOnly("クエストにはこれから\n何回も行くことになるから、\n活用してね。", () => {
                        CommonUIMan.i.AllEnableButton();
                        foreach (var b in disableButton) {
                            b.enabled = true;
                        }
                        TutorialMan.NextTutorial();
                    });
                }, clearMask: true);
            });
        }
        // Step ガチャへ行く
        else if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.Gacha1) {
            // The same gacha mask is shown twice. The first time it has an overlay and a next
            // button and no finger, to explain. The second time, from the first callback, those
            // flags are cleared and a downward finger is set so the player taps the gacha button
            // itself.
            TutorialMan.DisableSceneButton<Home>();
            CommonUIMan.i.AllDisableButton();
            _gachaButton.m_isOverlay = true;
            _gachaButton.m_isNextButton = true;
            _gachaButton.fingerPos = TutorialFinger.Direction.None;
            _gachaButton.fukidashiText = "ガチャを回すことで\nクルーを召喚できるわ！";
            _gachaButton.MaskOn(() => {
                // These fields stay set on the component, so the second MaskOn uses the changed
                // settings.
                _gachaButton.m_isOverlay = false;
                _gachaButton.m_isNextButton = false;
                _gachaButton.fingerPos = TutorialFinger.Direction.Down;
                _gachaButton.fukidashiText = "ガチャに行ってみよう！";
                _gachaButton.MaskOn(() => {
                    CommonUIMan.i.AllEnableButton();
                }, clearMask: true);
            }, clearMask: true);
        }
        // チュートリアル：編成へ誘導する
        else if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.TeamEdit) {
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<Home>();
            // The speech and the team edit mask run only while Home.Instance is set.
            if (Home.Instance) {
                SerifOnly("早速クルー達を\nギアに乗せてみよう！", () => {
                    // Called again, this time with the team edit button's GameObject as its
                    // argument, before that button's mask is shown.
                    TutorialMan.DisableSceneButton<Home>(_teamEditButton.gameObject);
                    _teamEditButton.fukidashiText = "編成画面は\nここから行けるわ。";
                    _teamEditButton.MaskOn(() => {
                        CommonUIMan.i.AllEnableButton();
                    }, clearMask: true);
                });
            }
        }
        // 最終チュートリアル
        else if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.LastExplanation) {
            CommonUIMan.i.AllDisableButton();
            // Four speech bubbles and the achievement mask are chained; only the final bubble
            // re-enables the collected buttons and advances the tutorial.
            var disableButtonList = TutorialMan.DisableSceneButton<Home>();
            SerifOnly("ここからは厳しい戦いが\n続くことになると思う。\nまずは、ガチャで仲間を増やしておくことを勧めるわ。", () => {
                SerifOnly("1つのギアに5人まで\n乗せる事が出来るから、\nより戦いやすくなるはずよ。", () => {
                    SerifOnly("今後は仲間と一緒に\n「出撃」して\nNO-RAの発生源を突き止めて。", () => {
                        _achievementButton.Set(TutorialFinger.Direction.Up, TutorialFinger.Direction.Down, true, "すべきことに迷った時は\n『イア様からの司令』を見ると良いわ。");
                        _achievementButton.MaskOn(() => {
                            SerifOnly("この荒廃した、\nAIに侵略された世界から…\nまず日本を取り戻そう！", () => {
                                CommonUIMan.i.AllEnableButton();
                                foreach (var b in disableButtonList) {
                                    b.enabled = true;
                                }
                                TutorialMan.NextTutorial();
                            });
                        }, clearMask: true);
                    });
                });
            });
        }
        // トレセンチュートリアル
        else if((TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.TrainingCenter) && TutorialMan._extend) {
            // _extend is reset first, so this branch cannot match again until the flag is set once
            // more.
            TutorialMan._extend = false;
            TutorialMan.EndIndividualTutorial(TutorialMan.IndividualTutorialType.TrainingCenter);
        }
        else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Factory) {
            // Factory, Bazzar, Garage, TrainingCenter and Expedition all point to the dome with
            // the same text, each passing the dome button's GameObject to DisableSceneButton;
            // Guild does the same with the guild button.
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<Home>(_domeButton.gameObject);
            _domeButton.fukidashiText = "新しい施設を紹介するわ。\nドームへ行きましょ！";
            _domeButton.MaskOn(() => {
                CommonUIMan.i.AllEnableButton();
            }, clearMask: true);
        }
        else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Bazzar) {
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<Home>(_domeButton.gameObject);
            _domeButton.fukidashiText = "新しい施設を紹介するわ。\nドームへ行きましょ！";
            _domeButton.MaskOn(() => {
                CommonUIMan.i.AllEnableButton();
            }, clearMask: true);
        }
        else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Guild) {
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<Home>(_guildButton.gameObject);
            _guildButton.fukidashiText = "「連合」へ\n行ってみましょう！";
            _guildButton.MaskOn(() => {
                CommonUIMan.i.AllEnableButton();
            }, clearMask: true);
        }
        // ガレージチュートリアル
        else if ((TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Garage) && !TutorialMan._garageEnd) {
            // _garageEnd splits the garage tutorial: while it is unset the player is sent to the
            // dome, and once it is set the tutorial ends and the flag is cleared.
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<Home>(_domeButton.gameObject);
            _domeButton.fukidashiText = "新しい施設を紹介するわ。\nドームへ行きましょ！";
            _domeButton.MaskOn(() => {
                CommonUIMan.i.AllEnableButton();
            }, clearMask: true);
        }
        // ガレージ終了
        else if ((TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Garage) && TutorialMan._garageEnd) {
            TutorialMan._garageEnd = false;
            TutorialMan.EndIndividualTutorial(TutorialMan.IndividualTutorialType.Garage);
        }
        // トレセン
        else if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.TrainingCenter) {
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<Home>(_domeButton.gameObject);
            _domeButton.fukidashiText = "新しい施設を紹介するわ。\nドームへ行きましょ！";
            _domeButton.MaskOn(() => {
                CommonUIMan.i.AllEnableButton();
            }, clearMask: true);
        }
        // 遠征
        else if ((TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition) && !TutorialMan._expeditionEnd) {
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<Home>(_domeButton.gameObject);
            _domeButton.fukidashiText = "新しい施設を紹介するわ。\nドームへ行きましょ！";
            _domeButton.MaskOn(() => {
                CommonUIMan.i.AllEnableButton();
            }, clearMask: true);
        }
        // 遠征終了
        else if ((TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition) && TutorialMan._expeditionEnd) {
            // Unlike the garage end, this also restores the common UI buttons and marks Home's
            // scene open event as done.
            TutorialMan._expeditionEnd = false;
            CommonUIMan.i.AllEnableButton();
            TutorialMan.EndIndividualTutorial(TutorialMan.IndividualTutorialType.Expedition);
            Home.Instance._isSceneOpenEventDone = true;
        }
        else {
            // Any state not matched above is passed to TutorialMan.IndividualTutorialAction with a
            // null argument.
            TutorialMan.IndividualTutorialAction(null);
        }
    }
}
