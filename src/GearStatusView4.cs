/*
 * A scroller cell that shows one gear across three tab panels: labeled total stats with character
 * icons, larger character icons, and part icons. OnEnable subscribes SetData to OnSetObjData,
 * SetData fills every tab at once, and ChangeTab only switches which panel is active. Clicking the
 * gear button pushes the gear through OnClicData.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GearStatusView4 : EnhancedNode
{

    [SerializeField]
    Image imgGear;

    [Header("Tab1")]
    [SerializeField]
    GameObject objTab1;

    [SerializeField]
    Image[] imgCharas;


    [SerializeField]
    Button btnGear;


    [SerializeField]
    Text txtHp;

    [SerializeField]
    Text txtAtk;

    [SerializeField]
    Text txtDef;

    [SerializeField]
    Text txtDex;

    [SerializeField]
    Text txtLuck;

    [SerializeField]
    Text txtSkillCharge;

    [Header("Tab2")]
    public GameObject objTab2;

    public Image[] imgCharasMidle;


    [Header("Tab3")]
    public GameObject objTab3;

    public Image[] imgParts;


    int m_currentTabnum;

    IDisposable m_setDataSubscription;

    void OnEnable()
    {
        // The old subscription is disposed before resubscribing, because OnEnable runs on each
        // activation.
        if (m_setDataSubscription != null)
        {
            m_setDataSubscription.Dispose();
        }
        m_setDataSubscription = OnSetObjData.Subscribe(obj =>
        {
            if (obj != null)
            {
                var gear = (TGear)obj;
                SetData(gear);
            }
        }).AddTo(this);
    }

    public void SetData(TGear gear)
    {
        txtHp.text = "Hp:" + gear._totalHp.ToString();
        txtAtk.text = "攻撃力:" + gear._totalAttack.ToString();
        txtDef.text = "防御力:" + gear._totalDefense.ToString();
        txtLuck.text = "運:" + gear._totalLuck.ToString();
        txtDex.text = "機動力:" + gear._totalMobility.ToString();
        txtSkillCharge.text = "支援力:" + gear._totalConversion.ToString();

        SingletonBehaviour<ResourceMan>.i.SetGearIcon(gear._mGear, imgGear);

        // Each occupied character slot fills both the tab 1 and tab 2 icon arrays, so both need at
        // least MAX_CHARA entries.
        for (int i = 0; i < Def.Define.MAX_CHARA; i++)
        {
            if (gear.GetAttachedChara(i) != null)
            {
                imgCharas[i].gameObject.SetActive(true);
                imgCharasMidle[i].gameObject.SetActive(true);
                SingletonBehaviour<ResourceMan>.i.SetCharaIcon(gear.GetAttachedChara(i).Id, imgCharas[i]);
                SingletonBehaviour<ResourceMan>.i.SetCharaIcon(gear.GetAttachedChara(i).Id, imgCharasMidle[i],true);
            }
            else
            {
                imgCharas[i].gameObject.SetActive(false);
                imgCharasMidle[i].gameObject.SetActive(false);
            }
        }

        // Indexes AttachPartsEx by slot, from 0 to MAX_PARTS-1. The icon is chosen from the gear
        // master and the slot index, not from the attached part itself.
        for (int i = 0; i < Def.Define.MAX_PARTS; i++)
        {
            if (gear.AttachPartsEx[i] != null)
            {
                imgParts[i].gameObject.SetActive(true);
                SingletonBehaviour<ResourceMan>.i.SetGearPartsIcon(gear._mGear, i, 1, imgParts[i]);
            }
            else
            {
                imgParts[i].gameObject.SetActive(false);
            }
        }


        btnGear.SetOnClickNoTween(null,_=>
        {
            OnClicData.OnNext(gear);
        });

    }

    public void ChangeTab(int num)
    {
        // m_currentTabnum starts at 0, so a first ChangeTab(0) returns here without touching the
        // panels. The panels then keep their starting state as set in the scene.
        if (m_currentTabnum == num)
        {
            return;
        }
        // Numbers other than 0, 1 and 2 change no panel, but they are still recorded as the
        // current tab.
        switch (num)
        {
            case 0:
                objTab1.SetActive(true);
                objTab2.SetActive(false);
                objTab3.SetActive(false);
                break;
            case 1:
                objTab1.SetActive(false);
                objTab2.SetActive(true);
                objTab3.SetActive(false);
                break;
            case 2:
                objTab1.SetActive(false);
                objTab2.SetActive(false);
                objTab3.SetActive(true);
                break;
        }
        m_currentTabnum = num;
    }

}
