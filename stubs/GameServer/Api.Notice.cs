// Stand-in for the game's server: notices and the present box.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>
        /// Serves a user's notices and present box: it lists notices newest first, NoticePageSize
        /// at a time, filtered by type and by a cursor that keeps only uids below tail_uid, and
        /// marks them read one at a time or by type. It also pages the presents and receives chosen
        /// ones, which credits their coins, stones, items, materials, parts and crews, removes each
        /// received present and reports the changed totals, with a warning that counts the unknown
        /// or expired ones it skipped.
        /// </summary>
        const int NoticePageSize = 20;

        /// <summary>
        /// The user's notices of notice_type (0: every type), newest first; tail_uid asks for the
        /// ones older than that notice.
        /// </summary>
        Dictionary<string, object> NoticeInfo(User u, JObject body)
        {
            int type = Int(body["notice_type"]);
            int tail = Int(body["tail_uid"]);
            var list = u.notices
                .Where(n => (type == 0 || n.notice_type == type) && (tail == 0 || n.uid < tail))
                .OrderByDescending(n => n.uid).Take(NoticePageSize)
                .Select(n => (object)new Dictionary<string, object>
                {
                    { "uid", n.uid }, { "notice_type", n.notice_type }, { "order", n.order }, { "un_read", n.read ? 0 : 1 },
                    { "msg", n.msg }, { "link", n.link }, { "date_at", n.date_at }, { "subtype", n.subtype },
                }).ToList();
            return new Dictionary<string, object> { { "update_notice", list } };
        }

        Dictionary<string, object> NoticeRead(User u, JObject body)
        {
            int uid = Int(body["notice_uid"]);
            var notice = u.notices.Find(n => n.uid == uid);
            if (notice == null)
            {
                throw new ApiError(2001, "お知らせがありません");
            }
            notice.read = true;
            return Answer();
        }

        Dictionary<string, object> NoticeReadAll(User u, JObject body)
        {
            int type = Int(body["notice_type"]);
            u.notices.Where(n => type == 0 || n.notice_type == type).ToList().ForEach(n => n.read = true);
            return Answer();
        }

        /// <summary>
        /// One page (1-based) of count presents, oldest first.
        /// </summary>
        Dictionary<string, object> PresentInfo(User u, JObject body)
        {
            int page = Math.Max(1, Int(body["page"]));
            int count = Math.Max(1, Int(body["count"]));
            var list = u.presents.Skip((page - 1) * count).Take(count).Select(p => (object)new Dictionary<string, object>
            {
                { "uid", p.uid }, { "mny_coin", p.mny_coin }, { "mny_aura_stone", p.mny_aura_stone },
                { "lmit_time", p.lmit_time }, { "distribution_date", p.distribution_date }, { "msg", p.msg },
                { "item", Rewards(p.item) }, { "material", Rewards(p.material) }, { "parts", Rewards(p.parts) }, { "chara", Rewards(p.chara) },
            }).ToList();
            return new Dictionary<string, object>
            {
                { "present_info", list },
                { "max_page_count", (u.presents.Count + count - 1) / count },
            };
        }

        static List<object> Rewards(List<Reward> list)
        {
            return list.Select(r => (object)new Dictionary<string, object> { { "id", r.id }, { "value", r.value } }).ToList();
        }

        /// <summary>
        /// Gives the named presents' coins, stones, items, materials, parts and crews and removes
        /// them from the box. An unknown or expired present is left out with a warning.
        /// </summary>
        Dictionary<string, object> PresentReceive(User u, JObject body)
        {
            var answer = Answer();
            var received = new List<object>();
            var addChara = new List<object>();
            var addParts = new List<object>();
            var items = new HashSet<int>();
            var materials = new HashSet<int>();
            ulong coin = u.mny_coin, stone = u.mny_aura_stone;
            int skipped = 0;
            foreach (var entry in (body["present"] as JArray) ?? new JArray())
            {
                ulong uid = ULong(entry["uid"]);
                var p = u.presents.Find(x => x.uid == uid);
                if (p == null || p.lmit_time < State.Now)
                {
                    skipped++;
                    continue;
                }
                u.mny_coin += p.mny_coin;
                u.mny_aura_stone += p.mny_aura_stone;
                p.item.ForEach(r => { Grant(u, 2, r.id, r.value); items.Add(r.id); });
                p.material.ForEach(r => { Grant(u, 3, r.id, r.value); materials.Add(r.id); });
                foreach (var r in p.parts)
                {
                    for (int n = 0; n < r.value; n++) addParts.Add(PartView(State.AddPart(u, r.id)));
                }
                foreach (var r in p.chara)
                {
                    for (int n = 0; n < r.value; n++) addChara.Add(CharaView(State.AddChara(u, r.id)));
                }
                u.presents.Remove(p);
                received.Add(new Dictionary<string, object> { { "uid", uid } });
            }
            if (coin != u.mny_coin) Status(answer)["mny_coin"] = Change(coin, u.mny_coin);
            if (stone != u.mny_aura_stone) Status(answer)["mny_aura_stone"] = Change(stone, u.mny_aura_stone);
            answer["present_receive"] = received;
            answer["add_chara"] = addChara;
            answer["add_parts"] = addParts;
            answer["update_item"] = items.Select(id => (object)new Dictionary<string, object> { { "id", id }, { "count", u.items[id] } }).ToList();
            answer["update_material"] = materials.Select(id => (object)new Dictionary<string, object> { { "id", id }, { "count", u.materials[id] } }).ToList();
            if (skipped > 0)
            {
                answer["warning"] = new Dictionary<string, object> { { "code", 3001 }, { "msg", skipped + "件のプレゼントは受け取れませんでした" } };
            }
            return answer;
        }
    }
}
