/*
 * Fills a gear name plate from a master gear row: the name text, an icon chosen by battle style
 * and attribute, and the rarity display.
 */
using UnityEngine;
using UnityEngine.UI;

public class GearName : MonoBehaviour
{
    private bool _Init = false;
    private Text _TxtName;
    private Image _TypeIcon;
    private UISysMGearRarity _Rarity;

    public void SetGear(DB.Master.m_gear aMGear)
    {
        // Child components are looked up on the first call and cached. The icon must be a direct
        // child named TypeIconImage.
        if (!_Init)
        {
            _TxtName = GetComponentInChildren<Text>();
            _TypeIcon = transform.Find("TypeIconImage").GetComponent<Image>();
            _Rarity = GetComponentInChildren<UISysMGearRarity>();
            _Init = true;
        }
        _TxtName.text = aMGear.name;
        _TypeIcon.sprite = ResourceMan.i.GetAttributeStyleIconSprite((Def.Enum.StyleType)aMGear.battle_style, (Def.Enum.Attribute)aMGear.attribute);
        _Rarity.SetRarity(aMGear.rarity);
    }
}
