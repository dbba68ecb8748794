// Stand-in for the game's server: login and the home badges.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        /// <summary>
        /// Logs in the user of body.user_id; an unknown or missing id makes a new user from the
        /// seed's template. A first login of the day grants the next login bonus day.
        /// </summary>
        Dictionary<string, object> Login(JObject body)
        {
            ulong uid = ULong(body["user_id"]);
            var u = uid == 0 ? null : State.FindUser(uid);
            if (u == null)
            {
                u = State.CreateUser(uid);
            }
            u.last_login = State.Now;

            object bonus = null;
            string today = DateTime.Now.ToString("yyyy-MM-dd");
            if (u.login_bonus_date != today)
            {
                int days = Math.Max(1, Convert.ToInt32(Master.Row("SELECT COUNT(*) AS n FROM m_login_bonus")["n"]));
                u.login_bonus_day = u.login_bonus_day % days + 1;
                u.login_bonus_date = today;
                var row = Master.Row("SELECT * FROM m_login_bonus WHERE days = $d", ("$d", u.login_bonus_day));
                if (row != null)
                {
                    Grant(u, MasterData.Int(row, "possession_type"), MasterData.Int(row, "possession_id"), MasterData.Int(row, "quantity"));
                }
                bonus = new Dictionary<string, object> { { "day", u.login_bonus_day }, { "date", today } };
            }

            var guild = State.FindGuild(u.guild_id);
            var main = u.gears.Find(g => g.uid == u.main_gear_uid);
            return new Dictionary<string, object>
            {
                { "user_id", u.uid },
                { "socket_token", NewSocketToken(u) },
                { "user_detail", UserDetail(u) },
                { "user_character", u.charas.Select(c => (object)new Dictionary<string, object>
                    {
                        { "id", c.uid }, { "user_id", u.uid }, { "character_id", c.id }, { "user_gear_id", c.gear_uid },
                        { "in_gear_order", c.gear_order }, { "rank", c.rank }, { "lv", c.lv }, { "max_lv", c.max_lv }, { "exp", c.exp },
                    }).ToList() },
                { "user_parts", u.parts.Select(p => (object)PartView(p)).ToList() },
                { "user_gear", u.gears.Select(g => (object)GearView(u, g)).ToList() },
                { "main_gear", main == null ? null : new Dictionary<string, object> { { "uid", main.uid }, { "id", main.id } } },
                { "user_item", u.items.Select(kv => (object)new Dictionary<string, object> { { "id", kv.Key }, { "count", kv.Value } }).ToList() },
                { "user_material", u.materials.Select(kv => (object)new Dictionary<string, object> { { "id", kv.Key }, { "count", kv.Value } }).ToList() },
                { "user_facility", u.facilities.Select(kv => (object)new Dictionary<string, object> { { "type", kv.Key }, { "lv", kv.Value } }).ToList() },
                { "expedition_info", u.expeditions.Select(e => (object)ExpeditionView(e)).ToList() },
                { "guild_detail", guild == null ? null : GuildDetail(guild) },
                { "login_bonus", bonus },
                { "first_tutorial_step", u.first_tutorial_step },
                { "finished_tutorials", u.finished_tutorials.Cast<object>().ToList() },
                { "master", new Dictionary<string, object> { { "name", MasterData.Name }, { "version", Master.Version }, { "url", MasterUrl } } },
            }.Concat(FriendLists(u)).ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        /// <summary>
        /// Another user's details.
        /// </summary>
        Dictionary<string, object> UserDetailOf(User u, JObject body)
        {
            var target = State.FindUser(ULong(body["target_user_id"]));
            if (target == null)
            {
                throw new ApiError(1004, "ユーザーが見つかりません");
            }
            return new Dictionary<string, object> { { "user_detail", UserDetail(target) } };
        }

        /// <summary>
        /// Counts for the home screen's badges.
        /// </summary>
        Dictionary<string, object> HomeInfo(User u, JObject body)
        {
            var guild = State.FindGuild(u.guild_id);
            int requests = guild != null && (u.guild_role == 1 || u.guild_role == 2) ? guild.requests.Count : 0;
            return new Dictionary<string, object>
            {
                { "present_value", u.presents.Count },
                { "notice_value", u.notices.Count(n => !n.read) },
                { "friend_friend_request", u.friend_requests.Count },
                { "guild_join_request", requests },
                { "achievement_not_received", 0 },
                { "expedition_value", u.expeditions.Count(e => e.end_time <= State.Now) },
            };
        }

        /// <summary>
        /// Gives a possession (Def.Enum.PossessionType): 1 money (id 0 coin, else aura stone),
        /// 2 item, 3 material, 5 part, 6 crew.
        /// </summary>
        void Grant(User u, int type, int id, int quantity)
        {
            switch (type)
            {
                case 1: if (id == 0) u.mny_coin += (ulong)quantity; else u.mny_aura_stone += (ulong)quantity; break;
                case 2: u.items[id] = (u.items.TryGetValue(id, out var i) ? i : 0) + quantity; break;
                case 3: u.materials[id] = (u.materials.TryGetValue(id, out var m) ? m : 0) + quantity; break;
                case 5: for (int n = 0; n < quantity; n++) State.AddPart(u, id); break;
                case 6: for (int n = 0; n < quantity; n++) State.AddChara(u, id); break;
            }
        }

        static Dictionary<string, object> ExpeditionView(Expedition e)
        {
            return new Dictionary<string, object>
            {
                { "uid", e.uid }, { "id", e.quest_id }, { "gear_uid", e.gear_uid }, { "unix_time", e.end_time },
            };
        }
    }
}
