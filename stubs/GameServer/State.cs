// Stand-in for the game's server: the in-memory state, seeded from seed.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;

namespace GameServerStandIn
{
    public class Chara
    {
        public ulong uid;
        public int id;
        public int rank = 1;
        public int lv = 1;
        // The top level at its rank: GameServer.MaxLvPerRank a rank.
        public int max_lv = GameServer.MaxLvPerRank;
        public int exp;
        public ulong gear_uid;
        public int gear_order = -1;
    }

    public class Part
    {
        public ulong uid;
        public int id;
        public int lv = 1;
        public int max_lv;
        public int exp;
        public int hq;
        public int hp, attack, defense, luck, mobility, conversion;
    }

    public class Gear
    {
        public ulong uid;
        public int id;
        public bool is_expedition;
        // Part uids by slot (m_gear_parts.gear_parts_type 0..6).
        public ulong[] parts = new ulong[7];
    }

    public class Expedition
    {
        public int uid;
        public int quest_id;
        public ulong gear_uid;
        public long end_time;
    }

    public class Notice
    {
        public int uid;
        public int notice_type = 1;
        public int order;
        public bool read;
        public string msg = string.Empty;
        public string link = string.Empty;
        public string date_at = string.Empty;
        public int subtype = 1;
    }

    public class Reward
    {
        public int id;
        public int value;
    }

    public class Present
    {
        public ulong uid;
        public ulong mny_coin;
        public ulong mny_aura_stone;
        public long lmit_time;
        public long distribution_date;
        public string msg = string.Empty;
        public List<Reward> item = new List<Reward>();
        public List<Reward> material = new List<Reward>();
        public List<Reward> parts = new List<Reward>();
        public List<Reward> chara = new List<Reward>();
    }

    public class Achievement
    {
        public int id;
        public int count;
        public int max_count = 1;
        public bool is_done;
        public bool is_receive;
    }

    public class User
    {
        public ulong uid;
        public string name = string.Empty;
        public int lv = 1;
        public int exp;
        public ulong mny_coin;
        public ulong mny_aura_stone;
        public int stamina;
        public int max_stamina = 60;
        public int max_gear_count = 10;
        public int max_chara_count = 50;
        public int max_friend_count = 20;
        public long registered;
        public long last_login;
        public long cont_login_start;
        public string login_bonus_date = string.Empty;
        public int login_bonus_day;
        public ulong main_gear_uid;
        public ulong guild_id;
        public int guild_role;
        public ulong donated_coin;
        public int guild_point;
        public int user_guild_point;
        public int user_rank;
        public int emblem_id;
        public int max_gvg_consecutive_wins;
        public int gvg_sim_rating;
        public int gvg_sim_rate_ranking;
        public List<ulong> friends = new List<ulong>();
        // Users asking this user to be friends, and the users met in battle lately.
        public List<ulong> friend_requests = new List<ulong>();
        public List<ulong> battle_history = new List<ulong>();
        public List<Chara> charas = new List<Chara>();
        public List<Gear> gears = new List<Gear>();
        public List<Part> parts = new List<Part>();
        public Dictionary<int, int> items = new Dictionary<int, int>();
        public Dictionary<int, int> materials = new Dictionary<int, int>();
        public Dictionary<int, int> facilities = new Dictionary<int, int>();
        public List<Expedition> expeditions = new List<Expedition>();
        public List<Notice> notices = new List<Notice>();
        public List<Present> presents = new List<Present>();
        public List<Achievement> achievements = new List<Achievement>();
        public int first_tutorial_step;
        public List<int> finished_tutorials = new List<int>();
        // Shop item id to the count bought.
        public Dictionary<int, int> shop_history = new Dictionary<int, int>();
        // Billing item id to the count bought; nothing here takes a payment, so it stays empty.
        public Dictionary<int, int> billing_history = new Dictionary<int, int>();
        public List<QuestClear> quests = new List<QuestClear>();
        public List<QuestBattle> battles = new List<QuestBattle>();
    }

    /// <summary>A quest battle started and not ended yet.</summary>
    public class QuestBattle
    {
        public int battle_id;
        public int quest_id;
        public ulong gear_uid;
        public int raid_id;
    }

    public class Guild
    {
        public ulong uid;
        public string name = string.Empty;
        public int lv = 1;
        public string comment = string.Empty;
        public bool is_recruiting = true;
        public int policy;
        public int lv_zone;
        public ulong donated_coin;
        public ulong coin;
        public bool approval;
        public int league;
        // Users asking to join, oldest first.
        public List<ulong> requests = new List<ulong>();
    }

    public class Invite
    {
        public ulong guild_id;
        public ulong user_id;
        public string message = string.Empty;
    }

    /// <summary>
    /// seed.json: the template a new player is made from, the other users and the guilds.
    /// </summary>
    public class SeedPlayer
    {
        public User user;
        // Gears of the template: master gear id, whether it is the main gear, and the indexes of
        // its riders in user.charas. Each gets a fresh part of every slot.
        public List<SeedGear> gears = new List<SeedGear>();
        // Master part ids of spare parts.
        public List<int> parts = new List<int>();
        // The GvG-sim (bet) event's points a player starts with.
        public int gvg_sim_point;
    }

    public class SeedGear
    {
        public int id;
        public bool is_main;
        public List<int> riders = new List<int>();
    }

    public class SeedListing
    {
        public ulong user_id;
        public int parts_id;
        public int price;
    }

    public class Seed
    {
        public SeedPlayer player;
        public List<User> users = new List<User>();
        public List<Guild> guilds = new List<Guild>();
        public List<Invite> invites = new List<Invite>();
        // Parts other users have on the bazaar: each is made for its seller and listed.
        public List<SeedListing> bazaar = new List<SeedListing>();
        public GvG gvg = new GvG();
    }

    /// <summary>
    /// Everything the server knows. Guarded by the server's lock.
    /// </summary>
    public class State
    {
        [JsonIgnore] public SeedPlayer Template;
        public List<User> Users = new List<User>();
        public List<Guild> Guilds = new List<Guild>();
        public List<Invite> Invites = new List<Invite>();
        public GvG GvG = new GvG();
        public List<Listing> Bazaar = new List<Listing>();
        [JsonProperty] ulong _nextUid = 100000000001;
        [JsonProperty] int _nextSmallUid = 1000;
        readonly MasterData _master;
        // The file the state is kept in between runs (Play's data folder); null keeps it in memory only.
        string _savePath;

        public State(string seedPath, MasterData master)
        {
            _master = master;
            var seed = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(seedPath));
            Template = seed.player;
            Users = seed.users;
            Guilds = seed.guilds;
            Invites = seed.invites;
            foreach (var l in seed.bazaar)
            {
                var seller = FindUser(l.user_id);
                var part = AddPart(seller, l.parts_id);
                seller.parts.Remove(part);
                Bazaar.Add(new Listing { uid = NewUid(), user_id = seller.uid, part = part, price = l.price, date = Now });
            }
            GvG = seed.gvg;
            foreach (var u in Users)
            {
                u.registered = u.last_login = Now;
            }
        }

        /// <summary>
        /// Keeps the state in that file from now on, taking the state kept there by an earlier run.
        /// </summary>
        public void Load(string path)
        {
            _savePath = path;
            if (File.Exists(path))
            {
                JsonConvert.PopulateObject(File.ReadAllText(path), this, new JsonSerializerSettings { ObjectCreationHandling = ObjectCreationHandling.Replace });
            }
        }

        public void Save()
        {
            if (_savePath != null)
            {
                File.WriteAllText(_savePath, JsonConvert.SerializeObject(this));
            }
        }

        public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds() + ClockOffset; } }

        /// <summary>
        /// Stand-in only: seconds the server's clock runs ahead (a test lets time pass).
        /// </summary>
        public static long ClockOffset;

        public ulong NewUid() { return _nextUid++; }
        public int NewSmallUid() { return _nextSmallUid++; }

        public User FindUser(ulong uid) { return Users.Find(u => u.uid == uid); }
        public Guild FindGuild(ulong uid) { return Guilds.Find(g => g.uid == uid); }

        /// <summary>
        /// A new player from the template; uid 0 picks a fresh id.
        /// </summary>
        public User CreateUser(ulong uid)
        {
            if (uid == 0)
            {
                do { uid = NewUid(); } while (FindUser(uid) != null);
            }
            var t = Template.user;
            var u = JsonConvert.DeserializeObject<User>(JsonConvert.SerializeObject(t));
            u.uid = uid;
            u.registered = u.last_login = u.cont_login_start = Now;
            u.charas.Clear();
            foreach (var c in t.charas)
            {
                AddChara(u, c.id, c.lv, c.rank, c.exp);
            }
            foreach (var sg in Template.gears)
            {
                var g = new Gear { uid = NewUid(), id = sg.id };
                for (int type = 0; type < 7; type++)
                {
                    g.parts[type] = AddPart(u, sg.id * 100 + type).uid;
                }
                for (int i = 0; i < sg.riders.Count; i++)
                {
                    u.charas[sg.riders[i]].gear_uid = g.uid;
                    u.charas[sg.riders[i]].gear_order = i;
                }
                u.gears.Add(g);
                if (sg.is_main)
                {
                    u.main_gear_uid = g.uid;
                }
            }
            foreach (var id in Template.parts)
            {
                AddPart(u, id);
            }
            u.notices.ForEach(n => { n.uid = NewSmallUid(); n.date_at = DateTime.Now.ToString("yyyy/MM/dd"); });
            u.presents.ForEach(p => { p.uid = NewUid(); p.distribution_date = Now; if (p.lmit_time == 0) p.lmit_time = Now + 30 * 86400; });
            Users.Add(u);
            return u;
        }

        public Chara AddChara(User u, int id, int lv = 1, int rank = 1, int exp = 0)
        {
            var c = new Chara { uid = NewUid(), id = id, lv = lv, rank = rank, exp = exp, max_lv = GameServer.MaxLvPerRank * rank };
            u.charas.Add(c);
            return c;
        }

        /// <summary>
        /// A new part at level 1 with the stats of its m_gear_parts row.
        /// </summary>
        public Part AddPart(User u, int id)
        {
            var row = _master.Row("SELECT * FROM m_gear_parts WHERE id = $id", ("$id", id));
            if (row == null)
            {
                throw new ApiError(404, "no part " + id);
            }
            var p = new Part
            {
                uid = NewUid(), id = id, max_lv = MasterData.Int(row, "max_lv"),
                hp = MasterData.Int(row, "hp"), attack = MasterData.Int(row, "attack"), defense = MasterData.Int(row, "defense"),
                luck = MasterData.Int(row, "luck"), mobility = MasterData.Int(row, "mobility"), conversion = MasterData.Int(row, "conversion"),
            };
            u.parts.Add(p);
            return p;
        }
    }

    /// <summary>
    /// An answer of the game's own error shape: {"error": {"code", "msg"}}.
    /// </summary>
    public class ApiError : Exception
    {
        public int Code;
        public ApiError(int code, string msg) : base(msg) { Code = code; }
    }
}
