using System;
using System.Collections.Generic;
using DB.Master;
using UnityEngine;

/// <summary>
/// The gear factory (scene "GearFactory"). It opens the factory's gear list; a gear chosen there
/// goes to GearUIManagment, which shows its detail and opens the production panel. The panel
/// holds one PartsCell a part type; "おまかせ" fills them from the player's free parts and the
/// production button builds the gear from them (GearAssemble with no uid).
/// </summary>
public class GearFactoryScenePresenter : SceneBehaviour
{
    public static GearFactoryScenePresenter i;

    [SerializeField] GearFactoryTutorialManager m_tutorial;
    [SerializeField] GearUIManagment _GearUIManagment;
    [SerializeField] GearName _GearName;
    [SerializeField] GameObject _GoProductionPanel;
    [SerializeField] PartsCell[] _PartsCellArr;
    /// <summary>
    /// The frame of the seven slots, which GearUIManagment finds by this name.
    /// </summary>
    [SerializeField] GameObject PartsStatus;

    public ButtonInstantiater _BtnAutoPartsSelect;
    public ButtonInstantiater _BtnProduction;

    m_gear _ProductionGear;
    float _ScrollPos;

    public override string _uiName { get { return "ファクトリー"; } }
    public override bool _showSideMenu { get { return true; } }
    public override Action _onClickBack { get { return () => SceneMan.Push("HomeNew"); } }

    protected override void Awake()
    {
        base.Awake();
        i = this;
        _GoProductionPanel.SetActive(false);
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // The gear list and the parts factory (and what they opened) close with the scene.
        if (PopUpMan.i)
        {
            PopUpMan.CloseAll();
        }
    }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);
        _BtnAutoPartsSelect._button.SetOnClick(null, _ => AutoSelectParts());
        _BtnProduction._button.SetOnClick(null, _ => Produce());
        SingletonBehaviour<PopUpMan>.i.ShowGearList(GearListPopupContents.Mode.factory_gear, 0f);
        m_tutorial.TutorialAction();
    }

    /// <summary>
    /// The gear chosen in the list; GearUIManagment shows it on its next frame.
    /// </summary>
    public void SelectGear(m_gear aMGear)
    {
        _GearUIManagment.m_gear_ = aMGear;
    }

    /// <summary>
    /// The chosen gear's name and its part types (owned or not); aScrollPos is where the list
    /// stood.
    /// </summary>
    public void SetGearDetailPanel(m_gear aMGear, float aScrollPos)
    {
        _ScrollPos = aScrollPos;
        _GearName.SetGear(aMGear);
        List<m_gear_parts> lParts = aMGear._mGearExcludeCustomPartsList;
        var lImages = _GearUIManagment.ui_sys_m_parts_type_image_;
        for (int lLoop = 0; lLoop < lImages.Length && lLoop < lParts.Count; lLoop++)
        {
            lImages[lLoop]._data = lParts[lLoop];
        }
    }

    /// <summary>
    /// Opens the production panel of aMGear with its seven slots empty.
    /// </summary>
    public void SetProductionPanel(m_gear aMGear, float aScrollPos)
    {
        _ScrollPos = aScrollPos;
        _ProductionGear = aMGear;
        _GoProductionPanel.SetActive(true);
        for (int lLoop = 0; lLoop < _PartsCellArr.Length; lLoop++)
        {
            _PartsCellArr[lLoop]._partsType = (Def.Enum.PartsType)lLoop;
            _PartsCellArr[lLoop].SetParts(null);
        }
        m_tutorial.TutorialBeat();
    }

    /// <summary>
    /// The production panel of aMGear with the parts "おまかせ" picks (the gear icon's view).
    /// </summary>
    public void autobutton(m_gear aMGear)
    {
        SetProductionPanel(aMGear, _ScrollPos);
        AutoSelectParts();
    }

    /// <summary>
    /// Sets in each slot the player's free part of that type with the highest spec.
    /// </summary>
    void AutoSelectParts()
    {
        if (_ProductionGear == null)
        {
            return;
        }
        for (int lLoop = 0; lLoop < _PartsCellArr.Length; lLoop++)
        {
            PartsCell lCell = _PartsCellArr[lLoop];
            List<TParts> lFree = Player.Instance.Parts.FindAll(a => a._mParts.gear_id == _ProductionGear.id
                && a._mParts.gear_parts_type == (int)lCell._partsType && !a._isEquipped && !a.IsBazaar);
            lFree.Sort((a, b) => b._specIncludeHq.CompareTo(a._specIncludeHq));
            TParts lBest = lFree.Count > 0 ? lFree[0] : null;
            if (lBest != null)
            {
                lBest._isSelected = 1;
            }
            lCell.SetParts(lBest);
        }
        UpdateGearStatus();
    }

    /// <summary>
    /// Shows again what the slots hold (a part's variation may have changed).
    /// </summary>
    public void UpdateGearStatus()
    {
        for (int lLoop = 0; lLoop < _PartsCellArr.Length; lLoop++)
        {
            if (_PartsCellArr[lLoop]._MPartsRoot._data != null)
            {
                _PartsCellArr[lLoop]._MPartsRoot.UpdateUI();
            }
        }
    }

    /// <summary>
    /// Builds the gear from the seven parts set. The garage tutorial's gear is built from its
    /// seeded parts, paid by the guide.
    /// </summary>
    void Produce()
    {
        if (_ProductionGear == null)
        {
            return;
        }
        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Garage)
        {
            m_tutorial.Gear();
            _GoProductionPanel.SetActive(false);
            m_tutorial.TutorialCount();
            return;
        }
        var lUids = new List<ulong>();
        foreach (PartsCell lCell in _PartsCellArr)
        {
            if (lCell._tParts == null)
            {
                SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, "パーツが足りません。\n7つのパーツをそろえてください。");
                return;
            }
            lUids.Add(lCell._tParts.uId);
        }
        GameApi.GearAssemble(0, _ProductionGear.id, lUids, null, false, (ulong uid) =>
        {
            _GoProductionPanel.SetActive(false);
            Player.Instance.Parts.ForEach(a => a._isSelected = -1);
            SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, _ProductionGear.name + "を生産しました。");
            if (GearListPopupContents.i)
            {
                GearListPopupContents.i.Reload(_ScrollPos, null);
            }
        });
    }
}
