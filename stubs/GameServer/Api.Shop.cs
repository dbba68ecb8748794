// Stand-in for the game's server: the shop (in-game currencies) and its purchase history.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>
        /// Every shop item with the count the user has bought.
        /// </summary>
        Dictionary<string, object> ShopInfo(User u, JObject body)
        {
            var list = Master.Rows("SELECT id FROM m_shop_item").Select(r =>
            {
                int id = MasterData.Int(r, "id");
                return (object)new Dictionary<string, object> { { "id", id }, { "count", u.shop_history.TryGetValue(id, out int n) ? n : 0 } };
            }).ToList();
            return new Dictionary<string, object> { { "shop_history", list } };
        }

        /// <summary>
        /// The billing items the user has bought, with their counts.
        /// </summary>
        Dictionary<string, object> ChargesItemInfo(User u, JObject body)
        {
            return new Dictionary<string, object>
            {
                { "charges_item_info", u.billing_history.Select(kv => (object)new Dictionary<string, object> { { "item_id", kv.Key }, { "purchase_num", kv.Value } }).ToList() },
            };
        }

        /// <summary>
        /// Buys count of a shop item while it is on sale and within its limit: takes count times
        /// the unit price (money, item or material) and sends count times its details to the
        /// present box as one present.
        /// </summary>
        Dictionary<string, object> ShopBuy(User u, JObject body)
        {
            int id = Int(body["shop_item_id"]);
            int count = Int(body["count"]);
            var item = Master.Row("SELECT * FROM m_shop_item WHERE id = $id", ("$id", id));
            if (item == null || count <= 0)
            {
                throw new ApiError(5001, "購入できない商品です");
            }
            if (DateTime.Parse((string)item["enabled_to"]) < DateTime.Now)
            {
                throw new ApiError(5002, "販売期間が終了しました");
            }
            int bought = u.shop_history.TryGetValue(id, out int n) ? n : 0;
            int limit = MasterData.Int(item, "limit_count");
            if (limit != 0 && bought + count > limit)
            {
                throw new ApiError(5003, "購入回数の上限を超えています");
            }

            var answer = Answer();
            int priceId = MasterData.Int(item, "possession_id");
            ulong price = (ulong)MasterData.Int(item, "quantity") * (ulong)count;
            switch (MasterData.Int(item, "possession_type"))
            {
                case 1:
                    if (priceId == 0)
                    {
                        TakeCoin(u, price, answer);
                    }
                    else
                    {
                        TakeStone(u, price, answer);
                    }
                    break;
                case 2:
                case 3:
                    var have = MasterData.Int(item, "possession_type") == 2 ? u.items : u.materials;
                    int held = have.TryGetValue(priceId, out int h) ? h : 0;
                    if ((ulong)held < price)
                    {
                        throw new ApiError(5004, "所持数が足りません");
                    }
                    have[priceId] = held - (int)price;
                    answer[have == u.items ? "update_item" : "update_material"] = new List<object>
                    {
                        new Dictionary<string, object> { { "id", priceId }, { "count", have[priceId] } },
                    };
                    break;
                default:
                    throw new ApiError(5001, "購入できない商品です");
            }

            var present = new Present { uid = State.NewUid(), distribution_date = State.Now, lmit_time = State.Now + 30 * 86400, msg = (string)item["name"] };
            foreach (var d in Master.Rows("SELECT * FROM m_shop_item_detail WHERE shop_item_id = $id", ("$id", id)))
            {
                int pid = MasterData.Int(d, "possession_id");
                var reward = new Reward { id = pid, value = MasterData.Int(d, "quantity") * count };
                switch (MasterData.Int(d, "possession_type"))
                {
                    case 1:
                        if (pid == 0) present.mny_coin += (ulong)reward.value; else present.mny_aura_stone += (ulong)reward.value;
                        break;
                    case 2: present.item.Add(reward); break;
                    case 3: present.material.Add(reward); break;
                    case 5: present.parts.Add(reward); break;
                    case 6: present.chara.Add(reward); break;
                }
            }
            u.presents.Add(present);
            u.shop_history[id] = bought + count;
            answer["present_value"] = u.presents.Count;
            return answer;
        }
    }
}
