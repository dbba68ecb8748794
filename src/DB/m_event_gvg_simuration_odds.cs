/*
 * Row type for a MasterBase table. It gives an odds_percentage for a day_of_week and an hour
 * range, and links to an event by id.
 */
namespace DB
{
    namespace Master
    {
        public class m_event_gvg_simuration_odds : MasterBase<m_event_gvg_simuration_odds>
        {
            public int id;
            public int day_of_week;
            public int hour_start;
            public int hour_end;
            public int odds_percentage;
            public int event_gvg_simuration_event_id;
            public string enabled_from;
            public string enabled_to;
        }
    }
}
