/// <summary>
/// A master id with a quantity (a present's parts and crews; the base of TItem and TMaterial).
/// </summary>
public class BaseData
{
    public int Id;
    public int Count;
}
