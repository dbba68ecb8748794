using System;
using DB.Master;
using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One goods row of the shop: icon, name, unit price and the purchases left; its buy button hands
/// the item and its history to buy (ShopScenePresenter opens BuyPopUp from there).
/// </summary>
public class ShopCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private Image _imgIcon;
    [SerializeField]
    private Text _txtName;
    [SerializeField]
    private Text _txtPrice;
    [SerializeField]
    private Text _txtLimitCount;
    [SerializeField]
    private Button _btnBuy;

    public Action<m_shop_item, ShopHistory> buy;

    public void SetData(m_shop_item data, ShopHistory shopHistory)
    {
        _imgIcon.sprite = ResourceMan.i.GetIconSprite(data.icon_url);
        _txtName.text = data.name;
        _txtPrice.text = data.quantity.ToString();
        int left = data.limit_count - (shopHistory != null ? shopHistory.count : 0);
        _txtLimitCount.text = data.limit_count != 0 ? left + "/" + data.limit_count : string.Empty;
        // A limited item bought up to its limit can no longer be bought.
        _btnBuy.interactable = data.limit_count == 0 || left > 0;
        _btnBuy.SetOnClick(null, _ =>
        {
            if (buy != null)
            {
                buy(data, shopHistory);
            }
        });
    }
}
