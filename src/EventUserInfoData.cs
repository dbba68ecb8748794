/// <summary>
/// The player in an event as the server reports it: points, rank, ranking tier, event items held.
/// </summary>
public class EventUserInfoData
{
    public int totalPoint;
    public int ranking;
    public int rankingId;
    public int mnyEventItem;
}
