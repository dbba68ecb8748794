/*
 * Runs the factory scene's scripted tutorials as chains of speech-bubble masks, and each step is
 * started from the dismiss callback of the step before it. For the Factory tutorial,
 * TutorialAction plays one five-bubble chain and then re-enables the buttons and ends the
 * tutorial. For the Garage tutorial, TutorialAction adds seven dummy parts to the player's
 * inventory, and Gear() can assemble them into one gear. TutorialBeat and TutorialCount advance
 * through TutorialMan's static _garageBool, _garageLast and _garageEnd flags. TutorialBeat
 * consumes _garageBool and sets _garageLast at its end, and TutorialCount later consumes
 * _garageLast.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GearFactoryTutorialManager : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_screenRect;

    /// <summary>
    /// Dummy parts created by the Garage branch of TutorialAction and later read by Gear(). They
    /// stay null until that branch has run.
    /// </summary>
    TParts _dummyFront;

    TParts _dummyRia;

    TParts _dummyRight;

    TParts _dummyLeft;

    TParts _dummyTop;

    TParts _dummyEngine;

    TParts _dummyWheel;

    /// <summary>
    /// Gear built by Gear() from the dummy parts; each call replaces it with a new object.
    /// </summary>
    public TGear _oriGear;

    /// <summary>
    /// Mask cached by OK(); while it is non-null, OK does nothing.
    /// </summary>
    public TutorialButtonMaskSwitch _serifMask;

    /// <summary>
    /// Object that OK() attaches its mask component to.
    /// </summary>
    public RectTransform _root;

    /// <summary>
    /// The two checks are separate ifs on one tutorial type value, so at most one branch runs per
    /// call.
    /// </summary>
    public void TutorialAction()
    {
        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Factory)
        {
            // Buttons stay locked for the whole chain; the returned list is kept so the last
            // callback can re-enable exactly these scene buttons.
            CommonUIMan.i.AllDisableButton();
            List<Button> disableButton = TutorialMan.DisableSceneButton<GearFactoryScenePresenter>();

            // Each bubble's callback opens the next one, so the five messages show strictly in
            // order and the unlock below runs only after the last one is dismissed.
            Fukidashi("ここがファクトリーよ！",
                () =>
                {
                    Fukidashi("素材を消費してパーツを\n作れるわ。\nパーツを組み合わせて\nギアを作りましょう！",
                       () =>
                       {
                           Fukidashi("勝てない敵が出てきたら、\n新しいギアを生産する事で\n突破できることも多いわ。",
                               () =>
                               {
                                   Fukidashi("どんどん新しいギアを\n生産していこう！",
                                     () =>
                                     {
                                         Fukidashi("もう少し成長したら、実際にギアの作成を体験して\nみましょう。",
                                             () =>
                                             {
                                                 // Re-enables both the common UI buttons and the
                                                 // scene buttons captured above, then marks the
                                                 // Factory tutorial finished.
                                                 CommonUIMan.i.AllEnableButton();
                                                 foreach (var item in disableButton) item.enabled = true;
                                                 TutorialMan.EndIndividualTutorial(TutorialMan.IndividualTutorialType.Factory);
                                             }
                                             );
                                     }
                                     );
                               }
                               );
                       }
                        );
                }
                );
        }

        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Garage)
        {
            // Unlike the Factory branch, this branch disables buttons but never re-enables them or
            // ends the tutorial within this method.
            CommonUIMan.i.AllDisableButton();
            List<Button> disableButton = TutorialMan.DisableSceneButton<GearFactoryScenePresenter>();

            // All seven parts follow one pattern: Id and uId are equal, experience is 0, spec is 1
            // of a maximum 10, and two or three stat bonuses are set. Ids step by 100 from 1240001
            // to 1240601 in the order front, ria, right, left, top, engine, wheel. Each call
            // appends a fresh set to Player.Instance.Parts.
            _dummyFront = new TParts();
            _dummyFront.Id = 1240001;
            _dummyFront.uId = 1240001;
            _dummyFront.Exp = 0;
            _dummyFront.Spec = 1;
            _dummyFront.MaxSpec = 10;
            _dummyFront.HpIncludeHqBonus = 1000;
            _dummyFront.LuckIncludeHqBonus = 500;
            _dummyFront.MobilityIncludeHqBonus = 100;
            Player.Instance.Parts.Add(_dummyFront);

            _dummyRia = new TParts();
            _dummyRia.Id = 1240101;
            _dummyRia.uId = 1240101;
            _dummyRia.Exp = 0;
            _dummyRia.Spec = 1;
            _dummyRia.MaxSpec = 10;
            _dummyRia.HpIncludeHqBonus = 500;
            _dummyRia.LuckIncludeHqBonus = 200;
            _dummyRia.AttackIncludeHqBonus = 100;
            Player.Instance.Parts.Add(_dummyRia);

            _dummyRight = new TParts();
            _dummyRight.Id = 1240201;
            _dummyRight.uId = 1240201;
            _dummyRight.Exp = 0;
            _dummyRight.Spec = 1;
            _dummyRight.MaxSpec = 10;
            _dummyRight.AttackIncludeHqBonus = 300;
            _dummyRight.MobilityIncludeHqBonus = 100;
            _dummyRight.ConversionIncludeHqBonus = 200;
            Player.Instance.Parts.Add(_dummyRight);

            _dummyLeft = new TParts();
            _dummyLeft.Id = 1240301;
            _dummyLeft.uId = 1240301;
            _dummyLeft.Exp = 0;
            _dummyLeft.Spec = 1;
            _dummyLeft.MaxSpec = 10;
            _dummyLeft.HpIncludeHqBonus = 100;
            _dummyLeft.AttackIncludeHqBonus = 200;
            _dummyLeft.DefenseIncludeHqBonus = 400;
            Player.Instance.Parts.Add(_dummyLeft);

            _dummyTop = new TParts();
            _dummyTop.Id = 1240401;
            _dummyTop.uId = 1240401;
            _dummyTop.Exp = 0;
            _dummyTop.Spec = 1;
            _dummyTop.MaxSpec = 10;
            _dummyTop.HpIncludeHqBonus = 500;
            _dummyTop.AttackIncludeHqBonus = 100;
            _dummyTop.ConversionIncludeHqBonus = 300;
            Player.Instance.Parts.Add(_dummyTop);

            _dummyEngine = new TParts();
            _dummyEngine.Id = 1240501;
            _dummyEngine.uId = 1240501;
            _dummyEngine.Exp = 0;
            _dummyEngine.Spec = 1;
            _dummyEngine.MaxSpec = 10;
            _dummyEngine.AttackIncludeHqBonus = 500;
            _dummyEngine.DefenseIncludeHqBonus = 200;
            Player.Instance.Parts.Add(_dummyEngine);

            _dummyWheel = new TParts();
            _dummyWheel.Id = 1240601;
            _dummyWheel.uId = 1240601;
            _dummyWheel.Exp = 0;
            _dummyWheel.Spec = 1;
            _dummyWheel.MaxSpec = 10;
            _dummyWheel.HpIncludeHqBonus = 300;
            _dummyWheel.MobilityIncludeHqBonus = 500;
            _dummyWheel.DefenseIncludeHqBonus = 200;
            Player.Instance.Parts.Add(_dummyWheel);
        }
    }

    /// <summary>
    /// Runs only while the Garage tutorial is active and _garageBool is set. Clearing the flag at
    /// once keeps repeated calls from restarting the chain.
    /// </summary>
    public void TutorialBeat()
    {
        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Garage)            
        {
            if(TutorialMan._garageBool == true)
            {
                CommonUIMan.i.AllDisableButton();
                List<Button> disableButton = TutorialMan.DisableSceneButton<GearFactoryScenePresenter>();
                TutorialMan._garageBool = false;

                Fukidashi("パーツが揃っている場合\n必要なパーツをセットすれば\nギアの生産を行えるわ。",
                    () =>
                    {
                        // Auto and Production place their masks on the presenter's auto-select and
                        // production buttons rather than on this object.
                        Auto("今回は「おまかせ」ボタンを押してみましょう。\n一気にセットできるわ。",
                            () =>
                            {
                                Fukidashi("今回の費用は私が出すから、\nこれで生産を行ってみて。",
                                    () =>
                                    {
                                        Production("生産ボタンを押して。",
                                            () =>
                                            {
                                                // Setting _garageLast hands over to TutorialCount,
                                                // which waits for this flag.
                                                TutorialMan._garageLast = true;
                                            }
                                            );
                                    }
                                    );
                            }
                            );
                    }
                    );
            }
        }
    }

    /// <summary>
    /// Final Garage step: consumes _garageLast, raises _garageEnd, plays four closing bubbles and
    /// then pushes the HomeNew scene, destroying the current one.
    /// </summary>
    public void TutorialCount()
    {
        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Garage)
        {
            if (TutorialMan._garageLast == true)
            {
                CommonUIMan.i.AllDisableButton();
                List<Button> disableButton = TutorialMan.DisableSceneButton<GearFactoryScenePresenter>();
                TutorialMan._garageLast = false;
                TutorialMan._garageEnd = true;
                Fukidashi("ギアの生産が完了したわ！",
                    () =>
                    {
                        Fukidashi("これで今回生産したギアが\nガレージに納車されるわ。",
                            () =>
                            {
                                Fukidashi("さらにギアを増やしたい時はここでギアを生産してね。",
                                    () =>
                                    {
                                        Fukidashi("ガレージをアップデート\nしないと、所持できるギアの\n数は増えないわ。\n注意して。",
                                            () =>
                                            {
                                                SceneMan.Push("HomeNew", ishome: true, destroyCurrent: true);
                                            }
                                            );
                                    }
                                    );
                            }
                            );
                    }
                    );
            }
        }
    }

    /// <summary>
    /// Builds the tutorial gear (Id 124, uId 111111) from the seven dummy parts. The Garage branch
    /// of TutorialAction must run first, or every slot holds null.
    /// </summary>
    public void Gear()
    {
        _oriGear = new TGear();
        _oriGear.Id = 124;
        _oriGear.uId = 111111;


        var dic = new Dictionary<int, TParts>();

        // Keys 0 to 6 follow the order in which the dummy parts were created, from front to wheel.
        dic.Add(0, _dummyFront);
        dic.Add(1, _dummyRia);
        dic.Add(2, _dummyRight);
        dic.Add(3, _dummyLeft);
        dic.Add(4, _dummyTop);
        dic.Add(5, _dummyEngine);
        dic.Add(6, _dummyWheel);
        _oriGear.AttachPartsEx = dic;

        // The gear is appended on every call, so two calls add two gear objects with the same uId.
        Player.Instance.Gears.Add(_oriGear);
    }

    /// <summary>
    /// Shows one speech bubble with a next button over the screen. Each call adds a new mask
    /// component to this object, and the callback runs from MaskOn's completion with a null check.
    /// </summary>
    void Fukidashi(string msg,System.Action callback)
    {
        var buttonMask = this.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        buttonMask.Set (TutorialFinger.Direction.None, TutorialFinger.Direction.Down, false, msg);
        buttonMask.m_isOverlay = true;
        buttonMask.m_isNextButton = true;


        buttonMask.MaskOn (() =>
        {
            if (callback != null) callback ();
        }
        );
    }

    /// <summary>
    /// Works like Fukidashi but is anchored on the auto parts select button. The button's object is
    /// passed to DisableSceneButton, and the mask goes on the button itself with neither the
    /// overlay flag nor the next-button flag set.
    /// </summary>
    void Auto(string msg,System.Action callback)
    {
        var b = GearFactoryScenePresenter.i._BtnAutoPartsSelect._button;
        TutorialMan.DisableSceneButton<GearFactoryScenePresenter>(b.gameObject);
        var buttonMask = b.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        buttonMask.Set (TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, msg);

        buttonMask.MaskOn (() =>
        {
            if (callback != null) callback ();
        }
        );
    }

    /// <summary>
    /// Mirrors Auto, but for the production button.
    /// </summary>
    void Production(string msg,System.Action callback)
    {
        var b = GearFactoryScenePresenter.i._BtnProduction._button;
        TutorialMan.DisableSceneButton<GearFactoryScenePresenter>(b.gameObject);
        var buttonMask = b.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        buttonMask.Set (TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, msg);

        buttonMask.MaskOn (() =>
        {
            if (callback != null) callback ();
        }
        );
    }


    /// <summary>
    /// Shows a bubble on _root with the finger offset by (x, y). Only a call made while _serifMask
    /// is null does anything; other calls are ignored, and their callback never runs.
    /// </summary>
    public void OK(string serif,int x,int y,System.Action callback)
    {
        if (_serifMask == null)
        {
            _serifMask = _root.gameObject.AddComponent<TutorialButtonMaskSwitch> ();
            _serifMask.Set (TutorialFinger.Direction.Down, TutorialFinger.Direction.Down, true, serif);
            _serifMask.m_fingerPosOffset = new Vector2(x, y);
            _serifMask.m_isOverlay = true;
            _serifMask.m_isNextButton = true;
            _serifMask.fukidashiText = serif;

            _serifMask.MaskOn (() =>
            {
                if (callback != null) callback ();
            }
            );
            return;
        }
    }
}
