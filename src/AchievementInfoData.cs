/*
 * Holds one achievement's progress counts and done/received flags, and looks up its master row by
 * id and its detail rows by filtering all details on that id.
 */
using System.Collections.Generic;
using System.Linq;
using DB.Master;

public class AchievementInfoData
{
    public int id;
    public int count;
    public int max_count;
    public bool is_done;
    public bool is_receive;
    public DB.Master.m_achievement Master { get { return MasterBase<DB.Master.m_achievement>.Instance.ById(id); } }
    public List<DB.Master.m_achievement_detail> Detail { get { return MasterBase<DB.Master.m_achievement_detail>.GetAll(false).Where(x => x.achievement_id == id).ToList(); } }
}
