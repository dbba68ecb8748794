/// <summary>
/// The ranking (grade) an event result is counted in.
/// </summary>
public class EventRankingData
{
    public int id;
    public string name;

    public EventRankingData(DB.Master.m_event_gvg_simuration_ranking aRanking)
    {
        id = aRanking.id;
        name = aRanking.name;
    }
}
