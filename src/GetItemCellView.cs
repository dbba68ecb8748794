/*
 * Fills one reward row of a shop item with its icon, name and quantity, chosen by possession type.
 * The icon is re-enabled on every call because the EventPoint case disables it, and reused cells
 * must not keep that state.
 */
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using System.Text;
using DB.Master;

public class GetItemCellView : EnhancedScrollerCellView
{
	[SerializeField]
	private Image _imgIcon;
    [SerializeField]
    private Text _txtName;
    [SerializeField]
    private Text _txtQuantity;

    private StringBuilder _sb = new StringBuilder();

    public void SetData(DB.Master.m_shop_item_detail data)
    {
        // Quantity is set before the switch so the gold case can append its suffix.
        _txtQuantity.text = data.quantity.ToString();
        _imgIcon.enabled = true;

        switch ((Def.Enum.PossessionType)data.possession_type)
        {
            case Def.Enum.PossessionType.Money:
                // Money with id 0 is gold, shown with a G suffix; any other money id uses the
                // stone sprite and name.
                if(data.possession_id == 0)
                {
                    _sb.Length = 0;
                    _txtQuantity.text += "G";
                    _imgIcon.sprite = ResourceMan.i.GetCoinSprite();
                    _sb.Length = 0;
                    _txtName.text = "ゴールド";
                }
                else
                {
                    _imgIcon.sprite = ResourceMan.i.GetStoneSprite(0);
                    _txtName.text = "神光石";
                }
                break;
            case Def.Enum.PossessionType.Item:
                _imgIcon.sprite = ResourceMan.i.GetItemSprite(data.possession_id);
                _txtName.text = MasterBase<DB.Master.m_item>.Instance.ById(data.possession_id).name.ToString();
                break;
            case Def.Enum.PossessionType.Material:
                DB.Master.m_material material = MasterBase<DB.Master.m_material>.Find(x => x.id == data.possession_id);
                _imgIcon.sprite = ResourceMan.i.GetMaerialCategorySprite(material.category);
                _txtName.text = material.name.ToString();
                break;
            case Def.Enum.PossessionType.Gear:
                DB.Master.m_gear item = MasterBase<DB.Master.m_gear>.Find(x => x.id == data.possession_id);
                ResourceMan.i.SetGearIcon(item, _imgIcon);
                _txtName.text = item.ToString();
                break;
            case Def.Enum.PossessionType.GearParts:
                DB.Master.m_gear_parts partsItem = MasterBase<DB.Master.m_gear_parts>.Find(x => x.id == data.possession_id);
                ResourceMan.i.SetGearPartsIcon(partsItem, _imgIcon);
                _txtName.text = partsItem._fullName2Line.ToString();
                break;
            case Def.Enum.PossessionType.Character:
				DB.Master.m_character charaItem = MasterBase<DB.Master.m_character>.Find(x => x.id == data.possession_id);
				ResourceMan.i.SetSmallCharaIcon(charaItem.id,_imgIcon);
				_txtName.text = charaItem.name.ToString();
				break;
            // EventPoint hides the icon and clears the name, so a reused cell shows nothing from the
            // previous row.
            case Def.Enum.PossessionType.EventPoint:
                _imgIcon.enabled = false;
                _txtName.text = string.Empty;
                break;
        }
    }
}
