// Stand-in for the game's server: the area battle (GvG) as the world map sees it: who holds each
// area, its auction state, the cycle phase and the last battle result of an area. The GvG battle
// server itself is not here: phases and results are what seed.json ("gvg") gives.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public class GvGArea
    {
        public int area_id;
        public ulong guild_id;
        public List<ulong> investment_guild_ids = new List<ulong>();
        public int auction_type;
    }

    public class GvGResult
    {
        public int area_id;
        public ulong guild_id;
        public int battle_result;
    }

    public class GvG
    {
        public int cycle_type;
        // Lobby entry opens this many seconds after the server starts.
        public long ready_in;
        public long ready_time;
        public List<GvGArea> areas = new List<GvGArea>();
        // Oldest first; battle_result as the guild saw it (1 defended, 2 lost, 3 took, 4 failed).
        public List<GvGResult> results = new List<GvGResult>();
    }

    public partial class GameServer
    {
        Dictionary<string, object> AreaPossession(User u, JObject body)
        {
            return new Dictionary<string, object>
            {
                { "area_possession", State.GvG.areas.Select(a => (object)new Dictionary<string, object>
                    {
                        { "area_id", a.area_id },
                        { "possession_guild", State.FindGuild(a.guild_id) == null ? null : GuildDetail(State.FindGuild(a.guild_id)) },
                        { "investment_guilds", a.investment_guild_ids.Count == 0 ? null : a.investment_guild_ids.Select(id => (object)GuildDetail(State.FindGuild(id))).ToList() },
                        { "auction_type", a.auction_type },
                    }).ToList() },
            };
        }

        Dictionary<string, object> GvGCycle(User u, JObject body)
        {
            if (State.GvG.ready_time == 0)
            {
                State.GvG.ready_time = State.Now + State.GvG.ready_in;
            }
            return new Dictionary<string, object> { { "cycle_type", State.GvG.cycle_type }, { "ready_time", State.GvG.ready_time } };
        }

        /// <summary>
        /// The last result of an area (area 0: of the player's guild's last battle); battle_result
        /// 0 when there is none.
        /// </summary>
        Dictionary<string, object> UnionResult(User u, JObject body)
        {
            int area = Int(body["area_id"]);
            var r = State.GvG.results.LastOrDefault(x => area != 0 ? x.area_id == area : x.guild_id == u.guild_id);
            return new Dictionary<string, object> { { "battle_result", r == null ? 0 : r.battle_result }, { "area_id", r == null ? area : r.area_id } };
        }
    }
}
