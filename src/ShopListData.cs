/// <summary>
/// A goods line of the item or exchange store (PopUpItemShop): a billing item's fields, or a shop
/// item's with the possession it costs and the count bought at once.
/// </summary>
public class ShopListData
{
	public int id;
	public string _name;
	public string description;
	public int price;
	public int disp_order;
	public int shop_type;
	public int purchase_limit_count;
	public int purchase_limit_reset_type;
	public string ios_product_id;
	public string android_product_id;
	public int event_id;
	public string banner_url;
	public string product_name;
	public int possession_id;
	public int quantity;

	public ShopListData(int aId, string aName, string aDescription, int aPrice, int aDispOrder, int aShopType, int aPurchaseLimitCount, int aPurchaseLimitResetType, string aIosProductId, string aAndroidProductId, int aEventId, string aBannerUrl, string aProductName)
	{
		id = aId;
		_name = aName;
		description = aDescription;
		price = aPrice;
		disp_order = aDispOrder;
		shop_type = aShopType;
		purchase_limit_count = aPurchaseLimitCount;
		purchase_limit_reset_type = aPurchaseLimitResetType;
		ios_product_id = aIosProductId;
		android_product_id = aAndroidProductId;
		event_id = aEventId;
		banner_url = aBannerUrl;
		product_name = aProductName;
	}
}
