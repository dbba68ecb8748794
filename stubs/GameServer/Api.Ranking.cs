// Stand-in for the game's server: the union battle front's rankings, counted from the state's users
// and guilds as they are now (a user's guild_point; a guild's, its members' sum). Only the current
// term (0) is kept: no past terms are listed, and a past term's ranking is empty.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        Dictionary<string, object> UnionRankingTerm(User u, JObject body)
        {
            var ids = body["ranking_ids"] == null ? new List<int>() : body["ranking_ids"].Select(t => Int(t)).ToList();
            return new Dictionary<string, object>
            {
                { "ranking_terms", ids.Select(id => (object)new Dictionary<string, object> { { "ranking_id", id }, { "terms", new List<object>() } }).ToList() },
            };
        }

        Dictionary<string, object> UnionRankingDetail(User u, JObject body)
        {
            int id = Int(body["ranking_id"]);
            int term = Int(body["term"]);
            int page = Math.Max(1, Int(body["page"]));
            int count = Int(body["count"]);
            // ids 1,2: guilds; 3,4: every user; 5,6: the player's guild's members.
            int type = id <= 2 ? 1 : id <= 4 ? 0 : 2;
            var rows = new List<Dictionary<string, object>>();
            Dictionary<string, object> mine = null;
            if (term == 0 && type == 1)
            {
                var guilds = State.Guilds.Select(g => new { g, point = State.Users.Where(x => x.guild_id == g.uid).Sum(x => x.guild_point) })
                    .OrderByDescending(x => x.point).ThenBy(x => x.g.uid).ToList();
                for (int i = 0; i < guilds.Count; i++)
                {
                    var row = GuildRankingRow(guilds[i].g, i + 1, guilds[i].point);
                    rows.Add(row);
                    if (guilds[i].g.uid == u.guild_id) mine = row;
                }
            }
            else if (term == 0)
            {
                var users = State.Users.Where(x => type == 0 || (u.guild_id != 0 && x.guild_id == u.guild_id))
                    .OrderByDescending(x => x.guild_point).ThenBy(x => x.uid).ToList();
                for (int i = 0; i < users.Count; i++)
                {
                    var row = new Dictionary<string, object> { { "rank", i + 1 }, { "point", users[i].guild_point }, { "user", RankingUser(users[i]) } };
                    rows.Add(row);
                    if (users[i] == u) mine = row;
                }
            }
            if (mine == null)
            {
                mine = type == 1
                    ? new Dictionary<string, object> { { "rank", 0 }, { "point", 0 }, { "guild_id", 0 }, { "guild_name", "" }, { "guild_master", null }, { "guild_sub_master", null }, { "guild_officer", null } }
                    : new Dictionary<string, object> { { "rank", 0 }, { "point", 0 }, { "user", RankingUser(u) } };
            }
            // The current term is this week, Monday 0:00 UTC to the next.
            var now = DateTimeOffset.FromUnixTimeSeconds(State.Now);
            var start = new DateTimeOffset(now.UtcDateTime.Date, TimeSpan.Zero).AddDays(-(((int)now.DayOfWeek + 6) % 7));
            return new Dictionary<string, object>
            {
                { "ranking_type", type }, { "term", term },
                { "released_at", start.ToUnixTimeSeconds() }, { "expired_at", start.AddDays(7).ToUnixTimeSeconds() - 1 },
                { "my_ranking", mine },
                { "ranking", rows.Skip((page - 1) * count).Take(count).Cast<object>().ToList() },
            };
        }

        Dictionary<string, object> GuildRankingRow(Guild g, int rank, int point)
        {
            Func<int, object> role = r =>
            {
                var m = State.Users.Find(x => x.guild_id == g.uid && x.guild_role == r);
                return m == null ? null : RankingUser(m);
            };
            // The guild roles are master (1), sub master (2) and member: no officer.
            return new Dictionary<string, object>
            {
                { "rank", rank }, { "point", point }, { "guild_id", g.uid }, { "guild_name", g.name },
                { "guild_master", role(1) }, { "guild_sub_master", role(2) }, { "guild_officer", null },
            };
        }

        static Dictionary<string, object> RankingUser(User x)
        {
            return new Dictionary<string, object>
            {
                { "user_id", x.uid }, { "name", x.name }, { "lv", x.lv }, { "role", x.guild_role },
                { "main_chara", x.charas.Where(c => c.gear_uid != 0 && c.gear_uid == x.main_gear_uid).OrderBy(c => c.gear_order).Select(c => (object)c.id).ToList() },
            };
        }
    }
}
