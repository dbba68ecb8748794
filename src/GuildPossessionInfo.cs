/// <summary>
/// An area a guild holds, and for how many weeks.
/// </summary>
public class GuildPossessionInfo
{
    public int area_id;
    public int weeks;
}
