using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A ten-draw extra's popup content ("ItemShop/ExtraGachaItemNote"): the item and how many.
/// </summary>
public class GachaExtraItem : MonoBehaviour
{
    [SerializeField]
    Image _icon;
    [SerializeField]
    Text _name;
    [SerializeField]
    Text _count;

    public void SetItem(int aItemId, string aCount)
    {
        var item = MasterBase<DB.Master.m_item>.FindIgnoreNull(x => x.id == aItemId);
        _icon.sprite = SingletonBehaviour<ResourceMan>.i.GetItemSprite(aItemId);
        _name.text = item != null ? item.name : string.Empty;
        _count.text = "x" + aCount;
    }
}
