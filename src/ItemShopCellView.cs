using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One goods line of the store popup (PopUpItemShop): name, description, price, image and the buy
/// button.
/// </summary>
public class ItemShopCellView : MonoBehaviour
{
	public Text _name;
	public Text _description;
	public Text _price;
	public Image _image;
	public ButtonInstantiater btnbuy;
}
