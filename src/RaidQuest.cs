/// <summary>
/// Raid quests.
/// </summary>
public class RaidQuest
{
    /// <summary>
    /// A raid as the server reports it: who asked for help with it.
    /// </summary>
    public class RaidData
    {
        public TUser requester;
    }
}
