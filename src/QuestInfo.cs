/// <summary>
/// A quest's state as the server reports it.
/// </summary>
public class QuestInfo
{
    public int id;
    public bool is_cleared;
    public RaidQuest.RaidData raidData;
}
