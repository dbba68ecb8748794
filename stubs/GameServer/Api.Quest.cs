// Stand-in for the game's server: the player's quests (cleared, missions, best time) and the areas
// they open, expeditions (cancel, return with rewards, shortcut); single quest battles (start and result).
using System;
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
        /// A quest is released when it is quest 1 (the first, as the area map takes it) or one of its
        /// neighbours (unlock_quest_id1..5) is cleared.
        /// </summary>
        bool IsUnlocked(User u, Dictionary<string, object> quest)
        {
            return MasterData.Int(quest, "id") == 1 || UnlockIds(quest).Any(id => u.quests.Exists(c => c.id == id));
        }

        /// <summary>
        /// Every quest with whether the player cleared it (its missions, best time), and the areas
        /// open to them: an area is open when one of its (non-event) quests is released; the first play's
        /// demo quest has no area.
        /// </summary>
        Dictionary<string, object> QuestClearList(User u, JObject body)
        {
            var all = Master.Rows("SELECT * FROM m_quest WHERE IFNULL(event_id, 0) = 0 ORDER BY id");
            var open = all.Where(q => IsUnlocked(u, q)).ToList();
            var infos = Master.Rows("SELECT id FROM m_quest ORDER BY id").Select(q => MasterData.Int(q, "id"))
                .Select(id => new { id, clear = u.quests.Find(c => c.id == id) });
            return new Dictionary<string, object>
            {
                { "quest_info", infos.Select(q =>
                    {
                        var info = new Dictionary<string, object>
                        {
                            { "id", q.id }, { "is_cleared", q.clear != null },
                            { "mission_clear", (q.clear == null ? new bool[3] : q.clear.mission_clear).Cast<object>().ToList() },
                            { "clear_time", q.clear == null ? 0 : q.clear.clear_time },
                        };
                        RaidFields(u, q.id, info);
                        return (object)info;
                    }).ToList() },
                { "open_area", open.Select(q => (object)MasterData.Int(q, "area_id")).Where(a => (int)a != 0).Distinct().ToList() },
            };
        }

        /// <summary>
        /// Starts a battle of a quest with one of the user's gears: takes the quest's stamina (and a
        /// tower floor's item, the tower's key, which the floor's start asks for) and names the battle.
        /// </summary>
        Dictionary<string, object> QuestSingleStart(User u, JObject body)
        {
            int questId = Int(body["quest_id"]);
            ulong gearUid = ULong(body["gear_uid"]);
            var quest = Master.Row("SELECT * FROM m_quest WHERE id = $id", ("$id", questId));
            var gear = u.gears.Find(g => g.uid == gearUid);
            if (quest == null || gear == null)
            {
                throw new ApiError(7001, "クエストを開始できません");
            }
            if (gear.is_expedition)
            {
                throw new ApiError(6002, "このギアは遠征中です");
            }
            int stamina = MasterData.Int(quest, "consume_stamina");
            if (u.stamina < stamina)
            {
                throw new ApiError(6003, "行動力が足りません");
            }
            var tower = Master.Row("SELECT * FROM m_event_tower WHERE event_id = $e", ("$e", MasterData.Int(quest, "event_id")));
            int itemId = MasterData.Int(tower, "consume_item_id"), cost = MasterData.Int(tower, "consume_item_quantity");
            u.items.TryGetValue(itemId, out int have);
            if (have < cost)
            {
                throw new ApiError(6004, "アイテムが足りません");
            }
            var answer = Answer();
            Status(answer)["stamina"] = Change(u.stamina, u.stamina - stamina);
            u.stamina -= stamina;
            if (cost > 0)
            {
                u.items[itemId] = have - cost;
                answer["update_item"] = new List<object> { new Dictionary<string, object> { { "id", itemId }, { "count", have - cost } } };
            }
            var battle = new QuestBattle { battle_id = State.NewSmallUid(), quest_id = questId, gear_uid = gearUid, raid_id = JoinRaid(u, quest) };
            u.battles.Add(battle);
            answer["battle_id"] = battle.battle_id;
            answer["meta_num"] = 0;
            return answer;
        }

        /// <summary>
        /// Ends a battle. A win (result 1) records the clear, the best time and the missions the
        /// client achieved, and pays the quest's player exp (levels by m_level_user), coins and the
        /// crew exp to the gear's riders (levels by m_character_exp); the first clear and the last
        /// mission cleared pay the stones m_system_config names. A loss records nothing.
        /// </summary>
        Dictionary<string, object> QuestSingleResult(User u, JObject body)
        {
            int battleId = Int(body["battle_id"]);
            var battle = u.battles.Find(b => b.battle_id == battleId);
            if (battle == null)
            {
                throw new ApiError(7002, "バトルがありません");
            }
            u.battles.Remove(battle);
            var answer = Answer();
            answer["quest_id"] = battle.quest_id;
            answer["gear_uid"] = battle.gear_uid;
            RaidDamage(u, battle.raid_id, body);
            if (Int(body["result"]) != 1)
            {
                return answer;
            }
            var quest = Master.Row("SELECT * FROM m_quest WHERE id = $id", ("$id", battle.quest_id));
            int time = body["clear_time"] == null ? 0 : (int)(float)body["clear_time"];
            var clear = u.quests.Find(c => c.id == battle.quest_id);
            ulong stone = 0;
            if (clear == null)
            {
                clear = new QuestClear { id = battle.quest_id, clear_time = time };
                u.quests.Add(clear);
                int first = int.Parse(Config("quest.first_clear_stone"));
                answer["first_clear_stone"] = first;
                stone += (ulong)first;
            }
            bool wasFull = clear.mission_clear.All(m => m);
            clear.clear_time = System.Math.Min(clear.clear_time, time);
            foreach (JToken m in body["missions"] ?? new JArray())
            {
                int index = Int(m) - 1;
                if (index >= 0 && index < clear.mission_clear.Length)
                {
                    clear.mission_clear[index] = true;
                }
            }
            if (!wasFull && clear.mission_clear.All(m => m))
            {
                int full = int.Parse(Config("quest.mission_full_clear_stone"));
                answer["mission_full_clear_stone"] = full;
                stone += (ulong)full;
            }
            if (stone > 0)
            {
                Status(answer)["mny_aura_stone"] = Change(u.mny_aura_stone, u.mny_aura_stone + stone);
                u.mny_aura_stone += stone;
            }

            int exp = u.exp + MasterData.Int(quest, "player_exp");
            int lv = u.lv;
            while (true)
            {
                var next = Master.Row("SELECT user_next_exp FROM m_level_user WHERE user_level = $lv", ("$lv", lv));
                if (next == null || exp < MasterData.Int(next, "user_next_exp") || Master.Row("SELECT user_level FROM m_level_user WHERE user_level = $lv", ("$lv", lv + 1)) == null)
                {
                    break;
                }
                lv++;
            }
            Status(answer)["exp"] = Change(u.exp, exp);
            Status(answer)["lv"] = Change(u.lv, lv);
            u.exp = exp;
            u.lv = lv;
            ulong coin = (ulong)MasterData.Int(quest, "coin");
            Status(answer)["mny_coin"] = Change(u.mny_coin, u.mny_coin + coin);
            u.mny_coin += coin;

            int charaExp = MasterData.Int(quest, "exp");
            var updates = new List<object>();
            foreach (var c in u.charas.Where(c => c.gear_uid == battle.gear_uid))
            {
                int lvBefore = c.lv, expBefore = c.exp;
                c.exp += charaExp;
                var lvRow = Master.Row("SELECT MAX(lv) AS lv FROM m_character_exp WHERE rarity = $r AND required_exp <= $exp",
                    ("$r", Rarity(c.id)), ("$exp", c.exp));
                c.lv = Math.Min(c.max_lv, Math.Max(c.lv, MasterData.Int(lvRow, "lv")));
                updates.Add(new Dictionary<string, object>
                {
                    { "uid", c.uid }, { "id", c.id },
                    { "lv", Change(lvBefore, c.lv) }, { "exp", Change(expBefore, c.exp) },
                });
            }
            answer["update_chara"] = updates;
            return answer;
        }

        Expedition MyExpedition(User u, JObject body)
        {
            int uid = Int(body["uid"]);
            var e = u.expeditions.Find(x => x.uid == uid);
            if (e == null)
            {
                throw new ApiError(6004, "遠征がありません");
            }
            return e;
        }

        void EndExpedition(User u, Expedition e)
        {
            var gear = u.gears.Find(g => g.uid == e.gear_uid);
            if (gear != null)
            {
                gear.is_expedition = false;
            }
            u.expeditions.Remove(e);
        }

        /// <summary>
        /// Calls the expedition back: the gear is free, the stamina spent is not returned.
        /// </summary>
        Dictionary<string, object> ExpeditionCancel(User u, JObject body)
        {
            EndExpedition(u, MyExpedition(u, body));
            return Answer();
        }

        Dictionary<string, object> ExpeditionReturn(User u, JObject body)
        {
            var e = MyExpedition(u, body);
            if (e.end_time > State.Now)
            {
                throw new ApiError(6005, "遠征から戻っていません");
            }
            var answer = Answer();
            PayExpedition(u, e, answer);
            return answer;
        }

        /// <summary>
        /// Ends the expedition at once for one aura stone.
        /// </summary>
        Dictionary<string, object> ExpeditionShortcut(User u, JObject body)
        {
            var e = MyExpedition(u, body);
            if (u.mny_aura_stone < 1)
            {
                throw new ApiError(1002, "神光石が足りません");
            }
            var answer = Answer();
            Status(answer)["mny_aura_stone"] = Change(u.mny_aura_stone, u.mny_aura_stone - 1);
            u.mny_aura_stone -= 1;
            PayExpedition(u, e, answer);
            return answer;
        }

        /// <summary>
        /// Pays the quest's coin and its reward groups (m_reward, as a possession type: the quest's
        /// own, then the event's), and frees the gear.
        /// </summary>
        void PayExpedition(User u, Expedition e, Dictionary<string, object> answer)
        {
            var quest = Master.Row("SELECT * FROM m_quest WHERE id = $id", ("$id", e.quest_id));
            ulong coin = u.mny_coin, stone = u.mny_aura_stone;
            u.mny_coin += (ulong)MasterData.Int(quest, "coin");
            var items = new List<int>();
            var materials = new List<int>();
            var groups = new[] { MasterData.Int(quest, "reward_group_id1"), MasterData.Int(quest, "reward_group_id2") };
            foreach (var r in Master.Rows("SELECT * FROM m_reward WHERE reward_group_id IN ($g1, $g2) ORDER BY reward_group_id, id", ("$g1", groups[0]), ("$g2", groups[1])))
            {
                int type = MasterData.Int(r, "possession_type"), id = MasterData.Int(r, "possession_id");
                Grant(u, type, id, MasterData.Int(r, "quantity"));
                if (type == 2)
                {
                    items.Add(id);
                }
                else if (type == 3)
                {
                    materials.Add(id);
                }
            }
            if (coin != u.mny_coin) Status(answer)["mny_coin"] = Change(coin, u.mny_coin);
            if (stone != u.mny_aura_stone) Status(answer)["mny_aura_stone"] = Change(stone, u.mny_aura_stone);
            answer["update_item"] = items.Select(id => (object)new Dictionary<string, object> { { "id", id }, { "count", u.items[id] } }).ToList();
            answer["update_material"] = materials.Select(id => (object)new Dictionary<string, object> { { "id", id }, { "count", u.materials[id] } }).ToList();
            EndExpedition(u, e);
        }

        // How many floors (the event's quests in id order) a user has taken without a gap.
        int CapturedFloors(User u, List<int> floors)
        {
            int n = 0;
            while (n < floors.Count && u.quests.Exists(q => q.id == floors[n]))
            {
                n++;
            }
            return n;
        }

        /// <summary>
        /// The player in a tower event: points (m_quest.point of the floors taken), rank among
        /// the users by points (0 without points), the ranking tier of the next floor, the event
        /// items held, and of all users the top floor and the floor most of them are on.
        /// </summary>
        Dictionary<string, object> EventTowerInfo(User u, JObject body)
        {
            int eventId = Int(body["event_id"]);
            var tower = Master.Row("SELECT * FROM m_event_tower WHERE event_id = $e", ("$e", eventId));
            if (tower == null)
            {
                throw new ApiError(9001, "イベントがありません");
            }
            var quests = Master.Rows("SELECT * FROM m_quest WHERE event_id = $e ORDER BY id", ("$e", eventId));
            var floors = quests.Select(q => MasterData.Int(q, "id")).ToList();
            System.Func<User, int> points = x => quests.Where(q => x.quests.Exists(c => c.id == MasterData.Int(q, "id"))).Sum(q => MasterData.Int(q, "point"));
            int captured = CapturedFloors(u, floors);
            int total = points(u);
            int ranking = total == 0 ? 0 : 1 + State.Users.Count(x => points(x) > total);
            int next = floors.Count == 0 ? 0 : floors[System.Math.Min(captured, floors.Count - 1)];
            var tier = Master.Rows("SELECT * FROM m_event_tower_ranking WHERE event_id = $e ORDER BY id", ("$e", eventId))
                .LastOrDefault(r => MasterData.Int(r, "quest_id_range_lower") <= next);
            var climbers = State.Users.Select(x => new { user = x, floors = CapturedFloors(x, floors) }).Where(x => x.floors > 0).ToList();
            int top = climbers.Count == 0 ? 0 : climbers.Max(x => x.floors);
            int volume = climbers.Count == 0 ? 0 : climbers.GroupBy(x => x.floors).OrderByDescending(g => g.Count()).ThenByDescending(g => g.Key).First().Key;
            int itemId = MasterData.Int(tower, "consume_item_id");
            return new Dictionary<string, object>
            {
                { "event_tower_info", new Dictionary<string, object>
                    {
                        { "total_point", total }, { "ranking", ranking }, { "ranking_id", tier == null ? 0 : MasterData.Int(tier, "id") },
                        { "mny_event_item", u.items.TryGetValue(itemId, out int have) ? have : 0 },
                        { "captured_hierarchy", captured },
                        { "top_quest_id", top == 0 ? 0 : floors[top - 1] },
                        { "volume_quest_id", volume == 0 ? 0 : floors[volume - 1] },
                        { "top_users", climbers.Where(x => x.floors == top).Take(3).Select(x => (object)UserDetail(x.user)).ToList() },
                    }
                },
            };
        }
    }
}
