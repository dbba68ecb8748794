// Stand-in for the game's server: serves the client's API on 127.0.0.1 from an in-memory state
// seeded from seed.json, and the master SQLite file built from master.sql.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>
        /// Where the client downloads the master (the path the game's code names).
        /// </summary>
        public const string MasterPath = "/misc/master/download";
        public const string MasterUrl = "https://admin.game.example" + MasterPath + "?type=enc";
        public const string UserIdHeader = "X-User-Id";

        public readonly State State;
        public readonly MasterData Master;
        public readonly object Lock = new object();
        public string BaseUrl { get; private set; }
        public int Port { get; private set; }

        readonly HttpListener _listener = new HttpListener();
        readonly string _folder;
        readonly Dictionary<string, Func<User, JObject, Dictionary<string, object>>> _routes;
        Thread _thread;

        /// <summary>
        /// Starts serving on 127.0.0.1; port 0 picks a free one. With a state file, the state is kept
        /// there between runs (and taken from it when it exists) instead of starting from the seed.
        /// </summary>
        public static GameServer Start(int port = 0, string statePath = null)
        {
            var server = new GameServer();
            if (statePath != null)
            {
                server.State.Load(statePath);
            }
            server.Listen(port);
            return server;
        }

        GameServer()
        {
            string dir = AppContext.BaseDirectory;
            _folder = Path.Combine(Path.GetTempPath(), "gameserver-" + Guid.NewGuid().ToString("N"));
            Master = new MasterData(Path.Combine(dir, "master.sql"), _folder);
            State = new State(Path.Combine(dir, "seed.json"), Master);
            _routes = new Dictionary<string, Func<User, JObject, Dictionary<string, object>>>
            {
                { "/api/user/home_info", HomeInfo },
                { "/api/user/detail", UserDetailOf },
                { "/api/notice/info", NoticeInfo },
                { "/api/notice/read", NoticeRead },
                { "/api/notice/read_all", NoticeReadAll },
                { "/api/present/info", PresentInfo },
                { "/api/present/receive", PresentReceive },
                { "/api/gear/assemble", GearAssemble },
                { "/api/gear/disassemble", GearDisassemble },
                { "/api/chara/merge", CharaMerge },
                { "/api/expedition/regist", ExpeditionRegist },
                { "/api/guild/info", GuildInfo },
                { "/api/guild/search", GuildSearch },
                { "/api/guild/send_join_request", GuildSendJoinRequest },
                { "/api/guild/withdraw_join_request", GuildWithdrawJoinRequest },
                { "/api/guild/donate", GuildDonate },
                { "/api/guild/list_user_join_request", GuildListUserJoinRequest },
                { "/api/guild/list_guild_join_request", GuildListGuildJoinRequest },
                { "/api/guild/accept_join_request", GuildAcceptJoinRequest },
                { "/api/guild/reject_join_request", GuildRejectJoinRequest },
                { "/api/guild/kick", GuildKick },
                { "/api/guild/leave", GuildLeave },
                { "/api/guild/breakup", GuildBreakUp },
                { "/api/guild/manage_position", GuildManagePosition },
                { "/api/guild/invite", GuildInvite },
                { "/api/guild/invite_search", GuildInviteSearch },
                { "/api/guild/invite_cancel", GuildInviteCancel },
                { "/api/guild/invite_info", GuildInviteInfo },
                { "/api/guild/invite_check", GuildInviteCheck },
                { "/api/guild/invite_answer", GuildInviteAnswer },
                { "/api/guild/investment", GuildInvestment },
                { "/api/facility/info", FacilityInfo },
                { "/api/facility/investment", FacilityInvestment },
                { "/api/achievement/info", AchievementInfo },
                { "/api/tutorial/save_first_step", SaveFirstTutorialStep },
                { "/api/tutorial/save_finished_individual", SaveFinishedIndividualTutorial },
                { "/api/quest/single_start", QuestSingleStart },
                { "/api/quest/single_result", QuestSingleResult },
                { "/api/shop/info", ShopInfo },
                { "/api/shop/buy", ShopBuy },
                { "/api/user/change_name", ChangeName },
                { "/api/friend/info", FriendInfo },
                { "/api/friend/send_request", FriendSendRequest },
                { "/api/friend/request_cancel", FriendRequestCancel },
                { "/api/friend/agree", FriendAgree },
                { "/api/friend/request_reject", FriendRequestReject },
                { "/api/friend/kick", FriendKick },
                { "/api/quest/supporters", QuestSupporters },
                { "/api/billing/charges_item_info", ChargesItemInfo },
                { "/api/quest/clear_list", QuestClearList },
                { "/api/gvg/area_possession", AreaPossession },
                { "/api/gvg/cycle", GvGCycle },
                { "/api/gvg/union_result", UnionResult },
                { "/api/dictionary/info", DictionaryInfo },
                { "/api/user/random_name", RandomName },
                { "/api/ranking/union_term", UnionRankingTerm },
                { "/api/ranking/union_detail", UnionRankingDetail },
                { "/api/event/gvg_sim/info", EventGvgSimInfo },
                { "/api/event/gvg_sim/bet", EventGvgSimBet },
                { "/api/event/gvg_sim/rankup", EventGvgSimRankup },
                { "/api/gvg_sim/entry_state", GvGSimEntryState },
                { "/api/gvg_sim/entry", GvGSimEntry },
                { "/api/gvg_sim/result", GvGSimResult },
                { "/api/expedition/cancel", ExpeditionCancel },
                { "/api/expedition/return", ExpeditionReturn },
                { "/api/expedition/shortcut", ExpeditionShortcut },
                { "/api/event/tower_info", EventTowerInfo },
                { "/api/gacha/info", GachaInfo },
                { "/api/gacha/draw", GachaDraw },
                { "/api/item/info", ItemInfo },
                { "/api/raid/info", RaidInfo },
                { "/api/raid/reward", RaidReward },
                { "/api/parts/create", PartsCreate },
                { "/api/parts/composition", PartsComposition },
            };
            AddBazaarRoutes();
            _channels["rooms:gvg:"] = GvGChannel;
        }

        /// <summary>
        /// Adds or replaces the handler of a path (later areas add theirs).
        /// </summary>
        public void Route(string path, Func<User, JObject, Dictionary<string, object>> handler)
        {
            lock (Lock)
            {
                _routes[path] = handler;
            }
        }

        void Listen(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Port = port;
            BaseUrl = "http://127.0.0.1:" + port;
            _listener.Prefixes.Add(BaseUrl + "/");
            _listener.Start();
            _thread = new Thread(Loop) { IsBackground = true, Name = "GameServer" };
            _thread.Start();
        }

        public void Stop()
        {
            try
            {
                _listener.Stop();
                _listener.Close();
            }
            catch (ObjectDisposedException)
            {
            }
            try
            {
                Directory.Delete(_folder, true);
            }
            catch (IOException)
            {
            }
        }

        void Loop()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext ctx;
                try
                {
                    ctx = _listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(ctx));
            }
        }

        void Serve(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            try
            {
                if (path == SocketPath)
                {
                    _ = ServeSocket(ctx);
                    return;
                }
                if (path.StartsWith(AssetPrefix))
                {
                    ServeAsset(ctx, path);
                    return;
                }
                if (path == MasterPath)
                {
                    Send(ctx, 200, Master.Bytes, "application/octet-stream");
                    return;
                }
                string text;
                using (var reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8))
                {
                    text = reader.ReadToEnd();
                }
                var body = string.IsNullOrEmpty(text) ? new JObject() : JObject.Parse(text);
                Dictionary<string, object> answer;
                lock (Lock)
                {
                    answer = Handle(path, ctx.Request.Headers[UserIdHeader], body);
                    State.Save();
                }
                answer["server_time"] = State.Now;
                SendJson(ctx, 200, answer);
            }
            catch (ApiError e)
            {
                SendJson(ctx, e.Code == 404 && e.Message.StartsWith("unknown path") ? 404 : 200, Error(e.Code, e.Message));
            }
            catch (Exception e)
            {
                SendJson(ctx, 500, Error(500, e.GetType().Name + ": " + e.Message));
            }
        }

        Dictionary<string, object> Handle(string path, string userHeader, JObject body)
        {
            if (path == "/api/user/login")
            {
                return Login(body);
            }
            if (!_routes.TryGetValue(path, out var handler))
            {
                throw new ApiError(404, "unknown path " + path);
            }
            ulong uid;
            ulong.TryParse(userHeader, out uid);
            var user = State.FindUser(uid);
            if (user == null)
            {
                throw new ApiError(401, "unknown user " + userHeader);
            }
            return handler(user, body);
        }

        static Dictionary<string, object> Error(int code, string msg)
        {
            return new Dictionary<string, object>
            {
                { "error", new Dictionary<string, object> { { "code", code }, { "msg", msg } } },
                { "server_time", State.Now },
            };
        }

        static void SendJson(HttpListenerContext ctx, int status, object answer)
        {
            Send(ctx, status, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer)), "application/json; charset=utf-8");
        }

        static void Send(HttpListenerContext ctx, int status, byte[] bytes, string type)
        {
            try
            {
                ctx.Response.StatusCode = status;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = bytes.Length;
                ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                ctx.Response.OutputStream.Close();
            }
            catch (Exception)
            {
                // The client went away.
            }
        }

        // ---- helpers shared by the handlers ----

        static ulong ULong(JToken t)
        {
            return t == null || t.Type == JTokenType.Null ? 0 : Convert.ToUInt64(((JValue)t).Value);
        }

        static int Int(JToken t)
        {
            return t == null || t.Type == JTokenType.Null ? 0 : Convert.ToInt32(((JValue)t).Value);
        }

        static string Str(JToken t)
        {
            return t == null || t.Type == JTokenType.Null ? string.Empty : t.ToString();
        }

        static Dictionary<string, object> Change(object before, object after)
        {
            return new Dictionary<string, object> { { "before", before }, { "after", after } };
        }

        static Dictionary<string, object> Answer()
        {
            return new Dictionary<string, object>();
        }

        /// <summary>
        /// The "update_status" part of an answer: each named field's before and after.
        /// </summary>
        static Dictionary<string, object> Status(Dictionary<string, object> answer)
        {
            if (!answer.ContainsKey("update_status"))
            {
                answer["update_status"] = new Dictionary<string, object>();
            }
            return (Dictionary<string, object>)answer["update_status"];
        }

        static void TakeCoin(User u, ulong coin, Dictionary<string, object> answer)
        {
            if (u.mny_coin < coin)
            {
                throw new ApiError(1001, "コインが足りません");
            }
            Status(answer)["mny_coin"] = Change(u.mny_coin, u.mny_coin - coin);
            u.mny_coin -= coin;
        }

        static void TakeStone(User u, ulong stone, Dictionary<string, object> answer)
        {
            if (u.mny_aura_stone < stone)
            {
                throw new ApiError(1002, "神光石が足りません");
            }
            Status(answer)["mny_aura_stone"] = Change(u.mny_aura_stone, u.mny_aura_stone - stone);
            u.mny_aura_stone -= stone;
        }

        public Dictionary<string, object> UserDetail(User u)
        {
            return new Dictionary<string, object>
            {
                { "id", u.uid }, { "uid", u.uid }, { "name", u.name }, { "lv", u.lv }, { "exp", u.exp },
                { "mny_coin", u.mny_coin }, { "mny_aura_stone", u.mny_aura_stone },
                { "stamina", u.stamina }, { "max_stamina", u.max_stamina },
                { "max_gear_count", u.max_gear_count }, { "max_chara_count", u.max_chara_count }, { "max_friend_count", u.max_friend_count },
                { "cont_login_start_datetime", u.cont_login_start }, { "main_gear_id", u.main_gear_uid },
                { "main_gear_master_id", u.gears.Where(g => g.uid == u.main_gear_uid).Select(g => g.id).FirstOrDefault() },
                { "last_login", u.last_login }, { "registered", u.registered },
                { "guild_id", u.guild_id }, { "guild_name", State.FindGuild(u.guild_id)?.name ?? string.Empty }, { "guild_point", u.guild_point }, { "user_guild_point", u.user_guild_point },
                { "user_rank", u.user_rank }, { "emblem_id", u.emblem_id }, { "max_gvg_consecutive_wins", u.max_gvg_consecutive_wins },
                { "gvg_sim_rating", u.gvg_sim_rating }, { "gvg_sim_rate_ranking", u.gvg_sim_rate_ranking },
                // The crew a supporter lends: the main gear's first seat, else the first crew held.
                { "main_chara_id", (u.charas.Find(c => c.gear_uid == u.main_gear_uid && c.gear_order == 0) ?? u.charas.FirstOrDefault())?.id ?? 0 },
            };
        }

        static Dictionary<string, object> CharaView(Chara c)
        {
            return new Dictionary<string, object>
            {
                { "uid", c.uid }, { "id", c.id }, { "rank", c.rank }, { "lv", c.lv }, { "max_lv", c.max_lv }, { "exp", c.exp },
            };
        }

        Dictionary<string, object> PartView(Part p)
        {
            // A part's evaluation (spec) is its master stats' sum plus its level.
            int spec = MasterData.Int(Master.Row("SELECT hp + attack + defense + luck + mobility + conversion AS e FROM m_gear_parts WHERE id = $id", ("$id", p.id)), "e");
            return new Dictionary<string, object>
            {
                { "uid", p.uid }, { "id", p.id }, { "lv", p.lv }, { "max_lv", p.max_lv }, { "spec", spec + p.lv }, { "max_spec", spec + p.max_lv }, { "exp", p.exp }, { "hq", p.hq },
                { "hp", p.hp }, { "attack", p.attack }, { "defense", p.defense }, { "luck", p.luck },
                { "mobility", p.mobility }, { "conversion", p.conversion },
            };
        }

        static Dictionary<string, object> GearView(User u, Gear g)
        {
            var parts = new List<object>();
            for (int type = 0; type < 7; type++)
            {
                parts.Add(new Dictionary<string, object> { { "uid", g.parts[type] }, { "type", type } });
            }
            var riders = new List<object>();
            for (int i = 0; i < 5; i++)
            {
                var c = u.charas.Find(x => x.gear_uid == g.uid && x.gear_order == i);
                riders.Add(new Dictionary<string, object> { { "uid", c == null ? null : (object)c.uid } });
            }
            return new Dictionary<string, object>
            {
                { "uid", g.uid }, { "id", g.id }, { "is_main", g.uid == u.main_gear_uid }, { "is_expedition", g.is_expedition },
                { "parts", parts }, { "chara", riders },
            };
        }

        Dictionary<string, object> GuildDetail(Guild g)
        {
            var members = State.Users.Where(u => u.guild_id == g.uid).Select(u => (object)new Dictionary<string, object>
            {
                { "user_detail", UserDetail(u) }, { "role", u.guild_role }, { "donated_coin", u.donated_coin }, { "greeting_at", 0 },
            }).ToList();
            return new Dictionary<string, object>
            {
                { "uid", g.uid }, { "name", g.name }, { "lv", g.lv }, { "member_list", members }, { "comment", g.comment },
                { "is_recruiting", g.is_recruiting }, { "policy", g.policy }, { "lv_zone", g.lv_zone },
                { "donated_coin", g.donated_coin }, { "coin", g.coin }, { "approval", g.approval }, { "league", g.league },
                { "total_guild_point", State.Users.Where(u => u.guild_id == g.uid).Sum(u => u.guild_point) },
            };
        }
    }
}
