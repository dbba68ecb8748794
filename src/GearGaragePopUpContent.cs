using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The gear garage popup (PopUpMan.GearGaragePop): one of the player's gears at a time, its stats
/// and its seven part slots. Tapping a slot offers the player's free parts of that type; the
/// changes stay on a working copy until save, which assembles the gear on the server and fires
/// _onChangeGear with the saved gear. The crew button opens the crew list on the gear's seats.
/// </summary>
public class GearGaragePopUpContent : MonoBehaviour
{
    public static GearGaragePopUpContent i;

    public Action<TGear> _onChangeGear;

    public Button _btnCharaChange;

    [SerializeField] Text _TxtGearName;
    [SerializeField] GearStatusView4 _GearStatusView;
    [SerializeField] PartsCell[] _PartsCellArr;
    [SerializeField] Button[] _BtnPartsArr;
    [SerializeField] Button _BtnSave;
    [SerializeField] Button _BtnPrev;
    [SerializeField] Button _BtnNext;
    public Button _BtnClose;
    [SerializeField] GearGaragePopUpTutorialManager m_tutorial;

    int _GearIndex;
    TGear _TGear;
    TGear _Edit;

    void Awake()
    {
        i = this;
    }

    void Start()
    {
        for (int lLoop = 0; lLoop < _BtnPartsArr.Length; lLoop++)
        {
            _BtnPartsArr[lLoop].SetOnClick(lLoop, a => ChooseParts((int)a));
        }
        _BtnSave.SetOnClick(null, _ => Save());
        _BtnPrev.SetOnClick(null, _ => Show(_GearIndex - 1));
        _BtnNext.SetOnClick(null, _ => Show(_GearIndex + 1));
        _BtnClose.SetOnClick(null, _ => PopUpMan.CloseLast());
        _btnCharaChange.SetOnClick(null, _ => ChangeChara());
        m_tutorial.TutorialAction();
    }

    /// <summary>
    /// Opens the crew list on this gear's five seats; once it has closed, the gear shows again.
    /// </summary>
    void ChangeChara()
    {
        PlayerPrefs.SetInt("_GarageCharaPop", 1);
        PlayerPrefs.SetInt("Gearnam", _GearIndex);
        PlayerPrefs.Save();
        SingletonBehaviour<PopUpMan>.i.ShowCharaList(CharaListPopUpContents.Mode.Gear)._OnCloseDone = () =>
        {
            PlayerPrefs.SetInt("_GarageCharaPop", 0);
            PlayerPrefs.Save();
            Show(_GearIndex);
        };
    }

    public void Init(int aGearIndex)
    {
        Show(aGearIndex);
    }

    /// <summary>
    /// Shows the gear at aGearIndex (counted round the player's gears) on a fresh working copy.
    /// </summary>
    void Show(int aGearIndex)
    {
        int lCount = Player.Instance.Gears.Count;
        if (lCount == 0)
        {
            return;
        }
        _GearIndex = (aGearIndex % lCount + lCount) % lCount;
        _TGear = Player.Instance.Gears[_GearIndex];
        _Edit = (TGear)_TGear.Clone();
        _Edit.AttachPartsEx = new Dictionary<int, TParts>(_TGear.AttachPartsEx);
        UpdateUI();
    }

    void UpdateUI()
    {
        _TxtGearName.text = _Edit._mGear.name + _Edit._mGear.sub_name;
        _GearStatusView.SetData(_Edit);
        for (int lLoop = 0; lLoop < _PartsCellArr.Length; lLoop++)
        {
            _PartsCellArr[lLoop]._partsType = (Def.Enum.PartsType)lLoop;
            _PartsCellArr[lLoop].SetParts(_Edit.AttachPartsEx[lLoop]);
        }
    }

    /// <summary>
    /// The player's free parts of this gear and slot type; the chosen one goes in the slot.
    /// </summary>
    void ChooseParts(int aSlot)
    {
        List<TParts> lFree = Player.Instance.Parts.FindAll(a => a._mParts.gear_id == _Edit.Id
            && a._mParts.gear_parts_type == aSlot && !a._isEquipped && !a.IsBazaar);
        if (lFree.Count == 0)
        {
            SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, "交換できるパーツがありません。");
            return;
        }
        string[] lLabels = lFree.ConvertAll(a => a._mParts._partsTypeName + " Lv" + (a.Spec - a._mParts._evaluation) + " HP" + a.HpIncludeHqBonus + " 攻撃" + a.AttackIncludeHqBonus).ToArray();
        SingletonBehaviour<PopUpMan>.i.ShowSingleSelection("パーツ交換", lLabels, lIndex =>
        {
            _Edit.AttachPartsEx[aSlot] = lFree[lIndex];
            UpdateUI();
        }, -1);
    }

    void Save()
    {
        _Edit.ApplyAssenble(uid =>
        {
            Show(_GearIndex);
            if (_onChangeGear != null)
            {
                _onChangeGear(_TGear);
            }
            SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, "ギアを保存しました。");
        });
    }
}
