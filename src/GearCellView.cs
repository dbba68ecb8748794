using DB.Master;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A gear's cell in the gear list: a master gear in the factory modes, an owned gear (or an empty
/// garage slot) in the others. Tapping it chooses the gear. tutorialflag is set while the gear
/// tutorial runs.
/// </summary>
public class GearCellView : EnhancedScrollerCellView
{
    public static bool tutorialflag;

    [SerializeField]
    private Text _TxtName;

    [SerializeField]
    private Button _BtnSelect;

    public m_gear _MGear;

    public TGear _TGear;

    private GearListPopupContents.Mode _Mode;

    public void SetGear(m_gear aMGear, GearListPopupContents.Mode aMode)
    {
        _Mode = aMode;
        _TGear = null;
        _MGear = aMGear;
        _TxtName.text = aMGear.name + aMGear.sub_name;
        _BtnSelect.SetOnClick(null, _ => OnSelect());
    }

    /// <summary>
    /// A null gear is an empty garage slot.
    /// </summary>
    public void SetGear(TGear aTGear, GearListPopupContents.Mode aMode)
    {
        _Mode = aMode;
        _TGear = aTGear;
        _MGear = aTGear != null ? aTGear._mGear : null;
        _TxtName.text = aTGear != null ? _MGear.name + _MGear.sub_name : "空き";
        _BtnSelect.SetOnClick(null, _ => OnSelect());
    }

    /// <summary>
    /// The gear creation tutorial: a finger on this cell's button asks for the tap.
    /// </summary>
    public void SetGearData()
    {
        if (TutorialMan._runningIndividualTutorialType != TutorialMan.IndividualTutorialType.Garage)
        {
            return;
        }
        tutorialflag = true;
        var lMask = _BtnSelect.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        lMask.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Up, false, "このギアを選んでね。");
        lMask.m_isOverlay = true;
        lMask.MaskOn(() =>
        {
            tutorialflag = false;
            OnSelect();
        });
    }

    /// <summary>
    /// The factory shows the chosen master gear; the garage list opens the garage on the chosen
    /// gear.
    /// </summary>
    void OnSelect()
    {
        switch (_Mode)
        {
            case GearListPopupContents.Mode.factory_gear:
            case GearListPopupContents.Mode.factory_material:
            case GearListPopupContents.Mode.factory_parts:
                GearFactoryScenePresenter.i.SelectGear(_MGear);
                break;
            case GearListPopupContents.Mode.garage:
                if (_TGear != null)
                {
                    PopUpMan.CloseLast();
                    SingletonBehaviour<PopUpMan>.i.GearGaragePop(Player.Instance.Gears.IndexOf(_TGear));
                }
                break;
        }
    }
}
