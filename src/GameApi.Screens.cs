using System;
using System.Collections.Generic;
using System.Linq;
using DB.Master;
using UnityEngine;

/// <summary>
/// Login, the home badges, and the answer parsers the other parts of GameApi share.
/// </summary>
public partial class GameApi : GameApiBase
{
    /// <summary>
    /// A guild as the server describes it.
    /// </summary>
    public class TGuildDetail
    {
        public ulong uid;
        public string name = string.Empty;
        public int lv;
        public List<TGuildUser> member_list = new List<TGuildUser>();
        public List<TGuildUser> request_list = new List<TGuildUser>();
        public string comment = string.Empty;
        public bool is_recruiting;
        public Def.Enum.GuildPolicy policy;
        public Def.Enum.GuildLVRange lv_zone;
        public ulong donated_coin;
        public ulong coin;
        public bool approval;
        public int maxconsecutivewins;
        public int unionBattleWinRate;
        public int point_rank;
        public int total_guild_point;
        public int last_greeting_at;
        public int league;
        public GuildPossessionInfo[] possession_Infos = new GuildPossessionInfo[0];
    }

    /// <summary>
    /// A guild member (or one asking to join): the user, role (m_guild_user_role id, 0 none),
    /// coins donated.
    /// </summary>
    public class TGuildUser
    {
        public TUser user_detail;
        public int role;
        public ulong donated_coin;
        public int greeting_at;
    }

    /// <summary>
    /// The badge counts of the home screen.
    /// </summary>
    public class THomeInfo
    {
        public int present_value;
        public int notice_value;
        public int friend_friend_request;
        public int guild_join_request;
        public int achievement_not_received;
        public int expedition_value;
    }

    /// <summary>
    /// The login bonus the last login granted (its date and 1-based day); null when none was due.
    /// </summary>
    public static LoginBonusInfo LoginBonus;

    /// <summary>
    /// Logs in as the saved user (the bot: its user; a new one when none is saved, whose id is then saved), fills
    /// Player.Instance from the answer and takes the master's name, version and address.
    /// </summary>
    public static void Login(Action on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        // The GvG-sim bot logs in as the user its argument names.
        ulong saved = Bot.PlayerUid != 0 ? Bot.PlayerUid : RegisterUserId;
        param["user_id"] = saved == 0 ? null : (object)saved;

        RequestWWWAtPost("/api/user/login", param, res =>
        {
            RegisterUserId = res["user_id"].ToULong();
            SocketLoginToken = res.ContainsKey("socket_token") && res["socket_token"] != null ? res["socket_token"].ToString() : string.Empty;

            var player = Player.Instance;
            player.Clear();
            ParseUserDetail(player, (Dictionary<string, object>)res["user_detail"]);

            foreach (var x in (List<object>)res["user_character"])
            {
                player.Charas.Add(TChara.FromUserCharacter(user_character.Parce(x), player));
            }
            foreach (var x in (List<object>)res["user_parts"])
            {
                player.Parts.Add(ParsePart((Dictionary<string, object>)x, player));
            }
            foreach (var x in (List<object>)res["user_gear"])
            {
                player.Gears.Add(ParseGear((Dictionary<string, object>)x, player));
            }
            if (res.ContainsKey("main_gear") && res["main_gear"] != null)
            {
                player.main_gear.uId = GetValue(res, "main_gear", "uid").ToULong();
                player.main_gear.Id = GetValue(res, "main_gear", "id").ToInt();
                // The next battle's gear is the main gear until the quest detail picks another.
                player.Battle.BattleGears[0] = player.main_gear.uId;
            }
            // The expeditions out since an earlier run, read as the expedition's registration reads one.
            foreach (Dictionary<string, object> x in (List<object>)res["expedition_info"])
            {
                player.ExpeditionInfos.Add(new ExpeditionInfo
                {
                    uid = x["uid"].ToInt(),
                    quest = MasterBase<m_quest>.GetAll(false).Find(y => y.id == x["id"].ToInt()),
                    gear = player.Gears.Find(y => y.uId == x["gear_uid"].ToULong()),
                    time = Util.UnixTime.FromUnixTime(x["unix_time"].ToLong()),
                });
            }
            foreach (Dictionary<string, object> x in (List<object>)res["user_item"])
            {
                player.Items.Add(new TItem { Id = x["id"].ToInt(), Count = x["count"].ToInt() });
            }
            foreach (Dictionary<string, object> x in (List<object>)res["user_material"])
            {
                player.Materials.Add(new TMaterial { Id = x["id"].ToInt(), Count = x["count"].ToInt() });
            }
            foreach (Dictionary<string, object> x in (List<object>)res["user_facility"])
            {
                player.Facilitys.Add(new TFacility { type = x["type"].ToInt(), lv = x["lv"].ToInt() });
            }
            if (res.ContainsKey("guild_detail") && res["guild_detail"] != null)
            {
                player.Guild = ToGuildDetail(res["guild_detail"]);
                player.guild_uid = player.Guild.uid;
            }
            LoadFriend(res);
            TutorialMan._firstTutorialStep = (TutorialMan.FirstTutorialStep)res["first_tutorial_step"].ToInt();
            TutorialMan._finishedIndividualTutorialList = ((List<object>)res["finished_tutorials"]).Select(x => (TutorialMan.IndividualTutorialType)x.ToInt()).ToList();

            LoginBonus = null;
            if (res.ContainsKey("login_bonus") && res["login_bonus"] != null)
            {
                LoginBonus = new LoginBonusInfo(GetValue(res, "login_bonus", "date").ToString(), GetValue(res, "login_bonus", "day").ToInt());
            }

            GameMaster.SqliteRemoteName = GetValue(res, "master", "name").ToString();
            GameMaster.SqliteRemoteVersion = GetValue(res, "master", "version").ToInt();
            MasterSqliteUrl = GetValue(res, "master", "url").ToString();

            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Reads the badge counts and sets HomeNotice from them.
    /// </summary>
    public static void HomeInfo(Action<THomeInfo> on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/user/home_info", new Dictionary<string, object>(), res =>
        {
            var info = new THomeInfo();
            info.present_value = res["present_value"].ToInt();
            info.notice_value = res["notice_value"].ToInt();
            info.friend_friend_request = res["friend_friend_request"].ToInt();
            info.guild_join_request = res["guild_join_request"].ToInt();
            info.achievement_not_received = res["achievement_not_received"].ToInt();
            if (res.ContainsKey("expedition_value"))
            {
                info.expedition_value = res["expedition_value"].ToInt();
            }

            HomeNotice.present.Value = info.present_value;
            HomeNotice.notice.Value = info.notice_value;
            HomeNotice.friendRequest.Value = info.friend_friend_request;
            HomeNotice.guildInvite.Value = info.guild_join_request;
            HomeNotice.achievementNotReceived.Value = info.achievement_not_received;
            HomeNotice.expedition.Value = info.expedition_value;

            if (on_ok != null)
                on_ok(info);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Fills a user from a user detail: the base record through `user.Parce` (which needs all its
    /// keys), then the guild and ranking fields when present.
    /// </summary>
    public static void ParseUserDetail(TUser aUser, Dictionary<string, object> aDic)
    {
        aUser.Set(user.Parce(aDic));
        aUser._charaCapcity = Opt(aDic, "max_chara_count").ToInt();
        aUser.lastlogin = Opt(aDic, "last_login").ToLong();
        aUser.Registered = Opt(aDic, "registered").ToLong();
        aUser.guild_uid = Opt(aDic, "guild_id").ToULong();
        aUser.guild_name = Opt(aDic, "guild_name") != null ? aDic["guild_name"].ToString() : string.Empty;
        aUser.guild_point = Opt(aDic, "guild_point").ToInt();
        aUser.user_guild_point = Opt(aDic, "user_guild_point").ToInt();
        aUser.user_rank = Opt(aDic, "user_rank").ToInt();
        aUser.EmblemId = Opt(aDic, "emblem_id").ToInt();
        aUser.MaxGvGConsecutiveWins = Opt(aDic, "max_gvg_consecutive_wins").ToInt();
        aUser.GvGSimRating = Opt(aDic, "gvg_sim_rating").ToInt();
        aUser.GvGSimRateRanking = Opt(aDic, "gvg_sim_rate_ranking").ToInt();
        aUser.MainCharaId = Opt(aDic, "main_chara_id").ToInt();
        if (Opt(aDic, "main_gear_master_id") != null)
            aUser.main_gear.Id = aDic["main_gear_master_id"].ToInt();
    }

    static object Opt(Dictionary<string, object> aDic, string aKey)
    {
        return aDic.ContainsKey(aKey) ? aDic[aKey] : null;
    }

    /// <summary>
    /// Applies "update_status" (each field's after value) to the player, and the new counts in
    /// "update_item" and "update_material".
    /// </summary>
    public static void UpdateStatus(Dictionary<string, object> obj)
    {
        var player = Player.Instance;
        if (obj.ContainsKey("update_status") && obj["update_status"] != null)
        {
            var status = (Dictionary<string, object>)obj["update_status"];
            if (status.ContainsKey("mny_coin"))
                player.Coin.Value = GetValue(status, "mny_coin", "after").ToULong();
            if (status.ContainsKey("mny_aura_stone"))
                player.Stone.Value = GetValue(status, "mny_aura_stone", "after").ToULong();
            if (status.ContainsKey("stamina"))
                player.Stamina.Value = GetValue(status, "stamina", "after").ToInt();
            if (status.ContainsKey("max_stamina"))
                player.MaxStamina = GetValue(status, "max_stamina", "after").ToInt();
            if (status.ContainsKey("lv"))
            {
                int before = player.Lv.Value;
                player.Lv.Value = GetValue(status, "lv", "after").ToInt();
                // Every level-up checks the features it unlocks (TutorialMan.CheckIndividualTutorialRelease).
                if (player.Lv.Value > before)
                    TutorialMan.CheckIndividualTutorialRelease();
            }
            if (status.ContainsKey("exp"))
                player.Exp = GetValue(status, "exp", "after").ToInt();
        }
        if (obj.ContainsKey("update_item") && obj["update_item"] != null)
        {
            foreach (Dictionary<string, object> x in (List<object>)obj["update_item"])
            {
                SetCount(player.Items, x["id"].ToInt(), x["count"].ToInt());
            }
        }
        if (obj.ContainsKey("update_material") && obj["update_material"] != null)
        {
            foreach (Dictionary<string, object> x in (List<object>)obj["update_material"])
            {
                SetCount(player.Materials, x["id"].ToInt(), x["count"].ToInt());
            }
        }
    }

    // A count of 0 removes the entry.
    static void SetCount<T>(List<T> list, int id, int count) where T : BaseData, new()
    {
        var have = list.Find(a => a.Id == id);
        if (count <= 0)
        {
            list.Remove(have);
        }
        else if (have != null)
        {
            have.Count = count;
        }
        else
        {
            list.Add(new T { Id = id, Count = count });
        }
    }

    /// <summary>
    /// Adds the parts of "add_parts" to the player; each is also put in aAdded when given.
    /// </summary>
    public static void AddPart(Dictionary<string, object> obj, List<TParts> aAdded)
    {
        if (!obj.ContainsKey("add_parts") || obj["add_parts"] == null)
        {
            return;
        }
        foreach (var x in (List<object>)obj["add_parts"])
        {
            var part = ParsePart((Dictionary<string, object>)x, Player.Instance);
            Player.Instance.Parts.Add(part);
            if (aAdded != null)
                aAdded.Add(part);
        }
    }

    /// <summary>
    /// Adds the new gear of "add_gear" to the player and returns it (null without one).
    /// </summary>
    public static TGear AddGear(Dictionary<string, object> obj)
    {
        if (!obj.ContainsKey("add_gear") || obj["add_gear"] == null)
        {
            return null;
        }
        var gear = ParseGear((Dictionary<string, object>)obj["add_gear"], Player.Instance);
        Player.Instance.Gears.Add(gear);
        return gear;
    }

    /// <summary>
    /// Applies "update_gear" to the player's gear of that uid: parts, riders, main and expedition.
    /// </summary>
    public static void UpdateGear(Dictionary<string, object> obj)
    {
        if (!obj.ContainsKey("update_gear") || obj["update_gear"] == null)
        {
            return;
        }
        var dic = (Dictionary<string, object>)obj["update_gear"];
        var gear = Player.Instance.Gears.Find(g => g.uId == dic["uid"].ToULong());
        if (gear != null)
        {
            ApplyGear(gear, dic);
        }
    }

    /// <summary>
    /// A part: uid, id, spec (Spec: its evaluation, m_gear_parts._evaluation plus its level, as the
    /// screens read it) of max_spec (MaxSpec), exp, hq, and its stats with the HQ bonus.
    /// </summary>
    static TParts ParsePart(Dictionary<string, object> dic, TUser owner)
    {
        var part = new TParts(owner);
        part.uId = dic["uid"].ToULong();
        part.Id = dic["id"].ToInt();
        part.Spec = Opt(dic, "spec").ToInt();
        part.MaxSpec = Opt(dic, "max_spec").ToInt();
        part.Exp = Opt(dic, "exp").ToInt();
        part.HQ = Opt(dic, "hq").ToInt();
        part.HpIncludeHqBonus = Opt(dic, "hp").ToInt();
        part.AttackIncludeHqBonus = Opt(dic, "attack").ToInt();
        part.DefenseIncludeHqBonus = Opt(dic, "defense").ToInt();
        part.LuckIncludeHqBonus = Opt(dic, "luck").ToInt();
        part.MobilityIncludeHqBonus = Opt(dic, "mobility").ToInt();
        part.ConversionIncludeHqBonus = Opt(dic, "conversion").ToInt();
        return part;
    }

    /// <summary>
    /// A gear: uid, id, its parts by slot (taken from the owner's parts) and its five riders.
    /// </summary>
    static TGear ParseGear(Dictionary<string, object> dic, TUser owner)
    {
        var gear = new TGear(owner);
        gear.uId = dic["uid"].ToULong();
        gear.Id = dic["id"].ToInt();
        ApplyGear(gear, dic);
        return gear;
    }

    static void ApplyGear(TGear gear, Dictionary<string, object> dic)
    {
        gear.is_expedition = Opt(dic, "is_expedition") != null && Convert.ToBoolean(dic["is_expedition"]);
        foreach (Dictionary<string, object> x in (List<object>)dic["parts"])
        {
            ulong uid = x["uid"].ToULong();
            gear.AttachPartsEx[x["type"].ToInt()] = gear.OwnerUserDetail.Parts.Find(p => p.uId == uid);
        }
        if (Opt(dic, "chara") != null)
        {
            GetAttachChara(gear, (List<object>)dic["chara"]);
        }
        if (Opt(dic, "is_main") != null && Convert.ToBoolean(dic["is_main"]))
        {
            gear.OwnerUserDetail.main_gear.uId = gear.uId;
            gear.OwnerUserDetail.main_gear.Id = gear.Id;
        }
    }

    /// <summary>
    /// The player's facilities (type and level); they also replace Player.Instance.Facilitys.
    /// </summary>
    public static void FacilityInfo(Action<List<TFacility>> on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/facility/info", new Dictionary<string, object>(), res =>
        {
            var list = new List<TFacility>();
            foreach (Dictionary<string, object> x in (List<object>)res["user_facility"])
            {
                list.Add(new TFacility { type = x["type"].ToInt(), lv = x["lv"].ToInt() });
            }
            Player.Instance.Facilitys = list;
            if (on_ok != null)
                on_ok(list);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Raises a facility one level; the server takes the price, and the answer's update_status
    /// is applied (the header's coin follows). on_ok gets the facility at its new level.
    /// </summary>
    public static void FacilityInvestment(int type, Action<TFacility> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["type"] = type;
        RequestWWWAtPost("/api/facility/investment", param, res =>
        {
            UpdateStatus(res);
            var facility = new TFacility { type = GetValue(res, "user_facility", "type").ToInt(), lv = GetValue(res, "user_facility", "lv").ToInt() };
            var have = Player.Instance.Facilitys.Find(a => a.type == facility.type);
            if (have != null)
            {
                have.lv = facility.lv;
            }
            else
            {
                Player.Instance.Facilitys.Add(new TFacility { type = facility.type, lv = facility.lv });
            }
            if (on_ok != null)
                on_ok(facility);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// The player's achievements: progress, done and received.
    /// </summary>
    public static void AchievementInfo(Action<List<AchievementInfoData>> on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/achievement/info", new Dictionary<string, object>(), res =>
        {
            var list = new List<AchievementInfoData>();
            foreach (Dictionary<string, object> x in (List<object>)res["achievement"])
            {
                list.Add(new AchievementInfoData
                {
                    id = x["id"].ToInt(),
                    count = x["count"].ToInt(),
                    max_count = x["max_count"].ToInt(),
                    is_done = Convert.ToBoolean(x["is_done"]),
                    is_receive = Convert.ToBoolean(x["is_receive"]),
                });
            }
            if (on_ok != null)
                on_ok(list);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Saves the step the first-play tutorial has reached.
    /// </summary>
    public static void SaveFirstTutorialStep(TutorialMan.FirstTutorialStep step, Action on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["step"] = (int)step;
        RequestWWWAtPost("/api/tutorial/save_first_step", param, res =>
        {
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Saves a feature-unlock tutorial as finished.
    /// </summary>
    public static void SaveFinishedIndividualTutorial(TutorialMan.IndividualTutorialType type, Action on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["type"] = (int)type;
        RequestWWWAtPost("/api/tutorial/save_finished_individual", param, res =>
        {
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Another user's details (a chat poster's profile).
    /// </summary>
    public static void GetUserDetails(ulong aUserId, Action<TUser> aOnDone, Action aOnError)
    {
        var losPostData = new Dictionary<string, object>();
        losPostData["target_user_id"] = aUserId;

        RequestWWWAtPost("/api/user/detail", losPostData, (data) =>
        {
            aOnDone(ToUserDetail(data["user_detail"]));
        }, (e) =>
        {
            UnityEngine.Debug.LogError(e);
            if (aOnError != null)
            {
                aOnError();
            }
        });
    }

    /// <summary>
    /// A world-map area in the area battle: its owner, the guilds that invested in it, the auction state.
    /// </summary>
    public class TAreaPossession
    {
        public int area_id;
        public TGuildDetail possession_guild;
        public TGuildDetail[] investment_guilds;
        public GVGAuctionType AuctionType;
    }

    /// <summary>
    /// The player's quests (cleared, missions, best time) and open areas; kept on the Player.
    /// </summary>
    public static void QuestClearlist(Action<List<QuestInfo>> on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/quest/clear_list", new Dictionary<string, object>(), res =>
        {
            var list = new List<QuestInfo>();
            foreach (Dictionary<string, object> x in (List<object>)res["quest_info"])
            {
                var info = new QuestInfo { id = x["id"].ToInt(), is_cleared = (bool)x["is_cleared"], current_clear_time = x["clear_time"].ToInt() };
                info.raidData = Opt(x, "raid_data") == null ? null : ToRaidData(x["raid_data"]);
                info.raid_reward_id = Opt(x, "raid_reward_id").ToInt();
                info.raid_is_reward = Opt(x, "raid_is_reward") is bool && (bool)x["raid_is_reward"];
                var missions = (List<object>)x["mission_clear"];
                for (int i = 0; i < missions.Count && i < info.mission_clear.Length; i++)
                {
                    info.mission_clear[i] = (bool)missions[i];
                }
                list.Add(info);
            }
            Player.Instance.QuestsInfos = list;
            Player.Instance.ClearQuests = list.Where(a => a.is_cleared).Select(a => a.id).ToList();
            Player.Instance.OpenArea = ((List<object>)res["open_area"]).Select(a => a.ToInt()).ToList();
            if (on_ok != null)
                on_ok(list);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    public static void AreaPossession(Action<List<TAreaPossession>> on_ok, Action on_ng = null)
    {
        RequestWWWAtPost("/api/gvg/area_possession", new Dictionary<string, object>(), res =>
        {
            var list = new List<TAreaPossession>();
            foreach (Dictionary<string, object> x in (List<object>)res["area_possession"])
            {
                var area = new TAreaPossession { area_id = x["area_id"].ToInt(), AuctionType = (GVGAuctionType)x["auction_type"].ToInt() };
                if (x["possession_guild"] != null)
                    area.possession_guild = ToGuildDetail(x["possession_guild"]);
                if (x["investment_guilds"] != null)
                    area.investment_guilds = ((List<object>)x["investment_guilds"]).Select(a => ToGuildDetail(a)).ToArray();
                list.Add(area);
            }
            if (on_ok != null)
                on_ok(list);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng();
        });
    }

    /// <summary>
    /// The area battle's phase; UnionTimeManager keeps it with the time lobby entry opens.
    /// </summary>
    public static void GetGvGCycle(Action<Def.Enum.UnionCycleType> on_ok, Action on_ng = null)
    {
        RequestWWWAtPost("/api/gvg/cycle", new Dictionary<string, object>(), res =>
        {
            UnionTimeManager._cycleType = (Def.Enum.UnionCycleType)res["cycle_type"].ToInt();
            UnionTimeManager._readyTime = Util.UnixTime.FromUnixTime(long.Parse(res["ready_time"].ToString()));
            if (on_ok != null)
                on_ok(UnionTimeManager._cycleType);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng();
        });
    }

    /// <summary>
    /// The last area battle's result of an area (0: the player's guild's last battle).
    /// </summary>
    public static void UnionResult(int area_id, Action<Dictionary<string, object>> on_ok, Action on_ng)
    {
        var param = new Dictionary<string, object>();
        param["area_id"] = area_id;
        RequestWWWAtPost("/api/gvg/union_result", param, res =>
        {
            if (on_ok != null)
                on_ok(res);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng();
        });
    }

    /// <summary>
    /// Calls an expedition back before its end: the gear is free again, nothing is paid.
    /// </summary>
    public static void ExpeditionCancel(int uid, Action on_ok, Action on_ng)
    {
        var param = new Dictionary<string, object>();
        param["uid"] = uid;
        RequestWWWAtPost("/api/expedition/cancel", param, res =>
        {
            EndExpedition(uid);
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng();
        });
    }

    /// <summary>
    /// Takes an expedition back after its end and receives its rewards.
    /// </summary>
    public static void ExpeditionRetrun(int uid, Action<BattleResultData> on_ok)
    {
        ExpeditionEnd("/api/expedition/return", uid, on_ok);
    }

    /// <summary>
    /// Ends an expedition at once for an aura stone and receives its rewards.
    /// </summary>
    public static void ExpeditionShortcut(int uid, Action<BattleResultData> on_ok)
    {
        ExpeditionEnd("/api/expedition/shortcut", uid, on_ok);
    }

    static void ExpeditionEnd(string path, int uid, Action<BattleResultData> on_ok)
    {
        var param = new Dictionary<string, object>();
        param["uid"] = uid;
        RequestWWWAtPost(path, param, res =>
        {
            var data = ResultUser(res);
            EndExpedition(uid);
            if (on_ok != null)
                on_ok(data);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
        });
    }

    // The expedition is off the player's list, its gear free and its reminder gone.
    static void EndExpedition(int uid)
    {
        var info = Player.Instance.ExpeditionInfos.Find(a => a.uid == uid);
        if (info == null)
            return;
        Player.Instance.ExpeditionInfos.Remove(info);
        if (info.gear != null)
            info.gear.is_expedition = false;
        SingletonBehaviour<ManagerPresenter>.i.RemoveExpeditionLocalPush(info.quest.name);
    }

    /// <summary>
    /// The raids of a quest that the player can join, by page (searched and sorted).
    /// </summary>
    public static void RaidInfo(int quest_id, string user_name, string guild_name, int hp_sort, int time_sort, int my_join_sort, int page, Action<RaidQuest.RaidBoardData> on_ok)
    {
        var param = new Dictionary<string, object>();
        param["quest_id"] = quest_id;
        param["user_name"] = user_name;
        param["guild_name"] = guild_name;
        param["hp_sort"] = hp_sort;
        param["time_sort"] = time_sort;
        param["my_join_sort"] = my_join_sort;
        param["page"] = page;
        RequestWWWAtPost("/api/raid/info", param, res =>
        {
            var board = new RaidQuest.RaidBoardData();
            board.datas = ((List<object>)res["raid_list"]).Select(a => ToRaidData(a)).ToArray();
            if (on_ok != null)
                on_ok(board);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
        });
    }

    /// <summary>
    /// A raid as the server sends it (its end time in unix seconds).
    /// </summary>
    static RaidQuest.RaidData ToRaidData(object aObj)
    {
        var x = (Dictionary<string, object>)aObj;
        return new RaidQuest.RaidData
        {
            id = x["id"].ToInt(),
            quest_id = x["quest_id"].ToInt(),
            time = Util.UnixTime.FromUnixTime(long.Parse(x["time"].ToString())),
            requester = x["requester"] == null ? null : ToUserDetail(x["requester"]),
            hp = x["hp"].ToInt(),
        };
    }

    /// <summary>
    /// Receives the reward of a finished raid.
    /// </summary>
    public static void RaidReward(int quest_id, int raid_id, Action<BattleResultData> on_ok)
    {
        var param = new Dictionary<string, object>();
        param["quest_id"] = quest_id;
        param["raid_id"] = raid_id;
        RequestWWWAtPost("/api/raid/reward", param, res =>
        {
            UpdateStatus(res);
            var data = new BattleResultData();
            data.quest = MasterBase<m_quest>.Instance.ById(res["quest_id"].ToInt());
            data.raidresult = new RaidQuest.RaidResultData
            {
                raidData = ToRaidData(res["raid_data"]),
                helpers = ((List<object>)res["helpers"]).Select(a => new RaidQuest.Helper
                {
                    user = ToUserDetail(((Dictionary<string, object>)a)["user"]),
                    damage = ((Dictionary<string, object>)a)["damage"].ToInt(),
                }).ToArray(),
            };
            if (on_ok != null)
                on_ok(data);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
        });
    }

    /// <summary>
    /// The player in a tower event: points, rank, floors taken, event items held, the top and the
    /// busiest floors of all players.
    /// </summary>
    public static void EventTowerInfo(int event_id, Action<EventTowerUserInfoData> on_ok, Action<string> on_ng)
    {
        var param = new Dictionary<string, object>();
        param["event_id"] = event_id;
        RequestWWWAtPost("/api/event/tower_info", param, res =>
        {
            var x = (Dictionary<string, object>)res["event_tower_info"];
            var info = new EventTowerUserInfoData
            {
                totalPoint = x["total_point"].ToInt(),
                ranking = x["ranking"].ToInt(),
                rankingId = x["ranking_id"].ToInt(),
                mnyEventItem = x["mny_event_item"].ToInt(),
                capturedHierarchy = x["captured_hierarchy"].ToInt(),
                topQuestId = x["top_quest_id"].ToInt(),
                volumeQuestId = x["volume_quest_id"].ToInt(),
                lstTopUser = ((List<object>)x["top_users"]).Select(a => ToUserDetail(a)).ToList(),
            };
            if (on_ok != null)
                on_ok(info);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
}

public partial class GameApi
{
    /// <summary>
    /// How many of each shop item the player has bought (every item of the shop is listed).
    /// </summary>
    public static void ShopInfo(Action<List<ShopHistory>> on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/shop/info", new Dictionary<string, object>(), res =>
        {
            var list = new List<ShopHistory>();
            foreach (Dictionary<string, object> x in (List<object>)res["shop_history"])
            {
                list.Add(new ShopHistory { id = x["id"].ToInt(), count = x["count"].ToInt() });
            }
            if (on_ok != null)
                on_ok(list);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Buys count of a shop item: the server takes the price and sends the goods to the present
    /// box; the answer's update_status is applied.
    /// </summary>
    public static void ShopBuy(int shop_item_id, int count, Action on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["shop_item_id"] = shop_item_id;
        param["count"] = count;
        RequestWWWAtPost("/api/shop/buy", param, res =>
        {
            UpdateStatus(res);
            HomeNotice.present.Value = res["present_value"].ToInt();
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
}

public partial class GameApi
{
    /// <summary>
    /// Renames the player; the server refuses an empty or too long name and NG words.
    /// </summary>
    public static void ChangeName(string name, Action<string> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["name"] = name;
        RequestWWWAtPost("/api/user/change_name", param, res =>
        {
            if (on_ok != null)
                on_ok(GetValue(res, "user_detail", "name").ToString());
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// The player's friend lists (friends, met in battle, asking, asked) from the server.
    /// </summary>
    public static void GetFriendInfo(Action on_ok, Action<string> on_ng = null)
    {
        FriendPost("/api/friend/info", 0, on_ok, on_ng);
    }

    public static void FriendSendRequest(ulong target_user_id, Action on_ok, Action<string> on_ng = null)
    {
        FriendPost("/api/friend/send_request", target_user_id, on_ok, on_ng);
    }

    public static void FriendRequestCancel(ulong target_user_id, Action on_ok, Action<string> on_ng = null)
    {
        FriendPost("/api/friend/request_cancel", target_user_id, on_ok, on_ng);
    }

    public static void FriendAgree(ulong target_user_id, Action on_ok, Action<string> on_ng = null)
    {
        FriendPost("/api/friend/agree", target_user_id, on_ok, on_ng);
    }

    public static void FriendRequestReject(ulong target_user_id, Action on_ok, Action<string> on_ng = null)
    {
        FriendPost("/api/friend/request_reject", target_user_id, on_ok, on_ng);
    }

    public static void FriendKick(ulong target_user_id, Action on_ok, Action<string> on_ng = null)
    {
        FriendPost("/api/friend/kick", target_user_id, on_ok, on_ng);
    }

    // Each friend call answers the four friend lists, which replace the player's.
    static void FriendPost(string path, ulong target_user_id, Action on_ok, Action<string> on_ng)
    {
        var param = new Dictionary<string, object>();
        param["target_user_id"] = target_user_id;
        RequestWWWAtPost(path, param, res =>
        {
            LoadFriend(res);
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// The supporters offered for a quest: the player's friends and other users.
    /// </summary>
    public static void QuestSupporters(Action on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/quest/supporters", new Dictionary<string, object>(), res =>
        {
            Player.Instance.FriendSupporters = ((List<object>)res["friend_supporters"]).Select(ToUserDetail).ToList();
            Player.Instance.OtherSupporters = ((List<object>)res["other_supporters"]).Select(ToUserDetail).ToList();
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

}

public partial class GameApi
{
    /// <summary>
    /// What the player has owned, for the picture book: each crew by its highest level and rank,
    /// each gear by the HQ of its seven parts.
    /// </summary>
    public static void DictionaryInfo(Action<DataBaseScenePresenter.LibraryApiInfo> on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/dictionary/info", new Dictionary<string, object>(), res =>
        {
            var info = new DataBaseScenePresenter.LibraryApiInfo();
            info.lstCharaInfo = new List<DataBaseScenePresenter.LibraryCharaInfo>();
            info.lstGearInfo = new List<DataBaseScenePresenter.LibraryGearInfo>();
            foreach (Dictionary<string, object> x in (List<object>)res["user_character"])
            {
                info.lstCharaInfo.Add(new DataBaseScenePresenter.LibraryCharaInfo(MasterBase<m_character>.Instance.ById(x["id"].ToInt()), x["lv"].ToInt(), x["rank"].ToInt()));
            }
            foreach (Dictionary<string, object> x in (List<object>)res["user_gear"])
            {
                var hq = new KeyValueList<Def.Enum.PartsType, int>();
                foreach (Dictionary<string, object> p in (List<object>)x["parts"])
                {
                    hq[(Def.Enum.PartsType)p["type"].ToInt()] = p["hq"].ToInt();
                }
                info.lstGearInfo.Add(new DataBaseScenePresenter.LibraryGearInfo(MasterBase<m_gear>.Instance.ById(x["id"].ToInt()), hq));
            }
            if (on_ok != null)
                on_ok(info);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
}

public partial class GameApi
{
    /// <summary>
    /// A page of the market's listings of other players (view_type BazaarViewType), filtered by
    /// gear (0 all) and part type (-1 all). on_ok gets the listed parts, the page count and the
    /// number of the player's own listings.
    /// </summary>
    public static void BazaarList(int view_type, int page, int count, int gear_id, int parts_type, Action<List<TParts>, int, int> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["view_type"] = view_type;
        param["page"] = page;
        param["count"] = count;
        param["gear_id"] = gear_id;
        param["parts_type"] = parts_type;
        RequestWWWAtPost("/api/bazaar/list", param, res =>
        {
            if (on_ok != null)
                on_ok(ParseBazaarParts(res), res["max_page"].ToInt(), res["my_bazaar_count"].ToInt());
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// A page of the player's own listings.
    /// </summary>
    public static void BazaarMyList(int view_type, int page, int count, Action<List<TParts>> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["view_type"] = view_type;
        param["page"] = page;
        param["count"] = count;
        RequestWWWAtPost("/api/bazaar/my_list", param, res =>
        {
            if (on_ok != null)
                on_ok(ParseBazaarParts(res));
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    // "bazaar_list": each listed part with its listing (bazaar_uid, price, date, seller).
    static List<TParts> ParseBazaarParts(Dictionary<string, object> res)
    {
        var list = new List<TParts>();
        foreach (Dictionary<string, object> x in (List<object>)res["bazaar_list"])
        {
            var part = ParsePart((Dictionary<string, object>)x["parts"], null);
            part.BazaarUid = x["bazaar_uid"].ToULong();
            part.BazaarPrice = x["price"].ToInt();
            part.BazaarDate = x["date"].ToString();
            part.BazaarUserUid = x["user_id"].ToULong();
            part.IsBazaar = true;
            list.Add(part);
        }
        return list;
    }

    /// <summary>
    /// A name the server makes up.
    /// </summary>
    public static void GetRandomUserName(Action<string> on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/user/random_name", new Dictionary<string, object>(), res =>
        {
            if (on_ok != null)
                on_ok(res["name"].ToString());
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
}

public partial class GameApi
{
    /// <summary>
    /// Starts a battle of the selected quest with the first battle gear: the server takes the
    /// quest's stamina (and a tower floor's key) and names the battle (Player.Battle.CurrentBattleId, CurrentBattleMetaNum).
    /// </summary>
    public static void QuestSingleStart(Action on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["quest_id"] = Player.Instance.Battle.SelectedQuestId;
        param["gear_uid"] = Player.Instance.Battle.BattleGears[0];
        RequestWWWAtPost("/api/quest/single_start", param, res =>
        {
            UpdateStatus(res);
            Player.Instance.Battle.CurrentBattleId = res["battle_id"].ToInt();
            Player.Instance.Battle.CurrentBattleMetaNum = Opt(res, "meta_num").ToInt();
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Ends a battle: result 1 won, 0 lost; the missions achieved (their indexes, 1 to 5), the
    /// damage each crew member did and the clear time in seconds. A win is recorded and paid: the
    /// answer's user, crew and parts changes are applied, and on_ok gets them.
    /// </summary>
    public static void QuestSingleResult(int battle_id, int result, int win_meta_num, int[] missions, List<Character_damage> damages, float clear_time, Action<BattleResultData> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["battle_id"] = battle_id;
        param["result"] = result;
        param["win_meta_num"] = win_meta_num;
        param["missions"] = missions == null ? new List<object>() : missions.Select(x => (object)x).ToList();
        param["damages"] = damages == null ? new List<object>() : damages.Where(x => x != null).Select(x => (object)new Dictionary<string, object> { { "uid", x.uid }, { "damage", x.damage } }).ToList();
        param["clear_time"] = clear_time;
        RequestWWWAtPost("/api/quest/single_result", param, res =>
        {
            var data = ResultUser(res);
            data.resultType = BattleResultData.BattleResultType.normal;
            data.quest = MasterBase<m_quest>.Instance.ById(res["quest_id"].ToInt());
            data.gear = Player.Instance.Gears.Find(g => g.uId == res["gear_uid"].ToULong());
            data.update_parts = UpdateParts(res, data.gear);
            data.Reward = new RewardInfo();
            data.FirstClearStone = Opt(res, "first_clear_stone").ToInt();
            data.MissionFullClearStone = Opt(res, "mission_full_clear_stone").ToInt();
            AddPart(res, null);
            if (on_ok != null)
                on_ok(data);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// A result with the user's lv, exp and coin before and after the answer's "update_status"
    /// (applied here) and its crews' changes.
    /// </summary>
    static BattleResultData ResultUser(Dictionary<string, object> res)
    {
        var user = new UpUserInfo();
        user.lv.before = user.lv.after = Player.Instance.Lv.Value;
        user.exp.before = user.exp.after = Player.Instance.Exp;
        user.coin.before = user.coin.after = (int)Player.Instance.Coin.Value;
        if (res.ContainsKey("update_status") && res["update_status"] != null)
        {
            var status = (Dictionary<string, object>)res["update_status"];
            SetUpdate(user.lv, status, "lv", user.lv.before);
            SetUpdate(user.exp, status, "exp", user.exp.before);
            SetUpdate(user.coin, status, "mny_coin", user.coin.before);
        }
        UpdateStatus(res);
        var data = new BattleResultData();
        data.update_user = user;
        data.update_chara = UpdateChara(res) ?? new List<UpCharaInfo>();
        return data;
    }

    /// <summary>
    /// Applies "update_parts" (each part's before and after) to the player's parts; the changes of
    /// the parts on aGear by their slot.
    /// </summary>
    static Dictionary<int, UpPartsInfo> UpdateParts(Dictionary<string, object> obj, TGear aGear)
    {
        var ret = new Dictionary<int, UpPartsInfo>();
        if (!obj.ContainsKey("update_parts") || obj["update_parts"] == null)
        {
            return ret;
        }
        foreach (Dictionary<string, object> x in (List<object>)obj["update_parts"])
        {
            ulong uid = x["uid"].ToULong();
            var part = Player.Instance.Parts.Find(p => p.uId == uid);
            if (part == null)
            {
                continue;
            }
            var info = new UpPartsInfo();
            info.PartsUid = uid;
            info.PartsId = part.Id;
            info.GearUid = aGear != null ? aGear.uId : 0;
            info.GearId = aGear != null ? aGear.Id : 0;
            SetUpdate(info.Exp, x, "exp", part.Exp);
            SetUpdate(info.Evaluation, x, "lv", part.Spec);
            SetUpdate(info.MaxEvaluation, x, "max_lv", part.MaxSpec);
            SetUpdate(info.Upgrade, x, "upgrade", part.Upgrade);
            SetUpdate(info.MaxUpgrade, x, "max_upgrade", part.MaxUpgrade);
            SetUpdate(info.Hp, x, "hp", part.HpIncludeHqBonus);
            SetUpdate(info.Attack, x, "attack", part.AttackIncludeHqBonus);
            SetUpdate(info.Def, x, "defense", part.DefenseIncludeHqBonus);
            SetUpdate(info.Luck, x, "luck", part.LuckIncludeHqBonus);
            SetUpdate(info.Mobility, x, "mobility", part.MobilityIncludeHqBonus);
            SetUpdate(info.Conversion, x, "conversion", part.ConversionIncludeHqBonus);
            part.Exp = info.Exp.after;
            part.Spec = info.Evaluation.after;
            part.MaxSpec = info.MaxEvaluation.after;
            part.HpIncludeHqBonus = info.Hp.after;
            part.AttackIncludeHqBonus = info.Attack.after;
            part.DefenseIncludeHqBonus = info.Def.after;
            part.LuckIncludeHqBonus = info.Luck.after;
            part.MobilityIncludeHqBonus = info.Mobility.after;
            part.ConversionIncludeHqBonus = info.Conversion.after;
            ret[part._mParts.gear_parts_type] = info;
        }
        return ret;
    }

    // A value the answer does not change stays at the current one.
    static void SetUpdate(UpdateData aData, Dictionary<string, object> aDic, string aKey, int aNow)
    {
        if (aDic.ContainsKey(aKey) && aDic[aKey] != null)
        {
            aData.before = GetValue(aDic, aKey, "before").ToInt();
            aData.after = GetValue(aDic, aKey, "after").ToInt();
        }
        else
        {
            aData.before = aNow;
            aData.after = aNow;
        }
    }
}

public partial class GameApi
{
    /// <summary>
    /// Buys quantity of a shop item from the item store: the same purchase as ShopBuy.
    /// </summary>
    public static void GetItemBuy(int shop_item_id, int quantity, Action on_ok, Action<string> on_ng = null)
    {
        ShopBuy(shop_item_id, quantity, on_ok, on_ng);
    }
}

public partial class GameApi
{
    /// <summary>
    /// How many of each billing item the player has bought.
    /// </summary>
    public static void ChargesItemInfo(Action<List<ChargesItemInfoData>> on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/billing/charges_item_info", new Dictionary<string, object>(), res =>
        {
            var list = new List<ChargesItemInfoData>();
            foreach (Dictionary<string, object> x in (List<object>)res["charges_item_info"])
            {
                list.Add(new ChargesItemInfoData { item_id = x["item_id"].ToInt(), purchase_num = x["purchase_num"].ToInt() });
            }
            if (on_ok != null)
                on_ok(list);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
}

public partial class GameApi
{
    /// <summary>
    /// A gacha open now (its m_gacha row): how it is drawn (draw_type, a mask of
    /// Def.Enum.GachaDrawType), its money (moneyType, Def.Enum.MoneyType) and prices, its period
    /// (unix times), its ten-draw extras and its latest draws.
    /// </summary>
    public class APIGachaInfo
    {
        public int id;
        public string name = string.Empty;
        public string description = string.Empty;
        public int series_id;
        public int draw_type;
        public int moneyType;
        public int price_single;
        public int price_ten;
        public int banner_small_img_id;
        public int banner_big_img_id;
        public string banner_img_url = string.Empty;
        public long enablet_from;
        public long enebled_to;
        public long limit_time;
        public int purchase_limit_count;
        public List<GachaHistory> history = new List<GachaHistory>();
        public List<GachaExtra> extra = new List<GachaExtra>();
    }

    /// <summary>
    /// One of a gacha's latest draws: who drew which crew, when.
    /// </summary>
    public class GachaHistory
    {
        public int character_id;
        public string user_name = string.Empty;
        public long time;
    }

    /// <summary>
    /// What a ten-draw gives besides the crews (an item id and its quantity).
    /// </summary>
    public class GachaExtra
    {
        public int extra_id;
        public int extra_quantity;
    }

    /// <summary>
    /// The gachas open now, in the server's order.
    /// </summary>
    public static void GetGachaInfo(Action<List<APIGachaInfo>> on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/gacha/info", new Dictionary<string, object>(), res =>
        {
            var list = new List<APIGachaInfo>();
            foreach (Dictionary<string, object> x in (List<object>)res["gacha_info"])
            {
                var info = new APIGachaInfo
                {
                    id = x["id"].ToInt(), name = x["name"].ToString(), description = x["description"].ToString(),
                    series_id = x["series_id"].ToInt(), draw_type = x["draw_type"].ToInt(), moneyType = x["money_type"].ToInt(),
                    price_single = x["price_single"].ToInt(), price_ten = x["price_ten"].ToInt(),
                    banner_small_img_id = x["banner_small_img_id"].ToInt(), banner_big_img_id = x["banner_big_img_id"].ToInt(),
                    banner_img_url = x["banner_img_url"].ToString(), enablet_from = x["enabled_from"].ToLong(), enebled_to = x["enabled_to"].ToLong(),
                    limit_time = x["limit_time"].ToLong(), purchase_limit_count = x["purchase_limit_count"].ToInt(),
                };
                foreach (Dictionary<string, object> h in (List<object>)x["history"])
                {
                    info.history.Add(new GachaHistory { character_id = h["character_id"].ToInt(), user_name = h["user_name"].ToString(), time = h["time"].ToLong() });
                }
                foreach (Dictionary<string, object> e in (List<object>)x["extra"])
                {
                    info.extra.Add(new GachaExtra { extra_id = e["possession_id"].ToInt(), extra_quantity = e["quantity"].ToInt() });
                }
                list.Add(info);
            }
            if (on_ok != null)
                on_ok(list);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// The player's items as the server has them; they replace Player.Instance.Items.
    /// </summary>
    public static void GetItemInfo(Action on_ok, Action<string> on_ng = null)
    {
        RequestWWWAtPost("/api/item/info", new Dictionary<string, object>(), res =>
        {
            Player.Instance.Items.Clear();
            foreach (Dictionary<string, object> x in (List<object>)res["user_item"])
            {
                Player.Instance.Items.Add(new TItem { Id = x["id"].ToInt(), Count = x["count"].ToInt() });
            }
            if (on_ok != null)
                on_ok();
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Draws a gacha count times by drawType, paying with the ticket item_id for item draws. The
    /// answer's price (update_status, update_item) and crews (add_chara) are applied to the player;
    /// on_ok gets the crews drawn, those sent to the present box too.
    /// </summary>
    public static void GachaChara(int gacha_id, Def.Enum.GachaDrawType drawType, int item_id, int count, Action<List<ViewChara>> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["gacha_id"] = gacha_id;
        param["draw_type"] = (int)drawType;
        param["item_id"] = item_id;
        param["count"] = count;
        RequestWWWAtPost("/api/gacha/draw", param, res =>
        {
            UpdateStatus(res);
            AddChara(res);
            // Crews that did not fit the storage went to the present box; the draw screen says so.
            if (((List<object>)res["add_chara"]).Exists(x => ((Dictionary<string, object>)x)["is_present"].ToString() == "True"))
                GachaDrawButton.charaUpperLimit = true;
            var list = GetViewChara(res);
            if (on_ok != null)
                on_ok(list);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Makes the part gear_parts_id from its recipe's materials. The answer's price and materials
    /// (update_status, update_material) and the new part (add_parts) are applied; on_ok gets the part.
    /// </summary>
    public static void PartsCreate(int gear_parts_id, Action<List<TParts>> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["gear_parts_id"] = gear_parts_id;
        RequestWWWAtPost("/api/parts/create", param, res =>
        {
            UpdateStatus(res);
            var added = new List<TParts>();
            AddPart(res, added);
            if (on_ok != null)
                on_ok(added);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Makes the part gear_parts_id from the player's parts of uids, which go; the price and the
    /// new part are applied as for PartsCreate.
    /// </summary>
    public static void PartsComposition(int gear_parts_id, List<ulong> uids, Action<List<TParts>> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["gear_parts_id"] = gear_parts_id;
        param["parts"] = uids.ConvertAll(x => (object)x);
        RequestWWWAtPost("/api/parts/composition", param, res =>
        {
            UpdateStatus(res);
            Player.Instance.Parts.RemoveAll(x => uids.Contains(x.uId));
            var added = new List<TParts>();
            AddPart(res, added);
            if (on_ok != null)
                on_ok(added);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
}

public partial class GameApi
{
    /// <summary>
    /// The past terms of each successive ranking (m_ranking ids), newest first; the current term (0) is not listed.
    /// </summary>
    public static void GetUnionRankingTerm(List<int> aRankingIds, Action<Dictionary<int, List<UnionBattleFront.RankingTerm>>> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["ranking_ids"] = aRankingIds.Cast<object>().ToList();
        RequestWWWAtPost("/api/ranking/union_term", param, res =>
        {
            var dic = new Dictionary<int, List<UnionBattleFront.RankingTerm>>();
            foreach (Dictionary<string, object> x in (List<object>)res["ranking_terms"])
            {
                dic[x["ranking_id"].ToInt()] = ((List<object>)x["terms"]).Cast<Dictionary<string, object>>()
                    .Select(t => new UnionBattleFront.RankingTerm(t["term"].ToInt(), Util.UnixTime.FromUnixTime(t["released_at"].ToLong()), Util.UnixTime.FromUnixTime(t["expired_at"].ToLong()))).ToList();
            }
            if (on_ok != null)
                on_ok(dic);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// One page (1-based, aCount rows) of a ranking's term (0: the current one), and the player's own row.
    /// </summary>
    public static void GetUnionRankingDetail(int aRankingId, int aTerm, int aPage, int aCount, Action<UnionBattleFront.RankingDetail> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["ranking_id"] = aRankingId;
        param["term"] = aTerm;
        param["page"] = aPage;
        param["count"] = aCount;
        RequestWWWAtPost("/api/ranking/union_detail", param, res =>
        {
            var dt = new UnionBattleFront.RankingDetail
            {
                RankingType = (UnionBattleFront.RankingType)res["ranking_type"].ToInt(),
                term = res["term"].ToInt(),
                releasedAt = Util.UnixTime.FromUnixTime(res["released_at"].ToLong()),
                expiredAt = Util.UnixTime.FromUnixTime(res["expired_at"].ToLong()),
                myRanking = ToRankingInfo(res["my_ranking"]),
                lstRanking = ((List<object>)res["ranking"]).Select(x => ToRankingInfo(x)).ToList(),
            };
            if (on_ok != null)
                on_ok(dt);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    static UnionBattleFront.RankingInfo ToRankingInfo(object aData)
    {
        var x = (Dictionary<string, object>)aData;
        var info = new UnionBattleFront.RankingInfo { rank = x["rank"].ToInt(), point = x["point"].ToInt() };
        if (Opt(x, "user") != null)
            info.user = ToRankingUser(x["user"]);
        if (Opt(x, "guild_id") != null)
        {
            info.guildId = x["guild_id"].ToULong();
            info.guildName = x["guild_name"].ToString();
            info.guildMaster = ToRankingUser(x["guild_master"]);
            info.guildSubMaster = ToRankingUser(x["guild_sub_master"]);
            info.guildOfficer = ToRankingUser(x["guild_officer"]);
        }
        return info;
    }

    // A role nobody holds comes as null: an empty name.
    static UnionBattleFront.RankingUser ToRankingUser(object aData)
    {
        var x = aData as Dictionary<string, object>;
        if (x == null)
            return new UnionBattleFront.RankingUser();
        return new UnionBattleFront.RankingUser
        {
            userId = x["user_id"].ToULong(),
            userName = x["name"].ToString(),
            user_lv = x["lv"].ToInt(),
            userRole = (Def.Enum.GuildRole)x["role"].ToInt(),
            user_main_chara = ((List<object>)x["main_chara"]).Select(c => c.ToInt()).ToList(),
        };
    }
}

public partial class GameApi
{
    /// <summary>
    /// The player's state in the GvG-sim (bet) event aEventId: points, grade, bet, today's bets and
    /// points, wins in a row and the grade open to rank up to (0: none). aIsLobby: asked from the lobby.
    /// </summary>
    public static void EventGvgSimInfo(int aEventId, bool aIsLobby, Action<EventGvgSimUserInfoData> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["event_id"] = aEventId;
        param["is_lobby"] = aIsLobby;
        RequestWWWAtPost("/api/event/gvg_sim/info", param, res =>
        {
            var x = (Dictionary<string, object>)res["user_info"];
            var data = new EventGvgSimUserInfoData
            {
                totalPoint = x["total_point"].ToInt(),
                ranking = x["ranking"].ToInt(),
                rankingId = x["ranking_id"].ToInt(),
                betPoint = x["bet_point"].ToInt(),
                betCount = x["bet_count"].ToInt(),
                dailyPoint = x["daily_point"].ToInt(),
                streaks = x["streaks"].ToInt(),
                rankupId = x["rankup_id"].ToInt(),
            };
            if (on_ok != null)
                on_ok(data);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Bets aBetPoint event points on the player's next GvG-sim battle (in place of the bet held; 0 takes it back).
    /// </summary>
    public static void EventGvgSimBet(int aEventId, int aBetPoint, Action<EventGvgSimBetResultData> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["event_id"] = aEventId;
        param["bet_point"] = aBetPoint;
        RequestWWWAtPost("/api/event/gvg_sim/bet", param, res =>
        {
            var data = new EventGvgSimBetResultData
            {
                totalPoint = res["total_point"].ToInt(),
                betPoint = res["bet_point"].ToInt(),
                result_message = res["result_message"].ToString(),
                bet_odds_percent = res["bet_odds_percent"].ToInt(),
            };
            if (on_ok != null)
                on_ok(data);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }

    /// <summary>
    /// Moves the player up to the grade aRankupId of the event; answers the grade the player is in afterwards.
    /// </summary>
    public static void RankingRankup(int aEventId, int aRankupId, Action<int> on_ok, Action<string> on_ng = null)
    {
        var param = new Dictionary<string, object>();
        param["event_id"] = aEventId;
        param["rankup_id"] = aRankupId;
        RequestWWWAtPost("/api/event/gvg_sim/rankup", param, res =>
        {
            if (on_ok != null)
                on_ok(res["ranking_id"].ToInt());
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng(e.ToString());
        });
    }
}

public partial class GameApi
{
    /// <summary>
    /// The player's GvG-sim entry: "state" (GvGStateType), and once matched the battle's "server_host",
    /// "gvg_id" and "guild_id", "next_battle_time" and "seconds_until_start".
    /// </summary>
    public static void GetGvGSimurationEntryState(Action<Dictionary<string, object>> on_ok, Action on_ng = null)
    {
        RequestWWWAtPost("/api/gvg_sim/entry_state", new Dictionary<string, object>(), res =>
        {
            if (on_ok != null)
                on_ok(res);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng();
        });
    }

    /// <summary>
    /// Enters the player for the next GvG-sim battle.
    /// </summary>
    public static void RequestGvGSimurationEntry(Action<Dictionary<string, object>> on_ok, Action on_ng = null)
    {
        RequestWWWAtPost("/api/gvg_sim/entry", new Dictionary<string, object>(), res =>
        {
            if (on_ok != null)
                on_ok(res);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng();
        });
    }

    /// <summary>
    /// Confirms the player's last GvG-sim battle result: "result" (1 win, 2 loss), "get_point" (the bet's
    /// payout, a lost bet negative) and "total_point".
    /// </summary>
    public static void GvGResult(Action<Dictionary<string, object>> on_ok, Action on_ng = null)
    {
        RequestWWWAtPost("/api/gvg_sim/result", new Dictionary<string, object>(), res =>
        {
            if (on_ok != null)
                on_ok(res);
        }, (e) =>
        {
            Debug.LogError(e.ToString());
            if (on_ng != null)
                on_ng();
        });
    }
}
