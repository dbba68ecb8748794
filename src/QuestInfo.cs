/// <summary>
/// A quest's state as the server reports it (GameApi.QuestClearlist): cleared, its three missions,
/// the best clear time in seconds.
/// </summary>
public class QuestInfo
{
    public int id;
    public bool is_cleared;
    public RaidQuest.RaidData raidData;
    /// <summary>
    /// The raid whose reward is waiting (0: none), and whether it was won.
    /// </summary>
    public int raid_reward_id;
    public bool raid_is_reward;
    public bool[] mission_clear = new bool[3];
    public int current_clear_time;

    public bool GetMissionClearAtIndex(int aIndex)
    {
        return aIndex < mission_clear.Length && mission_clear[aIndex];
    }

    /// <summary>
    /// How many of the missions are cleared (the stars on the area map).
    /// </summary>
    public int GetMissionProgress()
    {
        int count = 0;
        foreach (bool clear in mission_clear)
        {
            if (clear) count++;
        }
        return count;
    }
}
