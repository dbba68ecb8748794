/*
 * Builds one debug button per individual tutorial type by cloning a template button, and wires
 * each click to a confirmation popup that re-arms that tutorial. Every clone is placed under the
 * template's own parent, and the template is hidden once all clones exist. On click, a switch on
 * the type fills a message and an optional deferred action. Most actions check the player's level
 * or gear count through CheckLevel or CheckGearAmount, which offer OpenManagerPage when the check
 * fails. Confirming the popup runs the action, which resets flags in TutorialMan and then pushes a
 * scene or starts the tutorial.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class IndividualTutorialPopUpContent : MonoBehaviour
{
    /// <summary>
    /// Template button. Its parent receives every clone, and Initialize deactivates it at the end,
    /// so only the clones stay visible.
    /// </summary>
    [SerializeField] private GameObject _buttonPrefab;

    /// <summary>
    /// Counts presses of the All button on this instance. Once it is above zero, every later click
    /// of any button skips the generic confirmation popup, so that click's action never runs.
    /// </summary>
    public int Tal = 0;

    /// <summary>
    /// ポップアップの初期化をする関数．Popup側から呼ばれる．
    /// </summary>
    public void Initialize()
    {
        // チュートリアルごとのボタンを生成
        foreach (TutorialMan.IndividualTutorialType type in System.Enum.GetValues(typeof(TutorialMan.IndividualTutorialType)) )
        {
            // None gets no button.
            if (type == TutorialMan.IndividualTutorialType.None)
                continue;

            // The template is still active here because it is hidden only after the loop, so each
            // clone starts active.
            GameObject _button = Instantiate(_buttonPrefab);
            // SetParent keeps the world position by default. The next call resets the clone's
            // local transform under the shared parent.
            _button.transform.SetParent(_buttonPrefab.transform.parent);
            _button.transform.ResetLocalTransform();

            // The true argument makes the search include inactive children when looking for the
            // label.
            _button.GetComponentInChildren<Text>(true).text = TutorialMan._individualTutorialToName[type];

            // The listener captures the loop's type. Since C# 5, each foreach iteration has its
            // own variable, so every button acts on its own tutorial type.
            _button.GetComponent<Button>().onClick.AddListener(delegate
            {
                // The switch fills mainText and action. If action is left null, the final popup's
                // confirm button only closes the popup.
                var mainText = string.Empty;
                System.Action action = null;

                // The release level is read once per click, before the switch. The level shown in
                // the message is therefore the same value that CheckLevel later compares against.
                var releaseLevel = TutorialMan.GetIndividualTutorialReleaseLevel(type);

                switch (type)
                {
                    // All shows its own two-button popup and increments Tal, which suppresses the
                    // generic popup below.
                    case TutorialMan.IndividualTutorialType.All:
                        Tal++;
                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                                "エラー",
                                "冒険の書はきえてしまいました",
                                " ",
                                (pop) =>
                                {
                                    pop.Close();
                                    // Confirming resets the whole tutorial. All is removed from
                                    // the finished list, and the first-tutorial step is set to
                                    // None and saved before Main is pushed. The flagged list is
                                    // cleared last.
                                    TutorialMan._finishedIndividualTutorialList.Remove(
                                        TutorialMan.IndividualTutorialType.All);
                                    TutorialMan._firstTutorialStep = TutorialMan.FirstTutorialStep.None;
                                    TutorialMan.SaveFirstTutorialStep();
                                    SceneMan.Push("Main");
                                    TutorialMan._flaggedIndividualTutorialList.Clear();
                                }
                            ,
                            "だが断る!", (pop) => { pop.Close(); });
                        break;

                    // Nothing changes at click time for this case. Only after the popup is
                    // confirmed, and only with at least 2 gears, is the finished mark removed, the
                    // flag set and QuestMap pushed. With 1 gear, CheckGearAmount shows its
                    // shortfall popup instead.
                    case TutorialMan.IndividualTutorialType.GearChangeButton:

                        mainText = "ギア切り替えボタンのチュートリアルのフラグを立てました。\n発動条件：所持ギア2台以上でクエスト詳細ポップアップを開く。";
                        action = delegate
                        {
                            CheckGearAmount(2, () =>
                            {
                                if (TutorialMan._finishedIndividualTutorialList.Contains(TutorialMan.IndividualTutorialType.GearChangeButton))
                                {
                                    TutorialMan._finishedIndividualTutorialList.Remove(TutorialMan.IndividualTutorialType.GearChangeButton);
                                }
                                TutorialMan.SetIndividualTutorialFlag(TutorialMan.IndividualTutorialType.GearChangeButton);
                                SceneMan.Push("QuestMap");
                            });
                        };
                        break;

                    // Unlike the gear case, BossTypeBuff is re-armed immediately on click, before
                    // the popup is confirmed. Confirming only pushes QuestMap.
                    case TutorialMan.IndividualTutorialType.BossTypeBuff:
                        if (TutorialMan._finishedIndividualTutorialList.Contains(TutorialMan.IndividualTutorialType.BossTypeBuff))
                        {
                            TutorialMan._finishedIndividualTutorialList.Remove(TutorialMan.IndividualTutorialType.BossTypeBuff);
                        }
                        TutorialMan.SetIndividualTutorialFlag(TutorialMan.IndividualTutorialType.BossTypeBuff);
                        mainText = "BossTypeBuff";
                        action = delegate
                        {
                            SceneMan.Push("QuestMap");
                        };
                        break;

                    // Shop and JunkShop only show a message. With no action, the confirm button
                    // just closes the popup.
                    case TutorialMan.IndividualTutorialType.Shop:
                        mainText = "CBT対象外";
                        break;

                    case TutorialMan.IndividualTutorialType.Factory:
                        // Level-gated cases build their message from releaseLevel; a release level
                        // of 5 states level 5 as the condition. CheckLevel runs the reset, flag
                        // and start sequence only when the player's level is at least that value.
                        mainText = "ファクトリーのチュートリアルを開始します。\n発動条件：レベル" + releaseLevel + "になる。";
                        action = delegate
                        {
                            CheckLevel(releaseLevel, () =>
                            {
                                // Factory resets, flags and starts its tutorial without first
                                // calling PopUpMan.CloseAll, unlike the Bazzar, Guild,
                                // TrainingCenter, Expedition and Garage cases.
                                TutorialMan.ResetIndividualTutorial(TutorialMan.IndividualTutorialType.Factory);
                                TutorialMan.SetIndividualTutorialFlag(TutorialMan.IndividualTutorialType.Factory);
                                TutorialMan.IndividualTutorialAction();
                            });
                        };
                        break;

                    case TutorialMan.IndividualTutorialType.JunkShop:
                        mainText = "CBT対象外";
                        break;

                    case TutorialMan.IndividualTutorialType.Bazzar:
                        mainText = "バザーのチュートリアルを開始します。\n発動条件：レベル" + releaseLevel + "になる。";
                        action = delegate
                        {
                            CheckLevel(releaseLevel, () =>
                            {
                                TutorialMan.ResetIndividualTutorial(TutorialMan.IndividualTutorialType.Bazzar);
                                TutorialMan.SetIndividualTutorialFlag(TutorialMan.IndividualTutorialType.Bazzar);
                                // Open popups are closed before the tutorial action starts.
                                PopUpMan.CloseAll();
                                TutorialMan.IndividualTutorialAction();
                            });
                        };
                        break;

                    case TutorialMan.IndividualTutorialType.Guild:
                        mainText = "連合のチュートリアルを開始します。\n発動条件：レベル" + releaseLevel + "になる。";
                        action = delegate
                        {
                            CheckLevel(releaseLevel, () =>
                            {
                                TutorialMan.ResetIndividualTutorial(TutorialMan.IndividualTutorialType.Guild);
                                TutorialMan.SetIndividualTutorialFlag(TutorialMan.IndividualTutorialType.Guild);
                                PopUpMan.CloseAll();
                                TutorialMan.IndividualTutorialAction();
                            });
                        };
                        break;

                    case TutorialMan.IndividualTutorialType.TrainingCenter:
                        mainText = "トレーニングセンターのチュートリアルを開始します.\n発動条件:レベル" + releaseLevel + "になる。";
                        action = delegate
                        {
                            CheckLevel(releaseLevel, () =>
                            {
                                TutorialMan.ResetIndividualTutorial(TutorialMan.IndividualTutorialType.TrainingCenter);
                                TutorialMan.SetIndividualTutorialFlag(TutorialMan.IndividualTutorialType.TrainingCenter);
                                PopUpMan.CloseAll();
                                TutorialMan.IndividualTutorialAction();
                            });
                        };
                        break;

                    case TutorialMan.IndividualTutorialType.Expedition:
                        mainText = "遠征のチュートリアルを開始します。\n発動条件:レベル" + releaseLevel + "になる。"
                            + "\nギアを2台以上所持";
                        // The gear count is checked once, at click time, and is not checked again
                        // when the popup is confirmed. With fewer than 2 gears no action is set,
                        // so the popup only states the conditions and closes.
                        if (Player.Instance.Gears.Count >= 2)
                        {
                            action = delegate
                            {
                                CheckLevel(releaseLevel, () =>
                                {
                                    TutorialMan.ResetIndividualTutorial(TutorialMan.IndividualTutorialType.Expedition);
                                    TutorialMan.SetIndividualTutorialFlag(TutorialMan.IndividualTutorialType.Expedition);
                                    PopUpMan.CloseAll();
                                    TutorialMan.IndividualTutorialAction();
                                });
                            };
                        }
                        break;

                    case TutorialMan.IndividualTutorialType.Garage:
                        mainText = "ガレージのチュートリアルを開始します。\n発動条件:レベル" + releaseLevel + "になる。";
                        action = delegate
                        {
                            CheckLevel(releaseLevel, () =>
                            {
                                TutorialMan.ResetIndividualTutorial(TutorialMan.IndividualTutorialType.Garage);
                                TutorialMan.SetIndividualTutorialFlag(TutorialMan.IndividualTutorialType.Garage);
                                PopUpMan.CloseAll();
                                TutorialMan.IndividualTutorialAction();
                            });
                        };
                        break;

                    case TutorialMan.IndividualTutorialType.Result:
                        // Result, like BossTypeBuff, is re-armed at click time, and confirming
                        // only pushes QuestMap.
                        if (TutorialMan._finishedIndividualTutorialList.Contains(TutorialMan.IndividualTutorialType.Result))
                        {
                            TutorialMan._finishedIndividualTutorialList.Remove(TutorialMan.IndividualTutorialType.Result);
                        }
                        TutorialMan.SetIndividualTutorialFlag(TutorialMan.IndividualTutorialType.Result);
                        mainText = "リザルトチュートリアルのフラグを立てました。\n発動条件：初めてリザルトに行った時";
                        action = delegate
                        {
                            SceneMan.Push("QuestMap");
                        };
                        break;

                    // Any other type leaves mainText empty and action null, so the popup shows
                    // only the tutorial's name.
                    default:
                        break;
                }

                // The empty branch means that no generic popup appears once the All button has
                // been pressed on this instance.
                if ( this.Tal > 0)
                {
                }
                else
                {
                    // This single-button popup is titled with the tutorial's display name. Its
                    // button first closes the popup and then runs the action, if there is one.
                    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                    TutorialMan._individualTutorialToName[type],
                        mainText,
                        "はい",
                        (pop) => {
                            pop.Close();
                            if (action != null) action();
                        });
                }
               
            });
        }
        // Hiding the template after the loop leaves only the clones visible. A second Initialize
        // call would add another full set, because nothing removes the earlier clones.
        _buttonPrefab.gameObject.SetActive(false);
    }

    /// <summary>
    /// Runs on_ok at once when the player's level is at least level: with level 10, Lv 10 or 11
    /// passes and Lv 9 fails. On failure it shows a popup that offers OpenManagerPage or going
    /// back, and on_ok is not run. A null on_ok is allowed.
    /// </summary>
    private void CheckLevel(int level, System.Action on_ok)
    {
        if (Player.Instance.Lv.Value >= level)
        {
            if (on_ok != null) on_ok();
        }
        else
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                string.Empty,
                "レベルを" + level + "以上にする必要があります！",
                "管理画面を開く",
                delegate (PopUpBase pop)
                {
                    pop.Close();
                    OpenManagerPage();
                },
                "もどる",
                delegate (PopUpBase pop)
                {
                    pop.Close();
                }
            );
        }
    }

    /// <summary>
    /// Same shape as CheckLevel, but it compares the size of the player's gear collection: amount 2
    /// passes with 2 or more gears.
    /// </summary>
    private void CheckGearAmount(int amount, System.Action on_ok)
    {
        if (Player.Instance.Gears.Count >= amount)
        {
            if (on_ok != null) on_ok();
        }
        else
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                string.Empty,
                "所持ギア台数を" + amount + "台以上にする必要があります！",
                "管理画面を開く",
                delegate (PopUpBase pop)
                {
                    pop.Close();
                    OpenManagerPage();
                },
                "もどる",
                delegate (PopUpBase pop)
                {
                    pop.Close();
                }
            );
        }
    }

    /// <summary>
    /// Shows a confirmation popup. Only when its button is pressed is the player's uid copied to
    /// the clipboard as text and the management page opened through Application.OpenURL; then the
    /// popup closes.
    /// </summary>
    private void OpenManagerPage()
    {
        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
            "確認",
            "ユーザーIDをコピーしました。\n管理画面を開きます。",
            "(´ー｀*)",
            delegate (PopUpBase pop)
            {
                UniClipboard.SetText(Player.Instance.uid.ToString());
                Application.OpenURL("https://admin.game.example/misc/add_resource");
                pop.Close();
            });

    }
}
