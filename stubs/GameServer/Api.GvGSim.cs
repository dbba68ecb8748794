// Stand-in for the game's server: the GvG-sim (bet) event and the GvG-sim entry. A player's event
// points, grade and bet are kept per user; a bet takes its points at once and is paid when the
// player's battle result is confirmed: a win pays the bet times the odds it was placed at, a loss
// keeps it. The GvG battle server is not in the project: a battle is matched at the first poll
// after the entry, opens at the next, and is won by the side whose guild holds more guild points
// (GvGSimBattleEnd, called when the socket's battle ends).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public class GvGSimUser
    {
        public int total_point;
        public int bet_point;
        public int bet_odds = 10000;
        public int bet_count;
        public string bet_day = string.Empty;
        public int daily_point;
        public string daily_day = string.Empty;
        public int streaks;
        public int ranking_id;
        // GvGStateType: 0 not entered, 1 entered, 2 matched, 3 open, 4 result to confirm.
        public int state;
        public int gvg_id;
        public bool won;
    }

    public partial class GameServer
    {
        public readonly Dictionary<ulong, GvGSimUser> GvGSim = new Dictionary<ulong, GvGSimUser>();
        int _nextGvgId = 1;

        static string Today { get { return DateTimeOffset.FromUnixTimeSeconds(State.Now).UtcDateTime.ToString("yyyy-MM-dd"); } }

        GvGSimUser SimUser(User u, int eventId)
        {
            GvGSimUser s;
            if (!GvGSim.TryGetValue(u.uid, out s))
            {
                s = new GvGSimUser { total_point = State.Template.gvg_sim_point };
                var first = Master.Row("SELECT id FROM m_event_gvg_simuration_ranking WHERE event_id = @e ORDER BY id", ("@e", eventId));
                s.ranking_id = first == null ? 0 : MasterData.Int(first, "id");
                GvGSim[u.uid] = s;
            }
            if (s.bet_day != Today) { s.bet_day = Today; s.bet_count = 0; }
            if (s.daily_day != Today) { s.daily_day = Today; s.daily_point = 0; }
            return s;
        }

        // The grade the player may move up to: the next one, once the wins in a row reach the target.
        int RankupId(GvGSimUser s)
        {
            var r = Master.Row("SELECT target_win_count, next_ranking_id FROM m_event_gvg_simuration_ranking WHERE id = @id", ("@id", s.ranking_id));
            if (r == null || MasterData.Int(r, "next_ranking_id") == 0) return 0;
            return s.streaks >= MasterData.Int(r, "target_win_count") ? MasterData.Int(r, "next_ranking_id") : 0;
        }

        Dictionary<string, object> EventGvgSimInfo(User u, JObject body)
        {
            int eventId = Int(body["event_id"]);
            var s = SimUser(u, eventId);
            // Places among the players of the same grade with points.
            var same = GvGSim.Where(p => p.Value.ranking_id == s.ranking_id && p.Value.total_point > 0).Select(p => p.Value).ToList();
            int ranking = s.total_point > 0 ? same.Count(p => p.total_point > s.total_point) + 1 : 0;
            return new Dictionary<string, object>
            {
                { "user_info", new Dictionary<string, object>
                    {
                        { "total_point", s.total_point }, { "ranking", ranking }, { "ranking_id", s.ranking_id },
                        { "bet_point", s.bet_point }, { "bet_count", s.bet_count }, { "daily_point", s.daily_point },
                        { "streaks", s.streaks }, { "rankup_id", RankupId(s) },
                    } },
            };
        }

        Dictionary<string, object> EventGvgSimBet(User u, JObject body)
        {
            int eventId = Int(body["event_id"]);
            int bet = Int(body["bet_point"]);
            var s = SimUser(u, eventId);
            if (bet < 0 || bet > s.total_point + s.bet_point)
            {
                throw new ApiError(7001, "ポイントが足りません");
            }
            var limit = Master.Row("SELECT value FROM m_system_config WHERE key = 'gvg_sim.limit_bet_count_per_day'");
            int perDay = limit == null ? 0 : MasterData.Int(limit, "value");
            if (perDay != 0 && s.bet_count >= perDay)
            {
                throw new ApiError(7002, "本日のBET回数の上限に達しました");
            }
            // The bet held goes back, the new one is taken.
            s.total_point += s.bet_point - bet;
            s.bet_point = bet;
            s.bet_count++;
            s.bet_odds = Odds(eventId);
            return new Dictionary<string, object>
            {
                { "total_point", s.total_point }, { "bet_point", s.bet_point },
                { "result_message", bet == 0 ? "BETを取り消しました" : string.Empty }, { "bet_odds_percent", s.bet_odds },
            };
        }

        // The odds (in ten-thousandths) of the schedule row holding the server's hour: today's weekday (1-7,
        // 7 Sunday) or every day (0); 10000 outside them.
        int Odds(int eventId)
        {
            var now = DateTimeOffset.FromUnixTimeSeconds(State.Now).UtcDateTime;
            int day = now.DayOfWeek == DayOfWeek.Sunday ? 7 : (int)now.DayOfWeek;
            var row = Master.Rows("SELECT * FROM m_event_gvg_simuration_odds WHERE event_gvg_simuration_event_id = @e ORDER BY id", ("@e", eventId))
                .FirstOrDefault(r =>
                {
                    int d = MasterData.Int(r, "day_of_week"), from = MasterData.Int(r, "hour_start"), to = MasterData.Int(r, "hour_end");
                    return (d == 0 || d == day) && from <= now.Hour && now.Hour < (to == -1 ? 24 : to);
                });
            return row == null ? 10000 : MasterData.Int(row, "odds_percentage");
        }

        Dictionary<string, object> EventGvgSimRankup(User u, JObject body)
        {
            var s = SimUser(u, Int(body["event_id"]));
            int to = Int(body["rankup_id"]);
            if (to != 0 && RankupId(s) == to)
            {
                s.ranking_id = to;
                s.streaks = 0;
            }
            return new Dictionary<string, object> { { "ranking_id", s.ranking_id } };
        }

        Dictionary<string, object> GvGSimEntryState(User u, JObject body)
        {
            var s = SimUser(u, 0);
            var answer = new Dictionary<string, object>();
            // Each poll moves an entry on: matched at once, opened at the next poll.
            if (s.state == 2) s.state = 3;
            if (s.state == 1) { s.state = 2; s.gvg_id = _nextGvgId++; }
            answer["state"] = s.state;
            if (s.state == 2 || s.state == 3)
            {
                answer["server_host"] = "127.0.0.1:" + Port;
                answer["gvg_id"] = s.gvg_id;
                answer["guild_id"] = u.guild_id;
                answer["next_battle_time"] = DateTimeOffset.FromUnixTimeSeconds(State.Now).UtcDateTime.ToString("yyyy-MM-dd HH:mm:ss");
                answer["seconds_until_start"] = 0;
            }
            return answer;
        }

        Dictionary<string, object> GvGSimEntry(User u, JObject body)
        {
            var s = SimUser(u, 0);
            if (s.state != 0)
            {
                throw new ApiError(7004, "エントリー済みです");
            }
            s.state = 1;
            return new Dictionary<string, object> { { "state", s.state } };
        }

        /// <summary>
        /// The GvG battle's channel ("rooms:gvg:" + the battle id). gvg_get_data (the battle open) pushes the
        /// battle's data, its remaining time (none: the stand-in fights no rounds) and its end.
        /// </summary>
        Dictionary<string, object> GvGChannel(User u, string topic, string ev, JObject payload)
        {
            var s = SimUser(u, 0);
            if (ev != "gvg_get_data")
            {
                throw new ApiError(404, "unknown event " + ev);
            }
            if (s.state != 3 || topic != "rooms:gvg:" + s.gvg_id)
            {
                throw new ApiError(7005, "バトルは開いていません");
            }
            var enemy = State.Guilds.Where(g => g.uid != u.guild_id)
                .OrderByDescending(g => State.Users.Where(x => x.guild_id == g.uid).Sum(x => x.guild_point)).FirstOrDefault();
            Broadcast(topic, "gvg_get_data-res", new Dictionary<string, object> { { "data", JsonConvert.SerializeObject(new Dictionary<string, object>
                {
                    { "GvgId", s.gvg_id }, { "SelfGuildId", u.guild_id }, { "EnemyGuildId", enemy == null ? 0 : enemy.uid },
                }) } });
            Broadcast(topic, "gvg_end_timer", new Dictionary<string, object> { { "data", JsonConvert.SerializeObject(new Dictionary<string, object> { { "Timer", 0 } }) } });
            GvGSimBattleEnd(u);
            Broadcast(topic, "gvg_end", new Dictionary<string, object> { { "data", JsonConvert.SerializeObject(new Dictionary<string, object> { { "Result", s.won ? 1 : 2 } }) } });
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// The player's battle ends: won when the guild holds more guild points than any other guild.
        /// </summary>
        public void GvGSimBattleEnd(User u)
        {
            var s = SimUser(u, 0);
            int mine = State.Users.Where(x => u.guild_id != 0 && x.guild_id == u.guild_id).Sum(x => x.guild_point);
            int best = State.Guilds.Where(g => g.uid != u.guild_id).Select(g => State.Users.Where(x => x.guild_id == g.uid).Sum(x => x.guild_point)).DefaultIfEmpty(0).Max();
            s.won = u.guild_id != 0 && mine > best;
            s.state = 4;
        }

        Dictionary<string, object> GvGSimResult(User u, JObject body)
        {
            var s = SimUser(u, 0);
            if (s.state != 4)
            {
                throw new ApiError(7003, "確定するバトル結果がありません");
            }
            // A win pays the bet times its odds; a loss keeps the bet.
            int get = s.won ? (int)((long)s.bet_point * s.bet_odds / 10000) : -s.bet_point;
            if (s.won)
            {
                s.total_point += get;
                s.daily_point += get;
                s.streaks++;
            }
            else
            {
                s.streaks = 0;
            }
            s.bet_point = 0;
            s.state = 0;
            return new Dictionary<string, object> { { "result", s.won ? 1 : 2 }, { "get_point", get }, { "total_point", s.total_point } };
        }
    }
}
