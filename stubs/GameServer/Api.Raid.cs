// Stand-in for the game's server: raids. A raid quest's battle joins the player's live raid on that
// quest or opens one (the boss's HP, ending after the quest's raid_time_limit minutes); the damage of
// each battle comes off the shared HP and counts for its helper. A raid ends at 0 HP (won) or at its
// end time (lost); each helper then claims its reward once.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public class Raid
    {
        public int id;
        public int quest_id;
        public long end_time;
        public ulong requester;
        public int hp;
        // Helpers in the order they joined, with their damage; the ones who took their reward.
        public List<KeyValuePair<ulong, int>> helpers = new List<KeyValuePair<ulong, int>>();
        public HashSet<ulong> rewarded = new HashSet<ulong>();

        public bool IsLive { get { return hp > 0 && State.Now < end_time; } }
        public bool Joined(ulong uid) { return helpers.Exists(h => h.Key == uid); }
    }

    public partial class GameServer
    {
        const int RaidPageSize = 10;
        readonly List<Raid> _raids = new List<Raid>();

        /// <summary>
        /// The raid a battle of this quest fights: the player's live one, else a new one; 0 for a
        /// quest that is no raid.
        /// </summary>
        int JoinRaid(User u, Dictionary<string, object> quest)
        {
            if (MasterData.Int(quest, "is_raid") == 0)
            {
                return 0;
            }
            int questId = MasterData.Int(quest, "id");
            var raid = _raids.Find(r => r.quest_id == questId && r.IsLive && r.Joined(u.uid));
            if (raid == null)
            {
                var boss = Master.Row("SELECT hp FROM m_quest_boss WHERE id = $id", ("$id", MasterData.Int(quest, "boss_id")));
                raid = new Raid
                {
                    id = State.NewSmallUid(), quest_id = questId, requester = u.uid, hp = MasterData.Int(boss, "hp"),
                    end_time = State.Now + MasterData.Int(quest, "raid_time_limit") * 60L,
                };
                raid.helpers.Add(new KeyValuePair<ulong, int>(u.uid, 0));
                _raids.Add(raid);
            }
            return raid.id;
        }

        /// <summary>
        /// The crew's damage of a raid battle comes off the boss's HP while the raid is live.
        /// </summary>
        void RaidDamage(User u, int raidId, JObject body)
        {
            var raid = _raids.Find(r => r.id == raidId);
            if (raid == null || !raid.IsLive)
            {
                return;
            }
            int damage = (body["damages"] ?? new JArray()).Sum(d => Int(d["damage"]));
            int index = raid.helpers.FindIndex(h => h.Key == u.uid);
            int before = index < 0 ? 0 : raid.helpers[index].Value;
            var entry = new KeyValuePair<ulong, int>(u.uid, before + damage);
            if (index < 0) raid.helpers.Add(entry); else raid.helpers[index] = entry;
            raid.hp = System.Math.Max(0, raid.hp - damage);
        }

        Dictionary<string, object> RaidView(Raid r)
        {
            var requester = State.FindUser(r.requester);
            return new Dictionary<string, object>
            {
                { "id", r.id }, { "quest_id", r.quest_id }, { "time", r.end_time }, { "hp", r.hp },
                { "requester", requester == null ? null : UserDetail(requester) },
            };
        }

        /// <summary>
        /// A quest's raid fields of the clear list: the live raid the player joined, and a finished
        /// one whose reward waits (won or not).
        /// </summary>
        void RaidFields(User u, int questId, Dictionary<string, object> info)
        {
            var live = _raids.Find(r => r.quest_id == questId && r.IsLive && r.Joined(u.uid));
            info["raid_data"] = live == null ? null : RaidView(live);
            var done = _raids.Find(r => r.quest_id == questId && !r.IsLive && r.Joined(u.uid) && !r.rewarded.Contains(u.uid));
            info["raid_reward_id"] = done == null ? 0 : done.id;
            info["raid_is_reward"] = done != null && done.hp == 0;
        }

        /// <summary>
        /// The live raids, by quest (0: all), the requester's name or guild name, those joined
        /// (my_join_sort), sorted by HP or end time (1 ascending, 2 descending), a page at a time.
        /// </summary>
        Dictionary<string, object> RaidInfo(User u, JObject body)
        {
            int questId = Int(body["quest_id"]);
            string userName = (string)body["user_name"] ?? "";
            string guildName = (string)body["guild_name"] ?? "";
            int hpSort = Int(body["hp_sort"]), timeSort = Int(body["time_sort"]), myJoin = Int(body["my_join_sort"]);
            int page = System.Math.Max(1, Int(body["page"]));
            IEnumerable<Raid> list = _raids.Where(r => r.IsLive && (questId == 0 || r.quest_id == questId));
            if (userName != "")
            {
                list = list.Where(r => State.FindUser(r.requester)?.name == userName);
            }
            if (guildName != "")
            {
                list = list.Where(r => State.FindGuild(State.FindUser(r.requester)?.guild_id ?? 0)?.name == guildName);
            }
            if (myJoin != 0)
            {
                list = list.Where(r => r.Joined(u.uid));
            }
            if (hpSort != 0)
            {
                list = hpSort == 1 ? list.OrderBy(r => r.hp) : list.OrderByDescending(r => r.hp);
            }
            else if (timeSort != 0)
            {
                list = timeSort == 1 ? list.OrderBy(r => r.end_time) : list.OrderByDescending(r => r.end_time);
            }
            return new Dictionary<string, object>
            {
                { "raid_list", list.Skip((page - 1) * RaidPageSize).Take(RaidPageSize).Select(r => (object)RaidView(r)).ToList() },
            };
        }

        /// <summary>
        /// A finished raid's reward, once per helper: a won raid pays the quest's coins. The answer
        /// holds the raid and its helpers.
        /// </summary>
        Dictionary<string, object> RaidReward(User u, JObject body)
        {
            int raidId = Int(body["raid_id"]);
            var raid = _raids.Find(r => r.id == raidId);
            if (raid == null || raid.IsLive || !raid.Joined(u.uid) || raid.rewarded.Contains(u.uid))
            {
                throw new ApiError(7101, "受け取れる報酬がありません");
            }
            raid.rewarded.Add(u.uid);
            var answer = Answer();
            if (raid.hp == 0)
            {
                var quest = Master.Row("SELECT coin FROM m_quest WHERE id = $id", ("$id", raid.quest_id));
                ulong coin = (ulong)MasterData.Int(quest, "coin");
                Status(answer)["mny_coin"] = Change(u.mny_coin, u.mny_coin + coin);
                u.mny_coin += coin;
            }
            answer["quest_id"] = raid.quest_id;
            answer["raid_data"] = RaidView(raid);
            answer["helpers"] = raid.helpers.Select(h => (object)new Dictionary<string, object>
            {
                { "user", UserDetail(State.FindUser(h.Key)) }, { "damage", h.Value },
            }).ToList();
            return answer;
        }
    }
}
