// Stand-in for the game's server: the parts bazaar. The market's pages are HTTP paths; selling, buying and
// cancelling are events on the socket's "bazaar:" channel, and each change pushes "reload" to the topic.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    /// <summary>
    /// A part on the market: taken from its seller while listed.
    /// </summary>
    public class Listing
    {
        public ulong uid;
        public ulong user_id;
        public Part part;
        public int price;
        public long date;
    }

    public partial class GameServer
    {
        const int BazaarFacilityType = 10;
        const int MaxBazaarPrice = 999999;

        void AddBazaarRoutes()
        {
            _routes["/api/bazaar/list"] = BazaarList;
            _routes["/api/bazaar/my_list"] = BazaarMyList;
            _channels["bazaar:"] = BazaarChannel;
        }

        Dictionary<string, object> BazaarList(User u, JObject body)
        {
            int gearId = Int(body["gear_id"]);
            int partsType = Int(body["parts_type"]);
            var list = State.Bazaar.Where(l => l.user_id != u.uid).Where(l =>
            {
                var row = Master.Row("SELECT gear_id, gear_parts_type FROM m_gear_parts WHERE id = $id", ("$id", l.part.id));
                return row != null && (gearId == 0 || MasterData.Int(row, "gear_id") == gearId)
                    && (partsType < 0 || MasterData.Int(row, "gear_parts_type") == partsType);
            }).ToList();
            var answer = BazaarPage(list, Int(body["page"]), Int(body["count"]));
            answer["my_bazaar_count"] = State.Bazaar.Count(l => l.user_id == u.uid);
            return answer;
        }

        Dictionary<string, object> BazaarMyList(User u, JObject body)
        {
            return BazaarPage(State.Bazaar.Where(l => l.user_id == u.uid).ToList(), Int(body["page"]), Int(body["count"]));
        }

        // Newest first; page 1 is the first; a count of 0 or less is one page of all.
        Dictionary<string, object> BazaarPage(List<Listing> list, int page, int count)
        {
            list = list.OrderByDescending(l => l.date).ThenByDescending(l => l.uid).ToList();
            if (count <= 0)
            {
                count = Math.Max(list.Count, 1);
            }
            return new Dictionary<string, object>
            {
                { "bazaar_list", list.Skip((Math.Max(page, 1) - 1) * count).Take(count).Select(l => (object)new Dictionary<string, object>
                    {
                        { "bazaar_uid", l.uid }, { "price", l.price }, { "user_id", l.user_id },
                        { "date", DateTimeOffset.FromUnixTimeSeconds(l.date).LocalDateTime.ToString("yyyy/MM/dd HH:mm") },
                        { "parts", PartView(l.part) },
                    }).ToList() },
                { "max_page", (list.Count + count - 1) / count },
            };
        }

        Dictionary<string, object> BazaarChannel(User u, string topic, string ev, JObject payload)
        {
            Dictionary<string, object> answer;
            switch (ev)
            {
                case "sell":
                    answer = BazaarSell(u, ULong(payload["parts_uid"]), Int(payload["price"]));
                    break;
                case "buy":
                    answer = BazaarBuy(u, ULong(payload["bazaar_uid"]), Int(payload["use_aura_stone"]) == 1);
                    break;
                case "cancel":
                    answer = BazaarCancel(u, ULong(payload["bazaar_uid"]));
                    break;
                default:
                    throw new ApiError(404, "unknown event " + ev);
            }
            Broadcast(topic, "reload", new Dictionary<string, object>());
            return answer;
        }

        /// <summary>
        /// Lists a part of the seller's that no gear carries, at a price from its base price up to
        /// 999999, while the seller's listings are fewer than the bazaar facility allows
        /// (effect_value2 of its level).
        /// </summary>
        Dictionary<string, object> BazaarSell(User u, ulong partsUid, int price)
        {
            var part = u.parts.Find(p => p.uid == partsUid);
            if (part == null)
            {
                throw new ApiError(9001, "パーツがありません");
            }
            if (u.gears.Any(g => g.parts.Contains(partsUid)))
            {
                throw new ApiError(9002, "装備中のパーツは出品できません");
            }
            var row = Master.Row("SELECT base_price FROM m_gear_parts WHERE id = $id", ("$id", part.id));
            if (price < MasterData.Int(row, "base_price") || price > MaxBazaarPrice)
            {
                throw new ApiError(9003, "出品価格が範囲外です");
            }
            u.facilities.TryGetValue(BazaarFacilityType, out int lv);
            var dev = Master.Row("SELECT effect_value2 FROM m_facility_development WHERE type = $t AND lv = $lv", ("$t", BazaarFacilityType), ("$lv", lv));
            if (State.Bazaar.Count(l => l.user_id == u.uid) >= (dev == null ? 0 : MasterData.Int(dev, "effect_value2")))
            {
                throw new ApiError(9004, "これ以上出品できません");
            }
            u.parts.Remove(part);
            var listing = new Listing { uid = State.NewUid(), user_id = u.uid, part = part, price = price, date = State.Now };
            State.Bazaar.Add(listing);
            return new Dictionary<string, object> { { "bazaar_uid", listing.uid } };
        }

        /// <summary>
        /// Buys another user's listing: the price in coins (with use_aura_stone, what the coins lack
        /// is paid in stones at exchange_rate_as_to_coin, shortage / rate + 1 of them), the part to the
        /// buyer, the price less the fee (price / bazaar_margin) to the seller.
        /// </summary>
        Dictionary<string, object> BazaarBuy(User u, ulong bazaarUid, bool useStone)
        {
            var listing = State.Bazaar.Find(l => l.uid == bazaarUid);
            if (listing == null)
            {
                throw new ApiError(9011, "既に売り切れています");
            }
            if (listing.user_id == u.uid)
            {
                throw new ApiError(9012, "自分の出品は購入できません");
            }
            var answer = Answer();
            ulong price = (ulong)listing.price;
            if (u.mny_coin < price && useStone)
            {
                ulong rate = ulong.Parse(Config("exchange_rate_as_to_coin"));
                ulong stone = (price - u.mny_coin) / rate + 1;
                TakeStone(u, stone, answer);
                u.mny_coin += stone * rate;
            }
            TakeCoin(u, price, answer);
            var seller = State.FindUser(listing.user_id);
            if (seller != null)
            {
                seller.mny_coin += price - price / ulong.Parse(Config("bazaar_margin"));
            }
            State.Bazaar.Remove(listing);
            u.parts.Add(listing.part);
            answer["add_parts"] = new List<object> { PartView(listing.part) };
            return answer;
        }

        /// <summary>
        /// Takes the user's listing back: the part returns to them.
        /// </summary>
        Dictionary<string, object> BazaarCancel(User u, ulong bazaarUid)
        {
            var listing = State.Bazaar.Find(l => l.uid == bazaarUid && l.user_id == u.uid);
            if (listing == null)
            {
                throw new ApiError(9021, "出品がありません");
            }
            State.Bazaar.Remove(listing);
            u.parts.Add(listing.part);
            return Answer();
        }

        string Config(string key)
        {
            var row = Master.Row("SELECT value FROM m_system_config WHERE key = $k", ("$k", key));
            if (row == null)
            {
                throw new ApiError(500, "no config " + key);
            }
            return row["value"].ToString();
        }
    }
}
