/*
 * A scroller cell that shows one gear: its icon, attached character icons, total stats and
 * per-part upgrade levels. An arrow button swaps the stats panel for the parts panel. OnEnable
 * subscribes SetData to OnSetObjData, so setting a TGear as NodeObjInfo redraws the cell.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;

public class GearStatusView : EnhancedNode
{
    [SerializeField]
    Image imgGear;

    [SerializeField]
    Image imgAttribute;

    [SerializeField]
    Button ImgArrow;

    [SerializeField]
    Image[] imgCharas;

    [SerializeField]
    Text txtGearName;

    [SerializeField]
    Text txtHp;

    [SerializeField]
    Text txtSkillPower;

    [SerializeField]
    Text txtDeffence;

    [SerializeField]
    Text txtLucky;

    [SerializeField]
    Text[] txtPeats;

    [SerializeField]
    GameObject goStatus;

    [SerializeField]
    GameObject goPeats;



    IDisposable m_setDataSubscription;

    void OnEnable()
    {
        // OnEnable runs on every activation, so the previous subscription is disposed first.
        // Otherwise each enable would add one more SetData call per data update.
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
        SingletonBehaviour<ResourceMan>.i.SetGearIcon(gear._mGear, imgGear);

        // Checks slots 0 to MAX_CHARA-1, so imgCharas needs at least that many entries. Empty
        // slots hide their icon.
        for (int i = 0; i < Def.Define.MAX_CHARA; i++)
        {
            if (gear.GetAttachedChara(i) != null)
            {
                imgCharas[i].gameObject.SetActive(true);
                SingletonBehaviour<ResourceMan>.i.SetCharaIcon(gear.GetAttachedChara(i).Id, imgCharas[i]);
            }
            else
            {
                imgCharas[i].gameObject.SetActive(false);
            }
        }

        txtGearName.text = gear._mGear.name;
        txtHp.text = gear._totalHp.ToString();
        txtSkillPower.text = gear._totalAttack.ToString();
        txtDeffence.text = gear._totalDefense.ToString();
        txtLucky.text = gear._totalLuck.ToString();

        // The texts are cleared first so that slots with no attached part stay blank when the cell
        // is reused.
        foreach (var txt in txtPeats)
        {
            txt.text = string.Empty;
        }

        foreach (var item in gear.AttachPartsEx)
        {
            var partsList = Player.Instance.Parts.Where(x => item.Value != null && x.uId == item.Value.uId).FirstOrDefault();
            if (partsList != null)
            {
                // The text slot is picked by the part's gear_parts_type, not by loop order. A part
                // at upgrade 3 of 10 shows "3/10".
                txtPeats[partsList._mParts.gear_parts_type].text = partsList.Upgrade + "/" + partsList.MaxUpgrade;
            }
        }

        ImgArrow.SetOnClick(null,_=>
        {
            // Whichever panel is active is closed first, and the other one is opened from the
            // close callback.
            if(goStatus.activeInHierarchy)
            {
                UIAnimation.Close(new List<RectTransform>() { goStatus.GetComponent<RectTransform>() }, () => {
                    UIAnimation.Open(new List<RectTransform>() { goPeats.GetComponent<RectTransform>() }, null);
                });
            }else
            {
                UIAnimation.Close(new List<RectTransform>() { goPeats.GetComponent<RectTransform>() }, () => {
                    UIAnimation.Open(new List<RectTransform>() { goStatus.GetComponent<RectTransform>() }, null);
                });
            }

        });
    }

}
