// Stand-in for the game's server: gear assembly, crew merge and expeditions.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        public const int MergeCoinPerFeed = 100;
        public const int MaxLvPerRank = 5;

        /// <summary>
        /// The assembly price of a gear after the factory's (facility type 2) discount, in 1/10000.
        /// </summary>
        public int AssemblyPrice(User u, int gearId)
        {
            var gear = Master.Row("SELECT assembly_price FROM m_gear WHERE id = $id", ("$id", gearId));
            if (gear == null)
            {
                throw new ApiError(4001, "ギアがありません");
            }
            int lv = u.facilities.TryGetValue(2, out var l) ? l : 0;
            int discount = MasterData.Int(Master.Row("SELECT effect_value1 FROM m_facility_development WHERE type = 2 AND lv = $lv", ("$lv", lv)), "effect_value1");
            return (int)(MasterData.Int(gear, "assembly_price") * ((10000 - discount) / 10000f));
        }

        /// <summary>
        /// uid null builds a new gear of id from seven free parts of that gear (one a slot) and
        /// takes its price; an existing uid gets the given parts and riders. Riders taken from
        /// another gear leave it.
        /// </summary>
        Dictionary<string, object> GearAssemble(User u, JObject body)
        {
            var answer = Answer();
            var req = (body["gear"] as JArray)?.FirstOrDefault() as JObject;
            if (req == null)
            {
                throw new ApiError(4000, "gear がありません");
            }
            ulong uid = ULong(req["uid"]);
            int id = Int(req["id"]);
            Gear gear;
            if (uid == 0)
            {
                if (u.gears.Count >= u.max_gear_count)
                {
                    throw new ApiError(4002, "ギアガレージがいっぱいです");
                }
                gear = new Gear { uid = State.NewUid(), id = id };
            }
            else
            {
                gear = u.gears.Find(g => g.uid == uid);
                if (gear == null)
                {
                    throw new ApiError(4003, "ギアがありません");
                }
            }

            var slots = new ulong[7];
            foreach (var p in (req["parts"] as JArray) ?? new JArray())
            {
                ulong puid = ULong(p["uid"]);
                var part = u.parts.Find(x => x.uid == puid);
                if (part == null || part.id / 100 != gear.id || slots[part.id % 100] != 0)
                {
                    throw new ApiError(4004, "パーツが合いません");
                }
                if (u.gears.Any(g => g != gear && g.parts.Contains(puid)))
                {
                    throw new ApiError(4005, "パーツは他のギアに付いています");
                }
                slots[part.id % 100] = puid;
            }
            if (slots.Any(s => s == 0))
            {
                throw new ApiError(4006, "パーツが足りません");
            }

            if (uid == 0)
            {
                TakeCoin(u, (ulong)AssemblyPrice(u, id), answer);
                u.gears.Add(gear);
            }
            gear.parts = slots;

            if (req["chara"] is JArray riders)
            {
                var uids = riders.Select(r => ULong(r["uid"])).ToList();
                if (uids.Any(c => c != 0 && u.charas.All(x => x.uid != c)))
                {
                    throw new ApiError(4007, "クルーがいません");
                }
                u.charas.Where(c => c.gear_uid == gear.uid).ToList().ForEach(c => { c.gear_uid = 0; c.gear_order = -1; });
                for (int i = 0; i < uids.Count && i < 5; i++)
                {
                    var c = u.charas.Find(x => x.uid == uids[i]);
                    if (c != null)
                    {
                        c.gear_uid = gear.uid;
                        c.gear_order = i;
                    }
                }
            }
            if (Int(req["is_main"]) == 1)
            {
                u.main_gear_uid = gear.uid;
                answer["main_gear"] = new Dictionary<string, object> { { "uid", gear.uid }, { "id", gear.id } };
            }
            answer[uid == 0 ? "add_gear" : "update_gear"] = GearView(u, gear);
            return answer;
        }

        /// <summary>
        /// Takes a gear apart: its parts become free and its riders leave. Not the main gear nor one
        /// on an expedition.
        /// </summary>
        Dictionary<string, object> GearDisassemble(User u, JObject body)
        {
            foreach (var req in (body["gear"] as JArray) ?? new JArray())
            {
                ulong uid = ULong(req["uid"]);
                var gear = u.gears.Find(g => g.uid == uid);
                if (gear == null)
                {
                    throw new ApiError(4003, "ギアがありません");
                }
                if (gear.uid == u.main_gear_uid || gear.is_expedition)
                {
                    throw new ApiError(4008, "このギアは分解できません");
                }
                u.charas.Where(c => c.gear_uid == uid).ToList().ForEach(c => { c.gear_uid = 0; c.gear_order = -1; });
                u.gears.Remove(gear);
            }
            return Answer();
        }

        /// <summary>
        /// Feeds crews to a base crew: feeds all of the same crew (id), as crew storage's limit-break
        /// button picks them, are a limit break, each raising the base's rank (up to
        /// m_character.max_rank) and its top level by MaxLvPerRank; any other feeds are a training:
        /// each one's m_character_exp.add_exp (by its rarity and level) goes to the base, whose level
        /// follows required_exp up to its top level. The feeds are removed and each costs
        /// MergeCoinPerFeed coins. Crews riding a gear cannot be fed, nor exp given at the top level.
        /// </summary>
        Dictionary<string, object> CharaMerge(User u, JObject body)
        {
            var answer = Answer();
            ulong baseUid = ULong(body["chara_base"]?["uid"]);
            var baseChara = u.charas.Find(c => c.uid == baseUid);
            var feeds = ((body["chara_feed"] as JArray) ?? new JArray()).Select(f => ULong(f["uid"])).Distinct()
                .Select(f => u.charas.Find(c => c.uid == f)).ToList();
            if (baseChara == null || feeds.Count == 0 || feeds.Any(f => f == null || f == baseChara))
            {
                throw new ApiError(5001, "クルーがいません");
            }
            if (feeds.Any(f => f.gear_uid != 0))
            {
                throw new ApiError(5002, "ギアに乗っているクルーは素材にできません");
            }
            var limitBreaks = feeds.All(f => f.id == baseChara.id) ? feeds : new List<Chara>();
            var expFeeds = feeds.Except(limitBreaks).ToList();
            int maxRank = MasterData.Int(Master.Row("SELECT max_rank FROM m_character WHERE id = $id", ("$id", baseChara.id)), "max_rank");
            if (baseChara.rank + limitBreaks.Count > maxRank)
            {
                throw new ApiError(5003, "これ以上限界突破できません");
            }
            if (expFeeds.Count > 0 && limitBreaks.Count == 0 && baseChara.lv >= baseChara.max_lv)
            {
                throw new ApiError(5004, "レベルが最大です");
            }
            TakeCoin(u, (ulong)(MergeCoinPerFeed * feeds.Count), answer);

            int rankBefore = baseChara.rank, maxLvBefore = baseChara.max_lv;
            baseChara.rank += limitBreaks.Count;
            baseChara.max_lv += MaxLvPerRank * limitBreaks.Count;
            int gain = 0;
            foreach (var f in expFeeds)
            {
                gain += MasterData.Int(Master.Row("SELECT add_exp FROM m_character_exp WHERE rarity = $r AND lv = $lv",
                    ("$r", Rarity(f.id)), ("$lv", f.lv)), "add_exp");
            }
            feeds.ForEach(f => u.charas.Remove(f));
            int lvBefore = baseChara.lv, expBefore = baseChara.exp;
            baseChara.exp += gain;
            var lvRow = Master.Row("SELECT MAX(lv) AS lv FROM m_character_exp WHERE rarity = $r AND required_exp <= $exp",
                ("$r", Rarity(baseChara.id)), ("$exp", baseChara.exp));
            baseChara.lv = Math.Min(baseChara.max_lv, Math.Max(baseChara.lv, MasterData.Int(lvRow, "lv")));

            var update = new Dictionary<string, object>
            {
                { "uid", baseChara.uid }, { "id", baseChara.id },
                { "lv", Change(lvBefore, baseChara.lv) }, { "exp", Change(expBefore, baseChara.exp) },
            };
            if (limitBreaks.Count > 0)
            {
                update["rank"] = Change(rankBefore, baseChara.rank);
                update["max_lv"] = Change(maxLvBefore, baseChara.max_lv);
            }
            answer["update_chara"] = new List<object> { update };
            answer["delete_chara"] = feeds.Select(f => (object)new Dictionary<string, object> { { "uid", f.uid } }).ToList();
            answer["success_value"] = 1;
            return answer;
        }

        int Rarity(int charaId)
        {
            return MasterData.Int(Master.Row("SELECT rarity FROM m_character WHERE id = $id", ("$id", charaId)), "rarity");
        }

        /// <summary>
        /// Sends a gear on a quest's expedition: takes the quest's stamina, ends after its
        /// expedition_time.
        /// </summary>
        Dictionary<string, object> ExpeditionRegist(User u, JObject body)
        {
            var answer = Answer();
            int questId = Int(body["quest_id"]);
            ulong gearUid = ULong(body["gear_id"]);
            var gear = u.gears.Find(g => g.uid == gearUid);
            var quest = Master.Row("SELECT * FROM m_quest WHERE id = $id", ("$id", questId));
            if (gear == null || quest == null)
            {
                throw new ApiError(6001, "遠征できません");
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
            Status(answer)["stamina"] = Change(u.stamina, u.stamina - stamina);
            u.stamina -= stamina;
            gear.is_expedition = true;
            var e = new Expedition { uid = State.NewSmallUid(), quest_id = questId, gear_uid = gearUid, end_time = State.Now + MasterData.Int(quest, "expedition_time") };
            u.expeditions.Add(e);
            answer["expedition_info"] = ExpeditionView(e);
            return answer;
        }
    }
}
