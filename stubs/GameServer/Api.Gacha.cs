// Stand-in for the game's server: the gacha (banners from m_gacha, draws weighted by m_gacha_lot,
// the latest draws of each gacha) and the user's items.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        // Draw types (the client's Def.Enum.GachaDrawType bits) and ticket effects (m_item.effect_type).
        const int MoneyDrawOne = 1, MoneyDrawTen = 2, ItemDrawOne = 4, ItemDrawTen = 8;
        const int TicketOne = 10, TicketTen = 11;
        const int HistoryCount = 3;

        /// <summary>
        /// Seeded, so a run's draws can be replayed.
        /// </summary>
        public Random GachaRandom = new Random(14);

        class GachaDrawRecord
        {
            public int gacha_id;
            public string user_name;
            public int character_id;
            public long time;
        }

        readonly List<GachaDrawRecord> _gachaHistory = new List<GachaDrawRecord>();

        /// <summary>
        /// The gachas open now, each with its ten-draw extras and its latest draws (newest first).
        /// </summary>
        Dictionary<string, object> GachaInfo(User u, JObject body)
        {
            long now = State.Now;
            var list = new List<object>();
            foreach (var row in Master.Rows("SELECT * FROM m_gacha ORDER BY id"))
            {
                long from = Time(row["enabled_from"]), to = Time(row["enabled_to"]);
                if (now < from || now > to)
                {
                    continue;
                }
                int id = MasterData.Int(row, "id");
                list.Add(new Dictionary<string, object>
                {
                    { "id", id }, { "name", row["name"] }, { "description", row["description"] },
                    { "series_id", MasterData.Int(row, "series_id") }, { "draw_type", MasterData.Int(row, "draw_type") },
                    { "money_type", MasterData.Int(row, "money_type") },
                    { "price_single", MasterData.Int(row, "price_single") }, { "price_ten", MasterData.Int(row, "price_ten") },
                    { "banner_small_img_id", MasterData.Int(row, "banner_small_img_id") }, { "banner_big_img_id", MasterData.Int(row, "banner_big_img_id") },
                    { "banner_img_url", row["banner_img_url"] }, { "limit_time", MasterData.Int(row, "limit_time") },
                    { "purchase_limit_count", MasterData.Int(row, "purchase_limit_count") },
                    { "enabled_from", from }, { "enabled_to", to },
                    { "extra", Master.Rows("SELECT * FROM m_gacha_extra WHERE gacha_id = $id", ("$id", id)).Select(e => (object)new Dictionary<string, object>
                        {
                            { "possession_type", MasterData.Int(e, "possession_type") }, { "possession_id", MasterData.Int(e, "possession_id") },
                            { "quantity", MasterData.Int(e, "quantity") },
                        }).ToList() },
                    { "history", _gachaHistory.Where(h => h.gacha_id == id).Reverse().Take(HistoryCount).Select(h => (object)new Dictionary<string, object>
                        {
                            { "character_id", h.character_id }, { "user_name", h.user_name }, { "time", h.time },
                        }).ToList() },
                });
            }
            return new Dictionary<string, object> { { "gacha_info", list } };
        }

        static long Time(object text)
        {
            return new DateTimeOffset(DateTime.ParseExact((string)text, "yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture), TimeSpan.Zero).ToUnixTimeSeconds();
        }

        Dictionary<string, object> ItemInfo(User u, JObject body)
        {
            return new Dictionary<string, object>
            {
                { "user_item", u.items.Where(kv => kv.Value > 0).Select(kv => (object)new Dictionary<string, object> { { "id", kv.Key }, { "count", kv.Value } }).ToList() },
            };
        }

        /// <summary>
        /// Draws gacha_id count times by draw_type (one or ten crews each): takes the price in the
        /// gacha's money (or one ticket of the gacha's series each time), picks each crew by the
        /// m_gacha_lot weights, adds the crews to the user (those beyond max_chara_count to a
        /// present) and, for ten-draws, the m_gacha_extra possessions.
        /// </summary>
        Dictionary<string, object> GachaDraw(User u, JObject body)
        {
            int id = Int(body["gacha_id"]), drawType = Int(body["draw_type"]), itemId = Int(body["item_id"]);
            int count = Math.Max(1, Int(body["count"]));
            var gacha = Master.Row("SELECT * FROM m_gacha WHERE id = $id", ("$id", id));
            if (gacha == null)
            {
                throw new ApiError(6001, "ガチャがありません");
            }
            if ((MasterData.Int(gacha, "draw_type") & drawType) == 0 || (drawType & (drawType - 1)) != 0)
            {
                throw new ApiError(6002, "このガチャは引けません");
            }
            var lots = Master.Rows("SELECT character_id, weight FROM m_gacha_lot WHERE gacha_id = $id AND weight > 0", ("$id", id));
            if (lots.Count == 0)
            {
                throw new ApiError(6003, "ガチャの中身がありません");
            }
            bool ten = drawType == MoneyDrawTen || drawType == ItemDrawTen;
            var answer = Answer();
            if (drawType == MoneyDrawOne || drawType == MoneyDrawTen)
            {
                ulong price = (ulong)MasterData.Int(gacha, ten ? "price_ten" : "price_single") * (ulong)count;
                if (MasterData.Int(gacha, "money_type") == 0)
                {
                    TakeCoin(u, price, answer);
                }
                else
                {
                    TakeStone(u, price, answer);
                }
            }
            else
            {
                var ticket = Master.Row("SELECT id FROM m_item WHERE id = $id AND effect_type = $t AND effect_value = $s",
                    ("$id", itemId), ("$t", ten ? TicketTen : TicketOne), ("$s", MasterData.Int(gacha, "series_id")));
                if (ticket == null || !u.items.TryGetValue(itemId, out int have) || have < count)
                {
                    throw new ApiError(6004, "チケット数が足りません");
                }
                u.items[itemId] = have - count;
                answer["update_item"] = new List<object> { new Dictionary<string, object> { { "id", itemId }, { "count", have - count } } };
            }

            int total = lots.Sum(l => MasterData.Int(l, "weight"));
            var added = new List<object>();
            Present box = null;
            for (int n = 0; n < count * (ten ? 10 : 1); n++)
            {
                int pick = GachaRandom.Next(total);
                var lot = lots.First(l => (pick -= MasterData.Int(l, "weight")) < 0);
                int charaId = MasterData.Int(lot, "character_id");
                bool isNew = !u.charas.Exists(c => c.id == charaId);
                Dictionary<string, object> view;
                if (u.charas.Count >= u.max_chara_count)
                {
                    // No room in the crew storage: the crew goes to the present box.
                    if (box == null)
                    {
                        box = new Present { uid = State.NewUid(), distribution_date = State.Now, lmit_time = State.Now + 30 * 86400, msg = (string)gacha["name"] };
                        u.presents.Add(box);
                    }
                    box.chara.Add(new Reward { id = charaId, value = 1 });
                    view = CharaView(new Chara { id = charaId });
                    view["is_present"] = true;
                }
                else
                {
                    view = CharaView(State.AddChara(u, charaId));
                    view["is_present"] = false;
                }
                view["is_new"] = isNew;
                added.Add(view);
                _gachaHistory.Add(new GachaDrawRecord { gacha_id = id, user_name = u.name, character_id = charaId, time = State.Now });
            }
            answer["add_chara"] = added;
            if (ten)
            {
                foreach (var e in Master.Rows("SELECT * FROM m_gacha_extra WHERE gacha_id = $id", ("$id", id)))
                {
                    int type = MasterData.Int(e, "possession_type"), pid = MasterData.Int(e, "possession_id");
                    Grant(u, type, pid, MasterData.Int(e, "quantity") * count);
                    if (type == 2)
                    {
                        if (!answer.ContainsKey("update_item"))
                        {
                            answer["update_item"] = new List<object>();
                        }
                        ((List<object>)answer["update_item"]).Add(new Dictionary<string, object> { { "id", pid }, { "count", u.items[pid] } });
                    }
                }
            }
            return answer;
        }
    }
}
