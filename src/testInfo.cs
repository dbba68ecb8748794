/// <summary>
/// A test user entry (id, level, name) that ProflileInfo shows.
/// </summary>
public class testInfo
{
	public int id;
	public int level;
	public string name;
}
