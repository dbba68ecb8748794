/*
 * Shows the selected gear in the factory UI and wires its production and icon buttons. Start
 * checks every frame whether m_gear_ differs from m_gear_main_, so assigning m_gear_ from
 * elsewhere is enough to trigger a refresh. ChangUI then copies m_gear_ into m_gear_main_, so each
 * change refreshes once. SetGearIconButton opens the detail panel and installs two click handlers.
 * PatsStatus toggles the seven part slots.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

public class GearUIManagment : MonoBehaviour
{
    public DB.Master.m_gear m_gear_main_;

    public DB.Master.m_gear m_gear_;

    [SerializeField]
    private Image gear_image_;

    [SerializeField]
    private Text gear_name_;

    [SerializeField]
    private Image gear_type_;

    [SerializeField]
    private UISysMGearRarity ui_sys_mgear_rarity_;

    [SerializeField]
    private Button button_gear_icon_;

    [SerializeField]
    private Button button_production_;

    [SerializeField]
    private GearCellView gearcellview;

    [SerializeField]
    private Image[] icon_image_;

    [SerializeField]
    private GameObject gear_name_obj_;

    bool gear_start_view_;

    public UISysMPartsTypeImage[] ui_sys_m_parts_type_image_;

    [SerializeField]
    private GameObject gearfactory_;

    public void Start()
    {
        this.UpdateAsObservable().Where(_ => m_gear_main_ != m_gear_).Subscribe(_ =>
        {
            ChangUI();
        });

        // The tutorial step is scheduled 1.5 s after start unless the gearfactory pref equals 1.
        // OnDestroy writes 0 to that pref.
        if (PlayerPrefs.GetInt("gearfactory") != 1)
        {
            Invoke("CreatGearCellView", 1.5f);
        }
    }

    public void OnDestroy()
    {
        PlayerPrefs.SetInt("gearfactory",0);
        PlayerPrefs.Save();
    }

    //ギアクリエイトチュートリアル。ギアの使用クリックを促す
    public void CreatGearCellView()
    {
        // Finds the active clone by its instance name, then reveals the name object and lets the
        // cell fill its gear data.
        gearcellview = GameObject.Find("GearCellView(Clone)").GetComponent<GearCellView>();
        gear_name_obj_.SetActive(true);
        gearcellview.SetGearData();
    }

    public void ChangUI()
    {
        ResourceMan.i.SetGearIcon(m_gear_, gear_image_);
        // Name and sub name are joined with no separator.
        gear_name_.text = m_gear_.name + m_gear_.sub_name;
        gear_type_.sprite = ResourceMan.i.GetAttributeStyleIconSprite(m_gear_.battle_style, m_gear_.attribute);

        m_gear_main_ = m_gear_;
        SetGearIconButton();
    }

    public void SetGearIconButton()
    {
        // The current scroller position is passed along with the gear when opening the detail
        // panel.
        GearFactoryScenePresenter.i.SetGearDetailPanel(m_gear_, GearListPopupContents.i._scroller.NormalizedScrollPosition);
        button_production_.SetOnClick(null, _ =>
        {
            {
                // When the gear cannot be built, the reasons are joined into one confirmation
                // popup. With both parts and gold missing, the parts line comes first, followed by
                // \r\n and the gold line.
                if (!m_gear_main_._canCreateGear)
                {
                    var message = string.Empty;
                    if (!m_gear_main_._haveAllParts)
                    {
                        message = "パーツが足りません。\n7つのパーツをそろえてください。";
                    }
                    if (!m_gear_main_._haveRequiredGold)
                    {
                        if (!message.IsNullOrEmpty())
                            message += "\r\n";
                        message += "ゴールドが足りません。";
                    }

                    //ションポップ
                    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", message, "確認", (pop) =>
                    {
                        pop.Close();
                    }, closeButtonCallback: null);

                }
                else if (Player.Instance.Coin.Value >= (ulong)m_gear_main_._assemblyPriceIncludeDiscount)
                {
                    // The garage counts as full once the owned gear count reaches capacity. The
                    // popup offers a push to the BaseTown scene or a plain close.
                    if (Player.Instance.Gears.Count >= Player.Instance._gearCapcity)
                    {

                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "ガレージがいっぱいです。\nドームのギアガレージをアップグレード\nしてください。"
                        , "ドームへ移動する", (pop) =>
                        {
                            SceneMan.Push(name: "BaseTown", isAnimation: true, isSupressBGM: true);
                            pop.Close();
                        }, "いいえ", (pop) =>
                        {
                            pop.Close();
                        });
                    }
                    else
                    {
                        // Resets selection and merge-feed flags on every owned part before the
                        // production panel opens.
                        for (int i = 0; i < Player.Instance.Parts.Count; i++)
                        { //ここにパーツマージの際の処理も
                            Player.Instance.Parts[i]._isSelected = -1;
                            Player.Instance.Parts[i]._IsPartsMergeFeedHave = false;
                        }

                        GearFactoryScenePresenter.i.SetProductionPanel(m_gear_main_, GearListPopupContents.i._scroller.NormalizedScrollPosition);
                        // Closes the most recent popup after the production panel is set up.
                        PopUpMan.CloseLast(); //一個前のポップを終わらせる記述
                    }
                }
                else
                {
                    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "ゴールドが足りません。", "確認", (pop) =>
                    {
                        pop.Close();
                    }, closeButtonCallback: null);
                }

                // Runs after every branch, including the popup branches. It makes the part buttons
                // interactable, hides each slot's eighth child, and hides a child reached by a
                // fixed index path under GearFactory.
                PatsStatus(true, false);
                gearfactory_ = GameObject.Find("GearFactory");
                gearfactory_.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(3).gameObject.SetActive(false);
            }
        });

        // Mirror of the production tail: closes the last popup, makes the part buttons
        // non-interactable, and shows the eighth children and the GearFactory child again.
        button_gear_icon_.SetOnClick(null, _ =>
        {
            PopUpMan.CloseLast(); //一個前のポップを終わらせる記述。画面の背面改を押したら終わらせる。

            GearFactoryScenePresenter.i.autobutton(m_gear_main_);
            PatsStatus(false, true);
            gearfactory_ = GameObject.Find("GearFactory");
            gearfactory_.transform.GetChild(0).GetChild(0).GetChild(0).GetChild(3).gameObject.SetActive(true);

        });
    }

    public void PutOutGearPopUP()
    {
        PopUpMan.CloseLast();
    }

    //控えギア情報から呼び出す、パーツのステータス。Falseにするとパーツ操作出来なくなる
    public void PatsStatus(bool status_button, bool versionbutton)
    {
        // PartsStatus needs at least seven children. Each one's first child must hold a Button and
        // have at least eight children, because index 7 is the one toggled.
        var partsStatus = GameObject.Find("PartsStatus");

        for (int i = 0; i < 7; i++)
        {
            partsStatus.transform.GetChild(i).GetChild(0).GetComponent<Button>().interactable = status_button;

            partsStatus.transform.GetChild(i).GetChild(0).GetChild(7).gameObject.SetActive(versionbutton);
        }
    }

}
