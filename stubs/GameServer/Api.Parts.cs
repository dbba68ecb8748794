// Stand-in for the game's server: making parts in the parts factory, from the materials of a part's recipe
// (m_gear_parts_creation_detail) or from the parts its composition asks for (m_gear_parts_composition_detail).
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>
        /// The factory's price of a part (creation_price or composition_price) less the gear
        /// factory's discount, as for a gear's assembly.
        /// </summary>
        int FactoryPrice(User u, Dictionary<string, object> part, string column)
        {
            int lv = u.facilities.TryGetValue(2, out var l) ? l : 0;
            int discount = MasterData.Int(Master.Row("SELECT effect_value1 FROM m_facility_development WHERE type = 2 AND lv = $lv", ("$lv", lv)), "effect_value1");
            return (int)System.Math.Round(MasterData.Int(part, column) * ((10000 - discount) / 10000f), System.MidpointRounding.AwayFromZero);
        }

        Dictionary<string, object> FactoryPart(JObject body)
        {
            var part = Master.Row("SELECT * FROM m_gear_parts WHERE id = $id", ("$id", Int(body["gear_parts_id"])));
            if (part == null)
            {
                throw new ApiError(6001, "パーツがありません");
            }
            return part;
        }

        /// <summary>
        /// Makes a part from its recipe: each recipe line's materials are taken, and the price.
        /// </summary>
        Dictionary<string, object> PartsCreate(User u, JObject body)
        {
            var answer = Answer();
            var part = FactoryPart(body);
            int id = MasterData.Int(part, "id");
            var recipe = Master.Rows("SELECT material_id, quantity FROM m_gear_parts_creation_detail WHERE gear_parts_id = $id", ("$id", id))
                .GroupBy(r => MasterData.Int(r, "material_id")).ToDictionary(g => g.Key, g => g.Sum(r => MasterData.Int(r, "quantity")));
            if (recipe.Count == 0)
            {
                throw new ApiError(6002, "素材から作れないパーツです");
            }
            if (recipe.Any(r => (u.materials.TryGetValue(r.Key, out var have) ? have : 0) < r.Value))
            {
                throw new ApiError(6003, "素材が足りません");
            }
            TakeCoin(u, (ulong)FactoryPrice(u, part, "creation_price"), answer);
            foreach (var r in recipe)
            {
                u.materials[r.Key] -= r.Value;
            }
            answer["update_material"] = recipe.Keys.Select(m => (object)new Dictionary<string, object> { { "id", m }, { "count", u.materials[m] } }).ToList();
            answer["add_parts"] = new List<object> { PartView(State.AddPart(u, id)) };
            return answer;
        }

        /// <summary>
        /// Makes a part from the parts its composition asks for: the parts sent (free ones, one for
        /// each part asked) are taken, and the price.
        /// </summary>
        Dictionary<string, object> PartsComposition(User u, JObject body)
        {
            var answer = Answer();
            var part = FactoryPart(body);
            int id = MasterData.Int(part, "id");
            var required = Master.Rows("SELECT d.gear_parts_id FROM m_gear_parts_composition c JOIN m_gear_parts_composition_detail d ON d.gear_parts_composition_id = c.id WHERE c.gear_parts_id = $id", ("$id", id))
                .Select(r => MasterData.Int(r, "gear_parts_id")).ToList();
            var sent = ((body["parts"] as JArray) ?? new JArray()).Select(ULong).Distinct().Select(uid => u.parts.Find(p => p.uid == uid)).ToList();
            if (required.Count == 0)
            {
                throw new ApiError(6004, "パーツから作れないパーツです");
            }
            if (sent.Any(p => p == null || u.gears.Any(g => g.parts.Contains(p.uid))) || sent.Count != required.Count
                || required.Any(r => sent.Count(p => p.id == r) < required.Count(x => x == r)))
            {
                throw new ApiError(6005, "パーツが足りません");
            }
            TakeCoin(u, (ulong)FactoryPrice(u, part, "composition_price"), answer);
            sent.ForEach(p => u.parts.Remove(p));
            answer["add_parts"] = new List<object> { PartView(State.AddPart(u, id)) };
            return answer;
        }
    }
}
