// Stand-in for the game's server: guilds (info, search, joining, donations, roles, invites).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        // m_guild_user_role ids.
        public const int RoleMaster = 1, RoleSubMaster = 2, RoleMember = 3;
        // m_facility type of the guild house, whose development rows price a guild's levels.
        public const int GuildHouseType = 9;

        Guild MyGuild(User u)
        {
            var g = State.FindGuild(u.guild_id);
            if (g == null)
            {
                throw new ApiError(7001, "連合に所属していません");
            }
            return g;
        }

        void NeedRole(User u, params int[] roles)
        {
            if (!roles.Contains(u.guild_role))
            {
                throw new ApiError(7002, "権限がありません");
            }
        }

        void Join(User u, Guild g)
        {
            u.guild_id = g.uid;
            u.guild_role = RoleMember;
            u.donated_coin = 0;
            State.Guilds.ForEach(x => x.requests.Remove(u.uid));
            State.Invites.RemoveAll(i => i.user_id == u.uid);
        }

        Dictionary<string, object> GuildInfo(User u, JObject body)
        {
            var g = State.FindGuild(ULong(body["guild_id"]));
            if (g == null)
            {
                throw new ApiError(7003, "連合がありません");
            }
            return new Dictionary<string, object> { { "guild_detail", GuildDetail(g) } };
        }

        /// <summary>
        /// Guilds whose name contains name; policy and lv_zone 0 take any; lv_sort 1 lowest level
        /// first, else highest first.
        /// </summary>
        Dictionary<string, object> GuildSearch(User u, JObject body)
        {
            string name = Str(body["name"]);
            int policy = Int(body["policy"]), zone = Int(body["lv_zone"]);
            var list = State.Guilds.Where(g => (name.Length == 0 || g.name.Contains(name))
                && (policy == 0 || g.policy == policy) && (zone == 0 || g.lv_zone == zone));
            list = Int(body["lv_sort"]) == 1 ? list.OrderBy(g => g.lv) : list.OrderByDescending(g => g.lv);
            return new Dictionary<string, object> { { "guild_detail", list.Select(g => (object)GuildDetail(g)).ToList() } };
        }

        /// <summary>
        /// A guild without approval takes the user at once; otherwise the request waits.
        /// </summary>
        Dictionary<string, object> GuildSendJoinRequest(User u, JObject body)
        {
            var g = State.FindGuild(ULong(body["guild_id"]));
            if (g == null || State.FindGuild(u.guild_id) != null)
            {
                throw new ApiError(7004, "加入申請できません");
            }
            if (g.approval)
            {
                if (!g.requests.Contains(u.uid)) g.requests.Add(u.uid);
            }
            else
            {
                Join(u, g);
            }
            return Answer();
        }

        Dictionary<string, object> GuildWithdrawJoinRequest(User u, JObject body)
        {
            var g = State.FindGuild(ULong(body["guild_id"]));
            if (g == null || !g.requests.Remove(u.uid))
            {
                throw new ApiError(7005, "加入申請がありません");
            }
            return Answer();
        }

        /// <summary>
        /// Moves coin from the user to the guild.
        /// </summary>
        Dictionary<string, object> GuildDonate(User u, JObject body)
        {
            var answer = Answer();
            var g = MyGuild(u);
            int coin = Int(body["coin"]);
            if (coin <= 0)
            {
                throw new ApiError(7006, "寄付できません");
            }
            TakeCoin(u, (ulong)coin, answer);
            answer["update_guild"] = new Dictionary<string, object>
            {
                { "coin", Change(g.coin, g.coin + (ulong)coin) },
                { "donated_coin", Change(g.donated_coin, g.donated_coin + (ulong)coin) },
            };
            g.coin += (ulong)coin;
            g.donated_coin += (ulong)coin;
            u.donated_coin += (ulong)coin;
            return answer;
        }

        Dictionary<string, object> GuildListUserJoinRequest(User u, JObject body)
        {
            return new Dictionary<string, object>
            {
                { "guild_detail", State.Guilds.Where(g => g.requests.Contains(u.uid)).Select(g => (object)GuildDetail(g)).ToList() },
            };
        }

        Dictionary<string, object> GuildListGuildJoinRequest(User u, JObject body)
        {
            var g = State.FindGuild(ULong(body["guild_id"]));
            if (g == null)
            {
                throw new ApiError(7003, "連合がありません");
            }
            var list = g.requests.Select(id => State.FindUser(id)).Where(x => x != null)
                .Select(x => (object)new Dictionary<string, object> { { "user_detail", UserDetail(x) } }).ToList();
            return new Dictionary<string, object> { { "accept_waiting_list", list } };
        }

        Dictionary<string, object> GuildAcceptJoinRequest(User u, JObject body)
        {
            var g = MyGuild(u);
            NeedRole(u, RoleMaster, RoleSubMaster);
            var target = State.FindUser(ULong(body["target_user_id"]));
            if (target == null || !g.requests.Contains(target.uid) || State.FindGuild(target.guild_id) != null)
            {
                throw new ApiError(7005, "加入申請がありません");
            }
            Join(target, g);
            return Answer();
        }

        Dictionary<string, object> GuildRejectJoinRequest(User u, JObject body)
        {
            var g = MyGuild(u);
            NeedRole(u, RoleMaster, RoleSubMaster);
            if (!g.requests.Remove(ULong(body["target_user_id"])))
            {
                throw new ApiError(7005, "加入申請がありません");
            }
            return Answer();
        }

        Dictionary<string, object> GuildKick(User u, JObject body)
        {
            var g = MyGuild(u);
            NeedRole(u, RoleMaster, RoleSubMaster);
            var target = State.FindUser(ULong(body["target_user_id"]));
            if (target == null || target.guild_id != g.uid || target.guild_role == RoleMaster || target == u)
            {
                throw new ApiError(7007, "除名できません");
            }
            target.guild_id = 0;
            target.guild_role = 0;
            return Answer();
        }

        /// <summary>
        /// The master can only leave a guild where nobody else is left.
        /// </summary>
        Dictionary<string, object> GuildLeave(User u, JObject body)
        {
            var g = MyGuild(u);
            if (u.guild_role == RoleMaster && State.Users.Any(x => x != u && x.guild_id == g.uid))
            {
                throw new ApiError(7008, "マスターは脱退できません");
            }
            u.guild_id = 0;
            u.guild_role = 0;
            if (!State.Users.Any(x => x.guild_id == g.uid))
            {
                State.Guilds.Remove(g);
            }
            return Answer();
        }

        Dictionary<string, object> GuildBreakUp(User u, JObject body)
        {
            var g = MyGuild(u);
            NeedRole(u, RoleMaster);
            State.Users.Where(x => x.guild_id == g.uid).ToList().ForEach(x => { x.guild_id = 0; x.guild_role = 0; });
            State.Guilds.Remove(g);
            State.Invites.RemoveAll(i => i.guild_id == g.uid);
            return Answer();
        }

        /// <summary>
        /// The master gives a member a role; giving the master role makes the giver sub master.
        /// </summary>
        Dictionary<string, object> GuildManagePosition(User u, JObject body)
        {
            var g = MyGuild(u);
            NeedRole(u, RoleMaster);
            var target = State.FindUser(ULong(body["target_user_id"]));
            int role = Int(body["role_id"]);
            if (target == null || target.guild_id != g.uid || target == u || role < RoleMaster || role > RoleMember)
            {
                throw new ApiError(7009, "役職を変更できません");
            }
            var changes = new List<object>();
            if (role == RoleMaster)
            {
                changes.Add(RoleChange(u, RoleSubMaster));
            }
            changes.Add(RoleChange(target, role));
            return new Dictionary<string, object> { { "update_guild_user", changes } };
        }

        Dictionary<string, object> RoleChange(User x, int role)
        {
            var change = new Dictionary<string, object>
            {
                { "user_detail", new Dictionary<string, object> { { "uid", x.uid } } },
                { "role_id", Change(x.guild_role, role) },
            };
            x.guild_role = role;
            return change;
        }

        Dictionary<string, object> GuildInvite(User u, JObject body)
        {
            var g = MyGuild(u);
            var target = State.FindUser(ULong(body["target_id"]));
            if (target == null || State.FindGuild(target.guild_id) != null)
            {
                throw new ApiError(7010, "招待できません");
            }
            State.Invites.RemoveAll(i => i.guild_id == g.uid && i.user_id == target.uid);
            State.Invites.Add(new Invite { guild_id = g.uid, user_id = target.uid, message = Str(body["message"]) });
            return Answer();
        }

        /// <summary>
        /// Users in no guild whose name contains name and, when lv_width is above 0, whose level
        /// is within lv_width of lv; one page of page_size.
        /// </summary>
        Dictionary<string, object> GuildInviteSearch(User u, JObject body)
        {
            string name = Str(body["name"]);
            int lv = Int(body["lv"]), width = Int(body["lv_width"]);
            int page = Math.Max(1, Int(body["page_no"])), size = Math.Max(1, Int(body["page_size"]));
            var list = State.Users.Where(x => x != u && State.FindGuild(x.guild_id) == null
                && (name.Length == 0 || x.name.Contains(name)) && (width <= 0 || Math.Abs(x.lv - lv) <= width));
            list = Int(body["lv_sort"]) == 1 ? list.OrderBy(x => x.lv) : list.OrderByDescending(x => x.lv);
            return new Dictionary<string, object>
            {
                { "searched_user_details", list.Skip((page - 1) * size).Take(size).Select(x => (object)UserDetail(x)).ToList() },
                { "page_no", page },
            };
        }

        Dictionary<string, object> GuildInviteCancel(User u, JObject body)
        {
            var g = MyGuild(u);
            ulong target = ULong(body["target_id"]);
            if (State.Invites.RemoveAll(i => i.guild_id == g.uid && i.user_id == target) == 0)
            {
                throw new ApiError(7011, "招待がありません");
            }
            return Answer();
        }

        Dictionary<string, object> GuildInviteInfo(User u, JObject body)
        {
            var list = State.Invites.Where(i => i.user_id == u.uid).Select(i => new { i, g = State.FindGuild(i.guild_id) }).Where(x => x.g != null)
                .Select(x => (object)new Dictionary<string, object> { { "guild_detail", GuildDetail(x.g) }, { "message", x.i.message } }).ToList();
            return new Dictionary<string, object> { { "guild_data", list } };
        }

        /// <summary>
        /// Users the guild can still invite: in no guild and not invited yet.
        /// </summary>
        Dictionary<string, object> GuildInviteCheck(User u, JObject body)
        {
            ulong guildId = ULong(body["guild_uid"]);
            var list = State.Users.Where(x => State.FindGuild(x.guild_id) == null
                && !State.Invites.Any(i => i.guild_id == guildId && i.user_id == x.uid)).Select(x => (object)UserDetail(x)).ToList();
            return new Dictionary<string, object> { { "invite_users", list } };
        }

        /// <summary>
        /// answer 1 accepts the guild's invite and joins; anything else declines it.
        /// </summary>
        Dictionary<string, object> GuildInviteAnswer(User u, JObject body)
        {
            ulong guildId = ULong(body["guild_id"]);
            var invite = State.Invites.Find(i => i.guild_id == guildId && i.user_id == u.uid);
            var g = State.FindGuild(guildId);
            if (invite == null || g == null)
            {
                throw new ApiError(7011, "招待がありません");
            }
            if (Int(body["answer"]) == 1)
            {
                if (State.FindGuild(u.guild_id) != null)
                {
                    throw new ApiError(7004, "加入できません");
                }
                Join(u, g);
            }
            else
            {
                State.Invites.Remove(invite);
            }
            return Answer();
        }

        /// <summary>
        /// Raises the guild's level, paid from the guild's coin at the guild house's development
        /// price of the next level. Master and sub master only.
        /// </summary>
        Dictionary<string, object> GuildInvestment(User u, JObject body)
        {
            var g = MyGuild(u);
            NeedRole(u, RoleMaster, RoleSubMaster);
            var next = Master.Row("SELECT price FROM m_facility_development WHERE type = $t AND lv = $lv", ("$t", GuildHouseType), ("$lv", g.lv + 1));
            if (next == null)
            {
                throw new ApiError(7012, "これ以上レベルを上げられません");
            }
            ulong price = (ulong)MasterData.Int(next, "price");
            if (g.coin < price)
            {
                throw new ApiError(7013, "連合のコインが足りません");
            }
            var answer = new Dictionary<string, object>
            {
                { "update_guild", new Dictionary<string, object> { { "lv", Change(g.lv, g.lv + 1) }, { "coin", Change(g.coin, g.coin - price) } } },
            };
            g.lv++;
            g.coin -= price;
            return answer;
        }
    }
}
