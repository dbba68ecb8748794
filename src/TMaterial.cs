/// <summary>
/// A material the player holds: m_material id and count.
/// </summary>
public class TMaterial : BaseData
{
}
