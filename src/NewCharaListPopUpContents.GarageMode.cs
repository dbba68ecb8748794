/*
 * Sets up a crew-selection popup in one of two layouts, chosen by the "_GarageCharaPop"
 * PlayerPrefs flag. In the garage layout, Awake hides the list controls, shows the set area,
 * stores flags in PlayerPrefs, flips and moves the background, adds tutorial masks when a tutorial
 * is running, and schedules SetDeta. In the other layout, Awake hides the gear-related controls
 * instead. Both layouts then run one shared block that hides buttons and messages and resets
 * Iconflg. SetDeta reads the gear at Gearindex from Player.Instance and fills the stat texts,
 * rarity stars, match badges and the gear's five crew slots. It then restores five saved crew
 * groups of five slots each from PlayerPrefs keys.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public partial class NewCharaListPopUpContents : MonoBehaviour, EnhancedUI.EnhancedScroller.IEnhancedScrollerDelegate

{

    void Awake()
    {
        // GetInt returns 0 for a missing key, so a missing "_GarageCharaPop" flag leads to the
        // else branch, the same as any value other than 1.
        if (PlayerPrefs.GetInt("_GarageCharaPop") == 1)
        {
            // Gearindex is later used to index Player.Instance.Gears in SetDeta, so the stored
            // "Gearnam" value must be a valid index into that list.
            Gearindex = PlayerPrefs.GetInt("Gearnam");


            // All five star objects start hidden. SetDeta then shows the first N of them according
            // to the gear's rarity.
            R1.gameObject.SetActive(false);
            R2.gameObject.SetActive(false);
            R3.gameObject.SetActive(false);
            R4.gameObject.SetActive(false);
            R5.gameObject.SetActive(false);

            CharaAllNo.interactable = false;

            Heber.gameObject.SetActive(false);
            TxCharaNum.gameObject.SetActive(false);
            _CharaMask.gameObject.SetActive(false);
            _Charagrid.gameObject.SetActive(false);
            _GoFeedInfo.gameObject.SetActive(false);
            _imgBtnCharaLock.gameObject.SetActive(false);
            // The shared block further down sets _BtnOk inactive again, so this button still ends
            // Awake hidden.
            _BtnOk.gameObject.SetActive(true);
            _SetChara.gameObject.SetActive(true);
            // overrideSorting lets this canvas use its own sorting order instead of its parent's,
            // so the set area can draw above sibling UI.
            _SetChara.GetComponent<Canvas>().overrideSorting = true;

            Iconflg = 0;
            IconEflg = 1;


            // Save writes these values to storage now rather than at application quit. Iconflg is
            // written as 0 here and again by the shared block below.
            PlayerPrefs.SetInt("GarageScenePop", 1);
            PlayerPrefs.SetInt("Iconflg", Iconflg);
            PlayerPrefs.Save();

            // These targets are set before any tween runs: the mask goes to y 625 and the scroll
            // area to y -485.
            _bg_front_maskTweenPos._V3Target.Set(0, 625, 0);
            _ScrollTweenPos._V3Target.Set(0, -485, 0);
            // The rotation is set before Translate. Translate uses local axes by default, so the
            // 50-unit y offset is applied along the axis flipped by the 180° X rotation.
            bgFront.GetComponent<RectTransform>().rotation = Quaternion.Euler(180, 0, 0);
            bgFront.gameObject.transform.Translate(0, 50, 0);
            // Both background loaders get the same id, so the front and scroll backgrounds load
            // the same image.
            bgFront.GetComponent<BGLoader>()._Id = 45;
            bgScroll.GetComponent<BGLoader>()._Id = 45;

            // チュートリアル中なら、選択ページにマスクをかけないように調整するためのMB
            if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.TeamEdit)
            {
                // This mask is added to this popup's own GameObject. No Off call follows in this
                // code, so it stays on for as long as the tutorial step keeps it.
                TutorialButtonMaskSwitch teamPopUpMask = gameObject.AddComponent<TutorialButtonMaskSwitch>();
                teamPopUpMask.m_isNextButton = false;
                teamPopUpMask.m_isOverlay = true;
                teamPopUpMask.Set(TutorialFinger.Direction.None, TutorialFinger.Direction.Down, false, "アイコンをタップすることで乗せ換えることができるわ");
                teamPopUpMask.MaskOn(null, true);
            }

            // In the expedition tutorial, the mask is added to GearGaragePopUpContent.i's object
            // instead of this popup's, and TeFlg is shown.
            if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition)
            {
                TeFlg.gameObject.SetActive(true);
                TutorialButtonMaskSwitch teamPopUpMask = GearGaragePopUpContent.i.gameObject.AddComponent<TutorialButtonMaskSwitch>();
                teamPopUpMask.m_isNextButton = false;
                teamPopUpMask.m_isOverlay = true;
                teamPopUpMask.Set(TutorialFinger.Direction.None, TutorialFinger.Direction.Down, false, "アイコンをタップしてクルーを載せ替えよう");
                teamPopUpMask.MaskOn(null, true);
                // Observable.Timer emits once after 3500 ms, and the subscription then removes the
                // expedition hint. If the popup is closed earlier, the callback still runs on the
                // captured mask.
                UniRx.Observable.Timer(TimeSpan.FromMilliseconds(3500)).Subscribe(_ =>
                {
                    teamPopUpMask.Off();
                });
            }

            // Invoke calls SetDeta after 0.1 s, so it runs after the rest of Awake, including the
            // shared hiding block, has finished.
            Invoke("SetDeta", 0.1f);
            IsFalse = 1;
        }
        else
        {
            // In the non-garage layout, the preview, the select-all control and the gear stat
            // header are hidden, and IconEflg is 0 instead of 1.
            CharaPuri.gameObject.SetActive(false);
            CharaAllNo.gameObject.SetActive(false);
            GearstH.gameObject.SetActive(false);

            IconEflg = 0;
        }
        i = this;
        // From here on, the steps run for both layouts. Objects turned on in the garage branch,
        // such as _BtnOk, are turned off again here.
        _ScrollTweenPos.gameObject.SetActive(false);
        _LeftMsg.SetActive(false);
        _RightMsg.SetActive(false);
        _GoNoCharaMsg.SetActive(false);
        _GoArrow.SetActive(false);
        _BtnOk.gameObject.SetActive(false);
        _BtnTutorialOk.gameObject.SetActive(false);
        _GoExpBar.SetActive(false);
        _GoFeedInfo.SetActive(false);
        _GoGearName.SetActive(false);
        _GoPleaseSelect.SetActive(false);
        _BtnLoope.gameObject.SetActive(false);
        _BtnLoopeHidden.gameObject.SetActive(false);
        _BtnCharaLock.gameObject.SetActive(false);
        Ttemsk.gameObject.SetActive(false);

        // Iconflg is reset after the branch, so the stored "Iconflg" value is 0 at the end of
        // Awake on every path.
        Iconflg = 0;

        PlayerPrefs.SetInt("Iconflg", Iconflg);
        PlayerPrefs.Save();

        if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.TeamEdit)
        {
            // Passing true includes inactive children, so every Button under this popup is
            // disabled during the team-edit tutorial, even ones shown later.
            Button[] buttons = GetComponentsInChildren<Button>(true);
            foreach (var item in buttons)
            {
                item.enabled = false;
            }
        }

        if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.TrainingCenter)
        {
            // This assumes m_charaRootArry has at least five entries. During the training-center
            // tutorial, the first five character roots are hidden.
            for (int index = 0; index < 5; ++index)
            {
                m_charaRootArry[index].gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Runs only in the garage layout, through Invoke from Awake. It reads
    /// Player.Instance.Gears[Gearindex] again and again, and fills the UI and the slot roots from
    /// it. It needs at least one UISysTGearRoot under this object, or the _data assignment fails.
    /// </summary>
    void SetDeta()
    {
        _tGear = GetComponentInChildren<UISysTGearRoot>();
        _tChara = GetComponentsInChildren<UISysTCharaRoot>();

        _tGear._data = Player.Instance.Gears[Gearindex];

        // The "D" fields and the plain fields get the same gear totals. Only the "D" set is
        // written to the text fields below, each followed by an arrow.
        TotalSpecD = Player.Instance.Gears[Gearindex]._specIncludeCharaAndHq.ToString();
        HpD = Player.Instance.Gears[Gearindex]._totalHp;
        AttackD = Player.Instance.Gears[Gearindex]._totalAttack;
        DefenseD = Player.Instance.Gears[Gearindex]._totalDefense;
        LuckD = Player.Instance.Gears[Gearindex]._totalLuck;
        MobilityD = Player.Instance.Gears[Gearindex]._totalMobility;
        ConversionD = Player.Instance.Gears[Gearindex]._totalConversion;

        TotalSpec = Player.Instance.Gears[Gearindex]._specIncludeCharaAndHq.ToString();
        Hp = Player.Instance.Gears[Gearindex]._totalHp;
        Attack = Player.Instance.Gears[Gearindex]._totalAttack;
        Defense = Player.Instance.Gears[Gearindex]._totalDefense;
        Luck = Player.Instance.Gears[Gearindex]._totalLuck;
        Mobility = Player.Instance.Gears[Gearindex]._totalMobility;
        Conversion = Player.Instance.Gears[Gearindex]._totalConversion;

        int id = 0;

        // FindAll makes a new list with only the gears whose rarity equals id, which is 0 here.
        // For example, gears with rarities 0, 2 and 0 leave two entries.
        _playerGears = _playerGears.FindAll((TGear a) => a._mGear.rarity == id);

        // Rarity n turns on R1 through Rn. For example, rarity 3 shows R1, R2 and R3. Rarity 0, or
        // any value outside 1–5, leaves all five hidden, as Awake set them.
        switch (Player.Instance.Gears[Gearindex]._mGear.rarity)
        {
            case 0:
                break;

            case 1:
                R1.gameObject.SetActive(true);
                break;

            case 2:
                R1.gameObject.SetActive(true);
                R2.gameObject.SetActive(true);
                break;

            case 3:
                R1.gameObject.SetActive(true);
                R2.gameObject.SetActive(true);
                R3.gameObject.SetActive(true);
                break;

            case 4:
                R1.gameObject.SetActive(true);
                R2.gameObject.SetActive(true);
                R3.gameObject.SetActive(true);
                R4.gameObject.SetActive(true);
                break;

            case 5:
                R1.gameObject.SetActive(true);
                R2.gameObject.SetActive(true);
                R3.gameObject.SetActive(true);
                R4.gameObject.SetActive(true);
                R5.gameObject.SetActive(true);
                break;
        }

        // The gear's name and sub_name are joined with one space.
        _GearName.GetComponent<Text>().text = Player.Instance.Gears[Gearindex]._mGear.name + " " + Player.Instance.Gears[Gearindex]._mGear.sub_name;

        // Each label shows the current value followed by " → ". For example, an HP of 1200 becomes
        // "1200 → ".
        _TxtHPD.GetComponent<Text>().text = HpD + " → ";
        _TxtAttackD.GetComponent<Text>().text = AttackD + " → ";
        _TxtDefenseD.GetComponent<Text>().text = DefenseD + " → ";
        _TxtLuckD.GetComponent<Text>().text = LuckD + " → ";
        _TxtMobilityD.GetComponent<Text>().text = MobilityD + " → ";
        _TxtConversionD.GetComponent<Text>().text = ConversionD + " → ";

        // Each badge is shown when its count is 1 or more and hidden at 0. Both badges are set
        // every time, so an earlier state is overwritten.
        Zm = Player.Instance.Gears[Gearindex]._attributeMatchCnt;
        Sm = Player.Instance.Gears[Gearindex]._battleStyleMatchCnt;

        if (Zm >= 1)
            _Zm.gameObject.SetActive(true);
        else
            _Zm.gameObject.SetActive(false);

        if (Sm >= 1)
            _Sm.gameObject.SetActive(true);
        else
            _Sm.gameObject.SetActive(false);

        // The loop stops at the first gear marked as main and sets gearIndex to Gearindex, not to
        // the loop index. If no gear is marked as main, gearIndex keeps the value it already had.
        for (var index = 0; index < Player.Instance.Gears.Count; index++)
        {
            if (Player.Instance.Gears[index]._isMainGear)
            {
                gearIndex = Gearindex;
                break;
            }
        }

        GetGears();
        // SetGear receives gearIndex as set by the loop above. The completion callback only writes
        // a log line.
        SetGear(gearIndex, () =>
        {
            Debug.Log("set gear");
        });

        // _characters is rebuilt on every call. It holds only the filled slots, in slot order.
        _characters = new List<TChara>();

        // 出撃獲士の基本表示
        for (var i = 0; i < 5; i++)
        {
            // The loop reads AttachCharaEx[0] through [4], so the gear must expose at least five
            // slots. Empty slots clear both root arrays so that no earlier character stays shown.
            if (Player.Instance.Gears[Gearindex].AttachCharaEx[i] != null)
            {
                m_charaRootArry[i]._data = Player.Instance.Gears[Gearindex].AttachCharaEx[i];
                m_charaRootArry2[i]._data = Player.Instance.Gears[Gearindex].AttachCharaEx[i];

                // Empty slots are skipped, so list positions can differ from slot numbers. For
                // example, if only slots 0 and 2 are filled, _characters has two entries, at
                // indices 0 and 1.
                _characters.Add(m_charaRootArry[i]._data);
            }
            else
            {
                m_charaRootArry[i]._data = null;
                m_charaRootArry2[i]._data = null;
            }

        }

        // ギアガレージの表示から前回のクルーを表示

        _SaveCharas = new List<TChara>();

        // Each of the five groups reads five PlayerPrefs keys, one per slot. The stored string
        // "null" marks an empty slot. In this first group, slot 0's key comes from SCI, and slots
        // 1–4 use "SCI1" to "SCI4".
        for (var i = 0; i < 5; i++)
        {
            switch (i)
            {
                case (0):
                    if (PlayerPrefs.GetString(SCI) != "null")
                    {
                        ulong uid = PlayerPrefs.GetString(SCI).ToULong();
                        // List.Find returns null when no character has the stored uId. That null
                        // is still added to _SaveCharas, so this list can contain null entries,
                        // unlike _characters.
                        PR_charaRootArry[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);
                        _SaveCharas.Add(PR_charaRootArry[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry[i]._data = null;
                    }
                    break;

                case (1):

                    if (PlayerPrefs.GetString("SCI1") != "null")
                    {
                        ulong uid = PlayerPrefs.GetString("SCI1").ToULong();
                        PR_charaRootArry[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas.Add(PR_charaRootArry[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry[i]._data = null;
                    }
                    break;

                case (2):

                    if (PlayerPrefs.GetString("SCI2") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI2").ToULong();
                        PR_charaRootArry[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas.Add(PR_charaRootArry[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry[i]._data = null;
                    }
                    break;

                case (3):

                    if (PlayerPrefs.GetString("SCI3") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI3").ToULong();
                        PR_charaRootArry[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas.Add(PR_charaRootArry[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry[i]._data = null;
                    }
                    break;

                case (4):

                    if (PlayerPrefs.GetString("SCI4") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI4").ToULong();
                        PR_charaRootArry[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas.Add(PR_charaRootArry[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry[i]._data = null;
                    }
                    break;
            }

        }

        // The second saved group follows the same pattern with keys ending in "b": "SCIb" for slot
        // 0 and "SCI1b" to "SCI4b" for slots 1–4. It fills PR_charaRootArry2 and _SaveCharas2.
        _SaveCharas2 = new List<TChara>();

        for (var i = 0; i < 5; i++)
        {
            switch (i)
            {
                case (0):
                    if (PlayerPrefs.GetString("SCIb") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCIb").ToULong();
                        PR_charaRootArry2[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);
                        _SaveCharas2.Add(PR_charaRootArry2[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry2[i]._data = null;
                    }
                    break;

                case (1):

                    if (PlayerPrefs.GetString("SCI1b") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI1b").ToULong();
                        PR_charaRootArry2[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas2.Add(PR_charaRootArry2[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry2[i]._data = null;
                    }
                    break;

                case (2):

                    if (PlayerPrefs.GetString("SCI2b") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI2b").ToULong();
                        PR_charaRootArry2[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas2.Add(PR_charaRootArry2[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry2[i]._data = null;
                    }
                    break;

                case (3):

                    if (PlayerPrefs.GetString("SCI3b") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI3b").ToULong();
                        PR_charaRootArry2[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas2.Add(PR_charaRootArry2[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry2[i]._data = null;
                    }
                    break;

                case (4):

                    if (PlayerPrefs.GetString("SCI4b") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI4b").ToULong();
                        PR_charaRootArry2[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas2.Add(PR_charaRootArry2[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry2[i]._data = null;
                    }
                    break;
            }

        }

        // The third group uses keys ending in "c" and fills PR_charaRootArry3 and _SaveCharas3.
        // Slots marked "null" are cleared and are not added to the list.
        _SaveCharas3 = new List<TChara>();

        for (var i = 0; i < 5; i++)
        {
            switch (i)
            {
                case (0):
                    if (PlayerPrefs.GetString("SCIc") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCIc").ToULong();
                        PR_charaRootArry3[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);
                        _SaveCharas3.Add(PR_charaRootArry3[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry3[i]._data = null;
                    }
                    break;

                case (1):

                    if (PlayerPrefs.GetString("SCI1c") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI1c").ToULong();
                        PR_charaRootArry3[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas3.Add(PR_charaRootArry3[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry3[i]._data = null;
                    }
                    break;

                case (2):

                    if (PlayerPrefs.GetString("SCI2c") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI2c").ToULong();
                        PR_charaRootArry3[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas3.Add(PR_charaRootArry3[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry3[i]._data = null;
                    }
                    break;

                case (3):

                    if (PlayerPrefs.GetString("SCI3c") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI3c").ToULong();
                        PR_charaRootArry3[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas3.Add(PR_charaRootArry3[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry3[i]._data = null;
                    }
                    break;

                case (4):

                    if (PlayerPrefs.GetString("SCI4c") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI4c").ToULong();
                        PR_charaRootArry3[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas3.Add(PR_charaRootArry3[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry3[i]._data = null;
                    }
                    break;
            }

        }

        // The fourth group uses keys ending in "d" and fills PR_charaRootArry4 and _SaveCharas4.
        // It handles unmatched uIds and "null" slots the same way as the first group.
        _SaveCharas4 = new List<TChara>();

        for (var i = 0; i < 5; i++)
        {
            switch (i)
            {
                case (0):
                    if (PlayerPrefs.GetString("SCId") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCId").ToULong();
                        PR_charaRootArry4[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);
                        _SaveCharas4.Add(PR_charaRootArry4[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry4[i]._data = null;
                    }
                    break;

                case (1):

                    if (PlayerPrefs.GetString("SCI1d") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI1d").ToULong();
                        PR_charaRootArry4[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas4.Add(PR_charaRootArry4[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry4[i]._data = null;
                    }
                    break;

                case (2):

                    if (PlayerPrefs.GetString("SCI2d") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI2d").ToULong();
                        PR_charaRootArry4[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas4.Add(PR_charaRootArry4[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry4[i]._data = null;
                    }
                    break;

                case (3):

                    if (PlayerPrefs.GetString("SCI3d") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI3d").ToULong();
                        PR_charaRootArry4[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas4.Add(PR_charaRootArry4[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry4[i]._data = null;
                    }
                    break;

                case (4):

                    if (PlayerPrefs.GetString("SCI4d") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI4d").ToULong();
                        PR_charaRootArry4[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas4.Add(PR_charaRootArry4[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry4[i]._data = null;
                    }
                    break;
            }

        }

        // The fifth group uses keys ending in "e" and fills PR_charaRootArry5 and _SaveCharas5.
        // Each list holds at most five entries, one for each slot whose key is not "null".
        _SaveCharas5 = new List<TChara>();

        for (var i = 0; i < 5; i++)
        {
            switch (i)
            {
                case (0):
                    if (PlayerPrefs.GetString("SCIe") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCIe").ToULong();
                        PR_charaRootArry5[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);
                        _SaveCharas5.Add(PR_charaRootArry5[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry5[i]._data = null;
                    }
                    break;

                case (1):

                    if (PlayerPrefs.GetString("SCI1e") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI1e").ToULong();
                        PR_charaRootArry5[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas5.Add(PR_charaRootArry5[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry5[i]._data = null;
                    }
                    break;

                case (2):

                    if (PlayerPrefs.GetString("SCI2e") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI2e").ToULong();
                        PR_charaRootArry5[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas5.Add(PR_charaRootArry5[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry5[i]._data = null;
                    }
                    break;

                case (3):

                    if (PlayerPrefs.GetString("SCI3e") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI3e").ToULong();
                        PR_charaRootArry5[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas5.Add(PR_charaRootArry5[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry5[i]._data = null;
                    }
                    break;

                case (4):

                    if (PlayerPrefs.GetString("SCI4e") != "null")
                    {
                        var uid = PlayerPrefs.GetString("SCI4e").ToULong();
                        PR_charaRootArry5[i]._data = Player.Instance.Charas.Find(a => a.uId == uid);

                        _SaveCharas5.Add(PR_charaRootArry5[i]._data);
                    }
                    else
                    {
                        PR_charaRootArry5[i]._data = null;
                    }
                    break;
            }

        }
    }
}
