/// <summary>
/// The part the bazaar is asked to look for (the parts factory's bazaar button sets it).
/// </summary>
public static class BazaarPerts
{
	public static DB.Master.m_gear_parts SearchPerts;
}
