using DB.Master;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The store's purchase confirmation content: the goods (an item, or a billing item) and a
/// message.
/// </summary>
public class ItemPopupContent : MonoBehaviour
{
	[SerializeField] private Image _image;
	[SerializeField] private Text _name;
	[SerializeField] private Text _message;

	public void SetItem(int aItemId, string aMessage)
	{
		_image.sprite = ResourceMan.i.GetItemSprite(aItemId);
		_name.text = MasterBase<m_item>.Instance.ById(aItemId).name;
		_message.text = aMessage;
	}

	public void SetBillingItem(int aBillingItemId, string aMessage)
	{
		var item = MasterBase<m_billing_shop_item>.Instance.ById(aBillingItemId);
		_image.sprite = ResourceMan.i.GetIconSprite(item.icon_url);
		_name.text = item.name;
		_message.text = aMessage;
	}
}
