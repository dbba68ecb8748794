/// <summary>
/// Holds one item id and how many times it was bought.
/// </summary>
public class ChargesItemInfoData
{
    public int item_id;     //種類ID
    public int purchase_num;    //購入回数
}
