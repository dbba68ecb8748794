/*
 * Runs the quest-select tutorials by adding TutorialButtonMaskSwitch components to scene objects
 * and chaining the steps through their MaskOn callbacks. Each step gets its finger and bubble
 * directions and its message from Set. TutorialAction is the entry point and reads TutorialMan's
 * static state to pick a flow: the first QuestStage1 tutorial, the gear-change individual
 * tutorial, or the expedition tutorial. Steps that must wait for the player are deferred in two
 * ways: by subscribing to the presenter's OnClickQuest, or by assigning the presenter's
 * _onQuestInfoPanelOpenDone (and SupportListPopUpContent._onReloaddata), which run when the quest
 * info panel opens or the support list reloads. Fields such as _mainGear, _dummyChara and the
 * stored stage masks carry state between these callbacks.
 */
using BC;
using EnhancedUI.EnhancedScroller;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class QuestSelectTutorialManager : MonoBehaviour
{
    [SerializeField]
    private DragCamera _dragCamera;
    [SerializeField]
    private ButtonInstantiater _goButtonInstantiater;
    [SerializeField]
    private ButtonInstantiater _goFriend;
    [SerializeField]
    private RectTransform _gearChangeButtonRoot;
    [SerializeField]
    private RectTransform _arrowImageRoot;
    [SerializeField]
    private GameObject _arrowImage;
    [SerializeField]
    private GameObject _gearModel;
    [SerializeField]
    private GameObject _expeditionButton;
    [SerializeField]
    private GameObject _charaIconButton;
    [SerializeField]
    private GameObject _charaIconButtonSecond;
    public bool _exTutorialFlag = false;
    /// <summary>
    /// Filled by DummyChara and attached to the main battle gear at slot 3, the same slot that
    /// DummyCharaMask later highlights.
    /// </summary>
    public TChara _dummyChara = new TChara();
    /// <summary>
    /// Set when the quest info panel opens on the main gear during the expedition flow. It decides
    /// whether the player must first swipe to another gear, and it is reset once the deck has
    /// changed.
    /// </summary>
    public bool _mainGear = false;
    /// <summary>
    /// Hidden when the swipe step of the expedition flow finishes.
    /// </summary>
    [SerializeField]
    private GameObject _gearText = null;

    /// <summary>
    /// Kept in fields so the mask can be switched off later from a separate callback, as
    /// Stage1MaskOff does when quest 1 is clicked.
    /// </summary>
    private TutorialButtonMaskSwitch _stage1ButtonMask;
    private TutorialButtonMaskSwitch _tokyoButtonMask;

    private void OnDestroy()
    {
        _dragCamera = null;
        _goButtonInstantiater = null;
        _gearChangeButtonRoot = null;
        _arrowImageRoot = null;
        _arrowImage = null;
        _gearModel = null;
        _expeditionButton = null;
        _charaIconButton = null;
    }

    /// <summary>
    /// Shows two messages in sequence on the same mask component attached to the go button. The
    /// first is shown with no finger and the overlay and next-button flags on. Its completion
    /// reconfigures the component with a downward finger and the flags cleared, and the caller's
    /// callback runs only after the second message.
    /// </summary>
    public void GoButtonMask(Action callback)
    {
        var _goButton = _goButtonInstantiater._button.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        _goButton.m_isOverlay = true;
        _goButton.m_isNextButton = true;
        // The friend button's Button is disabled so that only the go button reacts while this
        // sequence runs.
        _goFriend._button.enabled = false;

        _goButton.Set(
        TutorialFinger.Direction.None,
        TutorialFinger.Direction.Up,
        false,
        "共に戦っているクルーの力を借りることが\nできたようね。");

        _goButton.MaskOn(() =>
        {
            _goButton.m_isOverlay = false;
            _goButton.m_isNextButton = false;
            _goButton.fingerPos = TutorialFinger.Direction.Down;
            _goButton.fukidashiPos = TutorialFinger.Direction.Up;
            _goButton.Set(
                TutorialFinger.Direction.Down,
                TutorialFinger.Direction.Up,
                false,
                "準備はいい？\n出撃するわよ！");
            _goButton.MaskOn(() =>
            {
                if (callback != null) callback();
            }, true);
        }, true);
    }

    /// <summary>
    /// The mask on the deck's support-crew button has an empty completion, so the flow continues
    /// only when the support list popup reloads. The static _onReloaddata hook disables the popup's
    /// added buttons and masks the first UserListCellView found, including inactive ones. It then
    /// calls the caller's callback when that mask completes.
    /// </summary>
    public void FriendButtonMask(Action callback)
    {
        var friendButton = QuestSelectScenePresenter.i.m_detaile.m_deck_1.btnFrindAs;
        var friendButtonMask = friendButton.gameObject.AddComponent<TutorialButtonMaskSwitch>();

        friendButtonMask.Set(
            TutorialFinger.Direction.Down,
            TutorialFinger.Direction.Up,
            false,
            "戦闘前に、戦いを\nサポートしてくれる\nクルーを選択しましょう。");

        friendButtonMask.MaskOn(() =>
        {
        });

        SupportListPopUpContent._onReloaddata = (SupportListPopUpContent pop) =>
        {
            Debug.Log("_onReloaddata");

            foreach (var item in pop._popUpBase._addButtonList)
            {
                item._button.enabled = false;
            }

            var btnPopBg = pop.GetComponentInChildren<UserListCellView>(true).GetComponent<Button>();
            var friendButtonMask_ = btnPopBg.gameObject.AddComponent<TutorialButtonMaskSwitch>();

            friendButtonMask_.Set(
                TutorialFinger.Direction.Up,
                TutorialFinger.Direction.None,
                false,
                string.Empty);

            friendButtonMask_.MaskOn(() =>
            {
                if (callback != null) callback();
            });

            // The hook clears itself, so later reloads of the list add no further masks and do not
            // repeat the callback.
            SupportListPopUpContent._onReloaddata = null;
        };
    }

    /// <summary>
    /// Masks the first map point's button with a finger offset of (25, 35). The mask is stored so
    /// TutorialAction's OnClickQuest subscription can turn it off when quest 1 is chosen.
    /// </summary>
    public void Stage1ButtonMask(Action callback)
    {
        var stage1Button = QuestSelectScenePresenter.i.mapArea.mapPoints[0].btnObj.gameObject;
        _stage1ButtonMask = stage1Button.AddComponent<TutorialButtonMaskSwitch>();

        _stage1ButtonMask.Set(
            TutorialFinger.Direction.Up,
            TutorialFinger.Direction.Down,
            false,
            "トウキョウ首都跡地に\n敵反応有りね。\n向かいましょう。");
        _stage1ButtonMask.m_fingerPosOffset = new Vector2(25, 35);
        _stage1ButtonMask.m_isOverlay = true;
        _stage1ButtonMask.m_isNextButton = false;
        _stage1ButtonMask.MaskOn(() =>
        {
            if (callback != null) callback();
        });
    }

    private void Stage1MaskOff()
    {
        _stage1ButtonMask.Off();
    }

    /// <summary>
    /// Calls MoveGear(1, 0f) on the map area first, then masks the same first map point as
    /// Stage1ButtonMask, with the expedition message.
    /// </summary>
    public void TokyoButtonMask(Action callback)
    {
        var mapArea = QuestSelectScenePresenter.i.mapArea;
        mapArea.MoveGear(1, 0f);

        var stage1Button = QuestSelectScenePresenter.i.mapArea.mapPoints[0].btnObj.gameObject;
        _tokyoButtonMask = stage1Button.AddComponent<TutorialButtonMaskSwitch>();

        _tokyoButtonMask.Set(
            TutorialFinger.Direction.Up,
            TutorialFinger.Direction.Down,
            false,
            "実際に遠征に行ってみよう！\nトウキョウ首都跡地を\n選んでみて。");
        _tokyoButtonMask.m_fingerPosOffset = new Vector2(25, 35);
        _tokyoButtonMask.m_isOverlay = true;
        _tokyoButtonMask.m_isNextButton = false;
        _tokyoButtonMask.MaskOn(() =>
        {
            if (callback != null) callback();
        });
    }

    private void TokyoMaskOff()
    {
        _tokyoButtonMask.Off();
    }

    public void CharaButtonMask(Action callback)
    {
        var charaButttonMask = _charaIconButton.AddComponent<TutorialButtonMaskSwitch>();

        charaButttonMask.Set(
            TutorialFinger.Direction.Up,
            TutorialFinger.Direction.Up,
            false,
            "ここをタップすると\n編成画面に行けるわ。");

        charaButttonMask.MaskOn(() =>
        {
            if (callback != null) callback();
        });
    }

    /// <summary>
    /// Differs from CharaButtonMask in the target object, the finger offset of (-212, -222) and the
    /// overlay flag. It is used when the player did not have to swipe away from the main gear.
    /// </summary>
    public void CharaButtonMaskSecond(Action callback)
    {
        var charaButttonMask = _charaIconButtonSecond.AddComponent<TutorialButtonMaskSwitch>();

        charaButttonMask.Set(
            TutorialFinger.Direction.Up,
            TutorialFinger.Direction.Up,
            false,
            "ここをタップすると\n編成画面に行けるわ。");
        charaButttonMask.m_fingerPosOffset = new Vector2(-212, -222);
        charaButttonMask.m_isOverlay = true;
        charaButttonMask.m_isNextButton = false;

        charaButttonMask.MaskOn(() =>
        {
            if (callback != null) callback();
        });
    }

    /// <summary>
    /// Sets the finger, bubble and text fields directly instead of calling Set, and takes the
    /// message from the caller. Both the gear-change flow and the expedition flow end their chains
    /// here.
    /// </summary>
    public void ArrowMask(string msg, Action callback)
    {
        var arrowImageMask = _arrowImageRoot.gameObject.AddComponent<TutorialButtonMaskSwitch>();

        arrowImageMask.fingerPos = TutorialFinger.Direction.Down;
        arrowImageMask.fukidashiPos = TutorialFinger.Direction.Up;
        arrowImageMask.fukidashiText = msg;

        arrowImageMask.MaskOn(() =>
        {
            if (callback != null) callback();
        });
    }

    /// <summary>
    /// Disables every common UI button before showing the message. The finger is placed 300 units
    /// below the target with a downward direction.
    /// </summary>
    private void Fukidasi(GameObject _button, string msg, Action callback)
    {
        CommonUIMan.i.AllDisableButton();

        var fukidasiMask = _button.AddComponent<TutorialButtonMaskSwitch>();

        fukidasiMask.Set(
            TutorialFinger.Direction.Down,
            TutorialFinger.Direction.Up,
            true,
            msg);

        fukidasiMask.m_fingerPosOffset = new Vector2(0, -300);
        fukidasiMask.m_isOverlay = true;
        fukidasiMask.m_isNextButton = false;

        fukidasiMask.MaskOn(() =>
        {
            if (callback != null) callback();
        });
    }

    private void DummyCharaMask(GameObject _button, string msg, Action callback)
    {
        var dummyCharaMask = _button.AddComponent<TutorialButtonMaskSwitch>();

        dummyCharaMask.Set(
            TutorialFinger.Direction.Down,
            TutorialFinger.Direction.Up,
            true,
            msg);

        dummyCharaMask.MaskOn(() =>
        {
            if (callback != null) callback();
        });
    }

    /// <summary>
    /// Expects Player.Instance.Gears to contain the gear whose uId equals the first BattleGears
    /// entry, which is treated as the main gear. The dummy character with id 3, rank 2, level 15
    /// and 0 exp is attached at slot 3.
    /// </summary>
    public void DummyChara()
    {
        var mainGear = Player.Instance.Battle.BattleGears[0];
        var tGear = Player.Instance.Gears.Where(x => x.uId == mainGear).FirstOrDefault();

        // とりあえずダックちゃん入れとく
        _dummyChara.uId = 3;
        _dummyChara.Id = 3;
        _dummyChara.Rank = 2;
        _dummyChara.Lv = 15;
        _dummyChara.Exp = 0;
        tGear.SetAttachedChara(3, _dummyChara);
    }

    /// <summary>
    /// The step after the dummy character message. After the support-crew pick it waits 0.3
    /// seconds. If deck 1 reports overlapping, it returns and no go-button step follows. Otherwise
    /// it shows the go-button sequence and re-enables the common UI buttons at the end.
    /// </summary>
    public void FriendChara()
    {
        CommonUIMan.i.AllDisableButton();

        FriendButtonMask(() =>
        {
            this.WaitForSeconds(0.3f, () =>
            {
                if (QuestInfoPopUpContent.i.m_deck_1.overlapping)
                {
                    return;
                }

                // This DisableSceneButton call is given the go button's object, unlike the
                // argument-free calls elsewhere in this class.
                TutorialMan.DisableSceneButton<QuestSelectScenePresenter>(_goButtonInstantiater.gameObject);

                GoButtonMask(() =>
                {
                    CommonUIMan.i.AllEnableButton();
                });
            });
        });
    }

    /// <summary>
    /// Entry point. The QuestStage1 branch and the gear-change branch exclude each other, but the
    /// expedition block at the end is checked after them, not instead of them.
    /// </summary>
    public void TutorialAction()
    {
        if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.QuestStage1)
        {
            // QuestStage1チュートリアルのみ通常処理とは別にする
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<QuestSelectScenePresenter>();
            _dragCamera.enabled = false;
            DummyChara();
            var _mapButton = QuestSelectScenePresenter.i.mapArea.mapPoints[0].btnObj;
            // Every Button under the presenter, including inactive ones, ends up disabled,
            // whichever branch the comparison with the map button takes.
            var _arr = QuestSelectScenePresenter.i.GetComponentsInChildren<Button>(true);
            foreach (var item in _arr)
            {
                if (item != _mapButton)
                {
                    item.enabled = false;
                }
                else
                {
                    item.enabled = false;
                }
            }
            // The completion is empty. Progress comes from the OnClickQuest subscription and the
            // panel-open handler below.
            Stage1ButtonMask(
                () =>
                {
                    //クエスト選択　進行中
                });

            // AddTo(this) ties the UniRx subscription to this component's lifetime, so it is
            // disposed when the component is destroyed.
            QuestSelectScenePresenter.i.OnClickQuest
                .Subscribe(QuestId =>
                {
                    // QuestStage1のボタンが押されたらマスクを消す
                    if (QuestId == 1)
                    {
                        Debug.Log("Stage1ボタンが押された!");
                        Stage1MaskOff();
                    }
                })
                .AddTo(this);

            // When the quest info panel opens, the slot 3 character root of deck 1 is highlighted,
            // matching the slot DummyChara filled. FriendChara then continues the chain.
            QuestSelectScenePresenter.i._onQuestInfoPanelOpenDone = () =>
            {
                DummyCharaMask(QuestInfoPopUpContent.i.m_deck_1.m_charaRootArry[3].gameObject, "今回は私も手伝うわ！一緒に頑張りましょ！", () =>
                {
                    FriendChara();
                });
            };
        }
        else
        {
            // The gear-change check is skipped while the expedition tutorial runs. The callback
            // acts only when the player owns 2 or more gears; with 1 gear nothing is recorded or
            // started.
            if (TutorialMan._runningIndividualTutorialType != TutorialMan.IndividualTutorialType.Expedition)
            {
                // ギア変更ボタンの個別チュートリアル
                TutorialMan.CheckIndividualTutorial(TutorialMan.IndividualTutorialType.GearChangeButton, () =>
                {
                    Debug.Log("プレイヤーの所持ギア数:" + Player.Instance.Gears.Count);
                    if (Player.Instance.Gears.Count >= 2)
                    {
                        // 個別チュートリアルフラグを保持
                        TutorialMan.SetIndividualTutorialFlag(TutorialMan.IndividualTutorialType.GearChangeButton);

                        TutorialMan.EndIndividualTutorial(TutorialMan.IndividualTutorialType.GearChangeButton);

                        TutorialMan.IndividualTutorialAction();
                    }
                });

                // チュートリアル進行中
                if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.GearChangeButton)
                {
                    QuestSelectScenePresenter.i.m_detaile._canSwipeGearChange = false;
                    List<Button> disableButtonList = new List<Button>();

                    // The first quest click disables the buttons and then disposes the
                    // CompositeDisposable, so later clicks are not handled again.
                    var disposables = new CompositeDisposable();
                    // クエストボタンを押下した時のイベント通知を購読し、チュートリアル進行中はボタンを無効にする
                    QuestSelectScenePresenter.i.OnClickQuest
                    .Subscribe(QuestId =>
                    {
                        CommonUIMan.i.AllDisableButton();
                        // The returned list is captured by the closures below and re-enabled at
                        // the end of the chain. If no quest click happened, the list is still
                        // empty and nothing is re-enabled from it.
                        disableButtonList = TutorialMan.DisableSceneButton<QuestSelectScenePresenter>();
                        disposables.Dispose();
                    }).AddTo(disposables);

                    // Chains three masks: the gear change root (next-button, no finger), then the
                    // change button in deck 1, then the arrow. The last step restores the buttons,
                    // swiping and the tutorial state.
                    QuestSelectScenePresenter.i._onQuestInfoPanelOpenDone = () =>
                    {
                        RectTransform _gearChangeButton = _gearChangeButtonRoot;
                        TutorialButtonMaskSwitch _button = _gearChangeButton.gameObject.AddComponent<TutorialButtonMaskSwitch>();

                        _button.Set(
                        TutorialFinger.Direction.None,
                        TutorialFinger.Direction.Up,
                        false,
                        "所持中のギアが2体以上に\nなったみたいね。");
                        _button.m_isOverlay = true;
                        _button.m_isNextButton = true;

                        _button.MaskOn(() =>
                        {
                            Button _backButton = QuestSelectScenePresenter.i.m_detaile.m_deck_1.btnChange._button;
                            TutorialButtonMaskSwitch _backButtonMask = _backButton.gameObject.AddComponent<TutorialButtonMaskSwitch>();

                            _backButtonMask.Set(
                            TutorialFinger.Direction.Down,
                            TutorialFinger.Direction.Up,
                            true,
                            "このボタンを押すことで、\n出撃する車体を選ぶことが\nできるわ。");
                            _backButtonMask.MaskOn(() =>
                            {
                                // ボタンを有効にして終了
                                ArrowMask(
                                "この矢印ボタンを押すか\n画面をスワイプすれば、\nもっと素早く車体を変更\nできるわ。",
                                () =>
                                {
                                    CommonUIMan.i.AllEnableButton();
                                    foreach (var item in disableButtonList)
                                    {
                                        item.enabled = true;
                                    }
                                    QuestSelectScenePresenter.i.m_detaile._canSwipeGearChange = true;

                                    TutorialMan.EndIndividualTutorial(TutorialMan.IndividualTutorialType.GearChangeButton);
                                });
                            },
                            true);
                        }, 
                        true);

                        // Cleared right after the chain is started, so reopening the panel does
                        // not start the gear-change tutorial again.
                        QuestSelectScenePresenter.i._onQuestInfoPanelOpenDone = null;
                    };
                }
            }
        }

        // The expedition tutorial disables all scene buttons and camera dragging before masking a
        // map point.
        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition)
        {
            CommonUIMan.i.AllDisableButton();
            TutorialMan.DisableSceneButton<QuestSelectScenePresenter>();
            _dragCamera.enabled = false;

            var _mapButton = QuestSelectScenePresenter.i.mapArea.mapPoints[0].btnObj;
            var _arr = QuestSelectScenePresenter.i.GetComponentsInChildren<Button>(true);
            foreach (var item in _arr)
            {
                if (item != _mapButton)
                {
                    item.enabled = false;
                }
                else
                {
                    item.enabled = false;
                }
            }

            // With _expeditionBool false, the full guided flow runs. Otherwise only the final
            // bubble on the expedition button is shown when the panel opens.
            if (!TutorialMan._expeditionBool)
            {
                TokyoButtonMask(
                    () =>
                    {
                        //遠征 進行中
                    });

                QuestSelectScenePresenter.i._onQuestInfoPanelOpenDone = () =>
                {
                    QuestSelectScenePresenter.i.m_detaile._canSwipeGearChange = false;
                    // Records whether the panel opened on the main gear. This picks the swipe path
                    // or the direct crew path further down.
                    if (QuestInfoPopUpContent.i.GetGear()._isMainGear)
                    {
                        _mainGear = true;
                    }

                    // The flag is read again when the panel opens, not when the handler was
                    // assigned.
                    if (!TutorialMan._expeditionBool)
                    {
                        var _button = _expeditionButton;
                        TutorialButtonMaskSwitch expeditionControlButtonRootMask = _button.AddComponent<TutorialButtonMaskSwitch>();
                        expeditionControlButtonRootMask.Set(
                            TutorialFinger.Direction.Down,
                            TutorialFinger.Direction.Up,
                            true,
                            "ここにある遠征ボタンを\n押す事で、ギアを遠征に\n出す事が出来るわ。");

                        #region 遊園地
                        // The same mask component is reused for three messages, and each Set
                        // reconfigures it before the next MaskOn.
                        expeditionControlButtonRootMask.MaskOn(() =>
                        {
                            expeditionControlButtonRootMask.Set(
                                    TutorialFinger.Direction.None,
                                    TutorialFinger.Direction.Up,
                                    true,
                                    "ただ、遠征にはメインギアは行かせる事が出来ないの。");

                            expeditionControlButtonRootMask.MaskOn(() =>
                            {
                                expeditionControlButtonRootMask.Set(
                                    TutorialFinger.Direction.None,
                                    TutorialFinger.Direction.Up,
                                    true,
                                    "メインギア以外のギアを\n選択して、クルーを乗せて\n遠征の準備をしてみよう。");

                                expeditionControlButtonRootMask.MaskOn(() =>
                                {
                                    // The expedition button's Button is disabled while the player
                                    // selects a gear and crew.
                                    _expeditionButton.GetComponent<Button>().enabled = false;
                                    //もし_mainGearのさきに入る場合
                                    if (_mainGear)
                                    {
                                        ArrowMask(
                                            "スワイプで車体を変更して。",
                                            () =>
                                            {
                                                _gearText.SetActive(false);
                                                QuestSelectScenePresenter.i.m_detaile._canSwipeGearChange = true;
                                                int CountGena = Player.Instance.Gears.Count;
                                                // The next index wraps around the gear count, for
                                                // example current index 2 with 3 gears gives (2 + 1)
                                                // % 3 = 0, and index 0 gives 1.
                                                int swipeDirectionNext = (QuestSelectScenePresenter.i.m_detaile.m_currentIndex + 1) % CountGena;

                                                // After the deck change completes, _mainGear is
                                                // cleared and swiping is locked again before the
                                                // first character button is masked.
                                                QuestSelectScenePresenter.i.m_detaile.ChangeDeck(swipeDirectionNext, () =>
                                                {
                                                    _mainGear = false;
                                                    QuestSelectScenePresenter.i.m_detaile._canSwipeGearChange = false;
                                                    CharaButtonMask(
                                                        () =>
                                                        {
                                                            //キャラ選択 進行中
                                                        });
                                                });
                                            });
                                    }
                                    else
                                    {
                                        // The panel was already on a non-main gear, so the second
                                        // character icon is masked straight away without a swipe.
                                        CharaButtonMaskSecond(
                                            () =>
                                            {
                                                //キャラ選択 進行中
                                            });
                                    }
                                },
                                true);
                            },
                            true);
                        },
                        true);
                        #endregion
                    }

                    //遠征ボタン押した場合
                    if (TutorialMan._expeditionBool)
                    {
                        //次に行くCanvasにて押しながら戻る事してたらおかしいので明示的に押す事を抑制
                        Destroy(CommonUIMan.i._BackButton.GetComponent<OnClickButton>());
                        // Fukidasi also disables all common UI buttons before showing the final
                        // expedition message.
                        Fukidasi(
                            _expeditionButton,
                            "準備できたわね！\n遠征に行ってみましょう！",
                            () =>
                            {
                                //遠征 進行中
                            });
                    }
                };
            }
            else
            {
                // _expeditionBool is already true, so opening the panel shows only the final
                // bubble on the expedition button.
                QuestSelectScenePresenter.i._onQuestInfoPanelOpenDone = () => 
                {
                    var _button = _expeditionButton;    
                    //次に行くCanvasにて押しながら戻る事してたらおかしいので明示的に押す事を抑制
                    Destroy(CommonUIMan.i._BackButton.GetComponent<OnClickButton>());

                    Fukidasi(
                        _button,
                        "準備できたわね！\n遠征に行ってみましょう！",
                        () =>
                        {
                            //遠征　進行中
                        });
                };
            }
        }
    }
}
