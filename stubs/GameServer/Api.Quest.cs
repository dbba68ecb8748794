// Stand-in for the game's server: single quest battles (start and result).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>
        /// Starts a battle of a quest with one of the user's gears: takes the quest's stamina and
        /// names the battle.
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
            var answer = Answer();
            Status(answer)["stamina"] = Change(u.stamina, u.stamina - stamina);
            u.stamina -= stamina;
            var battle = new QuestBattle { battle_id = State.NewSmallUid(), quest_id = questId, gear_uid = gearUid };
            u.battles.Add(battle);
            answer["battle_id"] = battle.battle_id;
            answer["meta_num"] = 0;
            return answer;
        }

        /// <summary>
        /// Ends a battle. A win (result 1) records the clear, the best time and the missions the
        /// client achieved, and pays the quest's player exp (levels by m_level_user), coins and the
        /// crew exp to the gear's riders (levels by m_character_exp). A loss records nothing.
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
            if (Int(body["result"]) != 1)
            {
                return answer;
            }
            var quest = Master.Row("SELECT * FROM m_quest WHERE id = $id", ("$id", battle.quest_id));
            float time = body["clear_time"] == null ? 0 : (float)body["clear_time"];
            var clear = u.quest_clears.Find(c => c.quest_id == battle.quest_id);
            if (clear == null)
            {
                clear = new QuestClear { quest_id = battle.quest_id, best_time = time };
                u.quest_clears.Add(clear);
            }
            clear.clear_count++;
            clear.best_time = Math.Min(clear.best_time, time);
            foreach (JToken m in body["missions"] ?? new JArray())
            {
                if (!clear.missions.Contains(Int(m)))
                {
                    clear.missions.Add(Int(m));
                }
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
    }
}
