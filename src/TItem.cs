/// <summary>
/// An item the player holds: m_item id and count.
/// </summary>
public class TItem : BaseData
{
}
