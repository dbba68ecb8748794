// Stand-in for the game's server: the player's quests (cleared, missions, best time) and the areas
// they open, expeditions (cancel, return with rewards, shortcut).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public class QuestClear
    {
        public int id;
        public bool[] mission_clear = new bool[3];
        public int clear_time;
    }

    public partial class GameServer
    {
        static IEnumerable<int> UnlockIds(Dictionary<string, object> quest)
        {
            return Enumerable.Range(1, 5).Select(i => MasterData.Int(quest, "unlock_quest_id" + i)).Where(id => id != 0);
        }

        /// <summary>
        /// A quest is open when no quest opens it (the first of a chain), or a cleared quest lists
        /// it among the quests it opens (unlock_quest_id1..5).
        /// </summary>
        bool IsUnlocked(User u, Dictionary<string, object> quest, List<Dictionary<string, object>> all)
        {
            int id = MasterData.Int(quest, "id");
            var openers = all.Where(q => UnlockIds(q).Contains(id)).ToList();
            return openers.Count == 0 || openers.Any(q => u.quests.Exists(c => c.id == MasterData.Int(q, "id")));
        }

        /// <summary>
        /// The player's cleared quests and the open ones not cleared yet (clear_time -1), and the
        /// areas open to them: an area is open when one of its (non-event) quests is open.
        /// </summary>
        Dictionary<string, object> QuestClearList(User u, JObject body)
        {
            var all = Master.Rows("SELECT * FROM m_quest WHERE IFNULL(event_id, 0) = 0 ORDER BY id");
            var open = all.Where(q => IsUnlocked(u, q, all)).ToList();
            var infos = u.quests.ToList();
            infos.AddRange(open.Select(q => MasterData.Int(q, "id")).Where(id => !u.quests.Exists(c => c.id == id)).Select(id => new QuestClear { id = id, clear_time = -1 }));
            return new Dictionary<string, object>
            {
                { "quest_info", infos.OrderBy(q => q.id).Select(q => (object)new Dictionary<string, object>
                    {
                        { "id", q.id }, { "is_cleared", q.clear_time >= 0 }, { "mission_clear", q.mission_clear.Cast<object>().ToList() }, { "clear_time", q.clear_time },
                    }).ToList() },
                { "open_area", open.Select(q => (object)MasterData.Int(q, "area_id")).Distinct().ToList() },
            };
        }
    }
}
