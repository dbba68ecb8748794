// Stand-in for the game's server: the picture book's record of what a player owns.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>
        /// Each crew id the user holds, at the highest level held (with that one's rank), and each
        /// gear id, with the highest HQ held in each of its seven part slots.
        /// </summary>
        Dictionary<string, object> DictionaryInfo(User u, JObject body)
        {
            var charas = u.charas.GroupBy(c => c.id).Select(g => g.OrderByDescending(c => c.lv).First())
                .Select(c => (object)new Dictionary<string, object> { { "id", c.id }, { "lv", c.lv }, { "rank", c.rank } }).ToList();
            var gears = u.gears.GroupBy(g => g.id).Select(g => (object)new Dictionary<string, object>
            {
                { "id", g.Key },
                { "parts", Enumerable.Range(0, 7).Select(type => (object)new Dictionary<string, object>
                    {
                        { "type", type },
                        { "hq", g.Max(x => u.parts.Where(p => p.uid == x.parts[type]).Select(p => p.hq).DefaultIfEmpty(0).Max()) },
                    }).ToList() },
            }).ToList();
            return new Dictionary<string, object> { { "user_character", charas }, { "user_gear", gears } };
        }
    }
}
