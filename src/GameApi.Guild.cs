/*
 * Wraps the game server's guild endpoints. Each public request method builds a dictionary of POST
 * fields, sends it through GameApiBase.RequestWWWAtPost, parses the reply on success, updates the
 * shared Player.Instance guild state (Guild, guild_uid, RequestingGuildList, request_list) and
 * then calls the done callback. On failure the error callback runs, when one is given, before the
 * exception is logged. The static parsers (ToGuildDetail, ToGuildUserDetail and their list forms)
 * turn the reply's nested dictionaries and lists into TGuildDetail and TGuildUser objects, and
 * UpdateGuild copies "after" values from an update_guild block onto the cached guild. Methods that
 * touch Player.Instance.Guild members expect a guild to be loaded already, for example by
 * GuildInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;

public partial class GameApi : GameApiBase {

	/// <summary>
	/// Fetches one guild by id. The cached Player.Instance.Guild and guild_uid are replaced only
	/// when the local player's uid is in the returned member list, so viewing another guild leaves
	/// the player's own guild cache alone. aOnDone receives the parsed guild in both cases.
	/// </summary>
	public static void GuildInfo(ulong aGuildId, System.Action<GameApi.TGuildDetail> aOnDone, System.Action aOnError = null) {
		var losPostData = new Dictionary<string, object>();
		losPostData["guild_id"] = aGuildId;

		GameApiBase.RequestWWWAtPost("/api/guild/info", losPostData, (data) =>
		{
			var guild = ToGuildDetail(data);

			// member_list here is already reordered by ToGuildDetail, but membership is all that
			// matters for this lookup.
			var me = guild.member_list.Find((a) =>
			{
				return a.user_detail.uid == Player.Instance.uid;
			});

			if (me != null)
			{
				Player.Instance.Guild = guild;
				Player.Instance.guild_uid = Player.Instance.Guild.uid;
			}
				

			aOnDone(guild);
		}, (e) =>
		{
			if (aOnError != null)
			{
				aOnError();
			}
			
			UnityEngine.Debug.LogError(e.ToString());
			// Unlike the other request methods in this file, a failed lookup also calls
			// SceneMan.Pop after the error callback and the log.
			SceneMan.Pop();
		});
	}

	/// <summary>
	/// Filter values are sent unchanged. The reply goes through ToGuildDetailArr, so a reply
	/// without a guild_detail list reaches aOnDone as an empty array, not null. aOnError is called
	/// without a null check, so it must be supplied.
	/// </summary>
	public static void GuildSearch(string name, int policy, int lv_zone, int lv_sort, int approval, System.Action<GameApi.TGuildDetail[]> aOnDone, System.Action aOnError)
	{

		var losPostData = new Dictionary<string, object> ();
		losPostData ["name"] = name;
		losPostData ["policy"] = policy;
		losPostData ["lv_zone"] = lv_zone;
		losPostData ["lv_sort"] = lv_sort;
		losPostData ["approval"] = approval;

		UnityEngine.Debug.Log ("/api/guild/search start");
		GameApiBase.RequestWWWAtPost ("/api/guild/search", losPostData, (data) =>
		{
			UnityEngine.Debug.Log ("/api/guild/search end");
			aOnDone  (GameApi.ToGuildDetailArr(data));
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// The branch below reads the approval flag from the guild_detail the caller passes in, not
	/// from a fresh server copy.
	/// </summary>
	public static void GuildSendJoinRequest(GameApi.TGuildDetail guild_detail, System.Action aOnDone, System.Action aOnError)
	{
		var losPostData = new Dictionary<string, object> ();
		losPostData ["guild_id"] = guild_detail.uid;

		GameApiBase.RequestWWWAtPost ("/api/guild/send_join_request", losPostData, (data) =>
		{
			// When approval is off, the join takes effect at once, so the guild is fetched again
			// to fill the cache before aOnDone. If that lookup fails, aOnError runs.
			if (!guild_detail.approval)//即時加入の場合
			{
				GameApi.GuildInfo(guild_detail.uid, guild => 
				{
					Player.Instance.Guild = guild;
					Player.Instance.guild_uid = Player.Instance.Guild.uid;
					aOnDone();
				},
				aOnError
				);
			}
			else //審査必要の場合
			{
				// The guild is added to RequestingGuildList locally so the pending request shows
				// without another list call. GuildCanselJoinRequest removes it again by uid.
				Player.Instance.RequestingGuildList.Add(guild_detail);
				// The member with role 1 is the push notification target. If no member has that
				// role, no notification is sent, but aOnDone still runs.
				var guild_leader = guild_detail.member_list.Where(member => member.role == 1).FirstOrDefault();

				if (guild_leader != null)
				{
					PrivateChatMan.SendPushNotification(guild_leader.user_detail.uid, PrivateChatMan.PushNotificationType.GuildRequest);
				}
				aOnDone();
			}			
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// Once the server accepts the withdrawal, the first RequestingGuildList entry whose uid equals
	/// guild_uid is removed from the local list.
	/// </summary>
	public static void GuildCanselJoinRequest(ulong guild_uid, System.Action aOnDone, System.Action aOnError)
	{
		var losPostData = new Dictionary<string, object> ();
		losPostData ["guild_id"] = guild_uid;

		GameApiBase.RequestWWWAtPost ("/api/guild/withdraw_join_request", losPostData, (data) =>
		{
			int index = Player.Instance.RequestingGuildList.FindIndex((GameApi.TGuildDetail x) => x.uid == guild_uid);
			Player.Instance.RequestingGuildList.RemoveAt(index);
			aOnDone();
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// The reply's update_guild block is applied to the cached guild, then the same reply goes to
	/// UpdateStatus, and only after both does aOnDone run.
	/// </summary>
	public static void GuildDonate(int coin, System.Action aOnDone, System.Action aOnError) {
		var losPostData = new Dictionary<string, object> ();
		losPostData ["coin"] = coin;
		GameApiBase.RequestWWWAtPost ("/api/guild/donate", losPostData, (data) =>
		{
			UpdateGuild(data);
			UpdateStatus(data);			
			aOnDone();
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// Takes no POST fields. RequestingGuildList is replaced with the server's list, and that same
	/// List instance is passed to aOnDone, so any change the caller makes to it also changes the
	/// player's cache.
	/// </summary>
	public static void GuildListUserJoinRequest(System.Action<List<GameApi.TGuildDetail>> aOnDone, System.Action aOnError)
	{
		var losPostData = new Dictionary<string, object> ();
		GameApiBase.RequestWWWAtPost ("/api/guild/list_user_join_request", losPostData, (data) =>
		{
			Player.Instance.RequestingGuildList = GameApi.ToGuildDetailArr(data).ToList();
			aOnDone(Player.Instance.RequestingGuildList);
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// Both callbacks are optional. The accept_waiting_list array becomes the cached guild's
	/// request_list, and its count drives HomeNotice.guildInvite.Value. Player.Instance.Guild must
	/// already be set.
	/// </summary>
	public static void GuildListGuildJoinRequest(ulong guild_uid, System.Action<List<GameApi.TGuildUser>> aOnDone = null, System.Action aOnError = null)
	{
		var losPostData = new Dictionary<string, object> ();
		losPostData ["guild_id"] = guild_uid;
		GameApiBase.RequestWWWAtPost ("/api/guild/list_guild_join_request", losPostData, (data) =>
		{
			var guild_user_detail_list = GameApi.ToGuildUserDetailList(data["accept_waiting_list"]);
			Player.Instance.Guild.request_list = guild_user_detail_list;
			HomeNotice.guildInvite.Value = Player.Instance.Guild.request_list.Count;
			if(aOnDone != null)
			{
				aOnDone(guild_user_detail_list);
			}

		}, (e) =>
		{
			if(aOnError != null)
			{
				aOnError();
			}
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// After the server accepts the request, the matching user is dropped from request_list, the
	/// badge count is refreshed and a GuildApproval push goes to that user. If no entry matches,
	/// Find yields null and Remove leaves the list unchanged.
	/// </summary>
	public static void GuildAcceptJoinRequest(ulong user_uid, System.Action aOnDone, System.Action aOnError)
	{
		var losPostData = new Dictionary<string, object> ();
		losPostData ["target_user_id"] = user_uid;

		GameApiBase.RequestWWWAtPost ("/api/guild/accept_join_request", losPostData, (data) =>
		{
			Player.Instance.Guild.request_list.Remove(Player.Instance.Guild.request_list.Find((GameApi.TGuildUser a) => (a.user_detail.uid == user_uid)));
			HomeNotice.guildInvite.Value = Player.Instance.Guild.request_list.Count;
			PrivateChatMan.SendPushNotification(user_uid, PrivateChatMan.PushNotificationType.GuildApproval);
			aOnDone();
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// Mirrors GuildAcceptJoinRequest: it removes the user from request_list and refreshes the
	/// badge count, but sends no push notification.
	/// </summary>
	public static void GuildRejectJoinRequest(ulong user_uid, System.Action aOnDone, System.Action aOnError)
	{
		var losPostData = new Dictionary<string, object> ();
		losPostData ["target_user_id"] = user_uid;

		GameApiBase.RequestWWWAtPost ("/api/guild/reject_join_request", losPostData, (data) =>
		{
			Player.Instance.Guild.request_list.Remove(Player.Instance.Guild.request_list.Find((GameApi.TGuildUser a) => (a.user_detail.uid == user_uid)));
			HomeNotice.guildInvite.Value = Player.Instance.Guild.request_list.Count;
			aOnDone();
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// No local state changes, so the cached member_list still contains the kicked user until the
	/// guild is fetched again.
	/// </summary>
	public static void GuildKick(ulong guild_uid, ulong user_uid, System.Action aOnDone, System.Action aOnError)
	{
		var losPostData = new Dictionary<string, object> ();
		losPostData ["guild_id"] = guild_uid;
		losPostData ["target_user_id"] = user_uid;

		GameApiBase.RequestWWWAtPost ("/api/guild/kick", losPostData, (data) =>
		{
			aOnDone();
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// On success the player's guild cache is cleared, with guild_uid reset to 0 alongside Guild =
	/// null.
	/// </summary>
	public static void GuildLeave(ulong aGuildId, System.Action aOnDone, System.Action aOnError) {
		var losPostData = new Dictionary<string, object>();
		losPostData ["guild_id"] = aGuildId;
		GameApiBase.RequestWWWAtPost("/api/guild/leave", losPostData, (data) =>
		{
			Player.Instance.Guild = null;
			Player.Instance.guild_uid = 0;
			aOnDone();
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError(e.ToString());
		});
	}

	/// <summary>
	/// Clears the cache the same way as GuildLeave once the server has disbanded the guild.
	/// </summary>
	public static void GuildBreakUp(ulong guild_uid, System.Action aOnDone, System.Action aOnError) {
		var losPostData = new Dictionary<string, object>();
		losPostData ["guild_id"] = guild_uid;
		GameApiBase.RequestWWWAtPost("/api/guild/breakup", losPostData, (data) =>
		{
			Player.Instance.Guild = null;
			Player.Instance.guild_uid = 0;
			aOnDone();
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError(e.ToString());
		});
	}

	/// <summary>
	/// The reply's update_guild_user entries each carry a user uid and a role_id "after" value.
	/// Every cached member with that uid gets the new role, and entries for users missing from
	/// member_list are skipped. member_list is not re-sorted, so the role order set by
	/// ToGuildDetail can go stale.
	/// </summary>
	public static void GuildManagePosition(ulong guild_uid, ulong target_user_id, int role_id, System.Action aOnDone, System.Action aOnError)
	{
		var losPostData = new Dictionary<string, object> ();
		losPostData ["guild_id"] = guild_uid;
		losPostData ["target_user_id"] = target_user_id;
		losPostData ["role_id"] = role_id;

		GameApiBase.RequestWWWAtPost ("/api/guild/manage_position", losPostData, (data) =>
		{
			if (data.ContainsKey("update_guild_user"))
			{
				List<object> update_guild_user_list = data["update_guild_user"] as List<object>;
				foreach (Dictionary<string, object> update_guild_user in update_guild_user_list)
				{
					int after_role = 0; // 役職が空だと省略されてるので初期化.
					// GetValue reads the nested role_id/after value. When it is null, after_role
					// keeps the 0 set above.
					var v = GameApiBase.GetValue(update_guild_user, "role_id", "after");
					if (v != null)
					{
						after_role = int.Parse(GameApiBase.GetValue(update_guild_user, "role_id", "after").ToString());
					}
					
					// The uid is read from the nested user_detail/uid path and parsed as ulong for
					// comparison with the cached members.
					ulong user_uid = ulong.Parse(GameApiBase.GetValue(update_guild_user, "user_detail", "uid").ToString());
					var player = Player.Instance.Guild.member_list.Where(t => t.user_detail.uid == user_uid).FirstOrDefault();

					if (player != null)
					{
						player.role = after_role;
					}
				}
			}
			aOnDone();
		}, (e) =>
		{
			aOnError();
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// Sends the invite with its message. No local state is touched.
	/// </summary>
	public static void GuildInvite(ulong target_id, string message, System.Action onDone, System.Action onError = null)
	{
		var losPostData = new Dictionary<string, object>();
		losPostData["target_id"] = target_id;
		losPostData["message"] = message;
		GameApiBase.RequestWWWAtPost("/api/guild/invite", losPostData, (data) =>
		{
			onDone();
		}, (e) =>
		{
			if (onError != null)
			{
				onError();
			}
			UnityEngine.Debug.LogError(e.ToString());
		});
	}

	/// <summary>
	/// All filter and paging values are posted as given. The result dictionary has exactly one key,
	/// and that key is the page_no echoed in the reply, not the page_no argument.
	/// </summary>
	public static void GuildInviteSearch(string name, int lv_sort, int point_sort, int lv, int lv_width, int page_no, int page_size, System.Action<Dictionary<int, List<TUser>>> onDone, System.Action onError = null)
	{
		var losPostData = new Dictionary<string, object>();
		losPostData["name"] = name;
		losPostData["lv_sort"] = lv_sort;
		losPostData["point_sort"] = point_sort;
		losPostData["lv"] = lv;
		losPostData["lv_width"] = lv_width;
		losPostData["page_no"] = page_no;
		losPostData["page_size"] = page_size;
		GameApiBase.RequestWWWAtPost("/api/guild/invite_search", losPostData, (data) =>
		{

			List<object> user_list = (List<object>)data["searched_user_details"];

			var dic = new Dictionary<int, List<TUser>>();
			var users = new List<TUser>();
			// Each searched user dictionary is parsed into a new TUser through ParseUserDetail,
			// and the server's order is kept.
			foreach (Dictionary<string, object> user_detail in user_list)
			{
				TUser user = new TUser();
				ParseUserDetail(user, user_detail);
				users.Add(user);
			}
			
			dic.Add(data["page_no"].ToInt(), users);
			onDone(dic);
		}, (e) =>
		{
			if (onError != null)
			{
				onError();
			}
			UnityEngine.Debug.LogError (e.ToString ());
		});
	}

	/// <summary>
	/// Withdraws an invite for target_id. No local state is touched.
	/// </summary>
	public static void GuildInviteCancel(ulong target_id, System.Action onDone, System.Action onError = null)
	{
		var losPostData = new Dictionary<string, object>();
		losPostData["target_id"] = target_id;
		GameApiBase.RequestWWWAtPost("/api/guild/invite_cancel", losPostData, (data) =>
		{
			onDone();
		}, (e) =>
		{
			if (onError != null)
			{
				onError();
			}
			UnityEngine.Debug.LogError(e.ToString());
		});
	}

	/// <summary>
	/// Lists guilds that have invited the player. Each guild_data entry goes through ToGuildDetail,
	/// which accepts either a nested guild_detail object or guild fields at the top level.
	/// </summary>
	public static void GuildInviteInfo(System.Action<InviteGuildInfo[]> onDone, System.Action onError = null)
	{
		var losPostData = new Dictionary<string, object>();
		GameApiBase.RequestWWWAtPost("/api/guild/invite_info", losPostData, (data) =>
		{
			List<object> ary = (List<object>)data["guild_data"];
			InviteGuildInfo[] inviteGuildInfoAry = new InviteGuildInfo[ary.Count];
            InviteGuildInfo temp = new InviteGuildInfo();
            Dictionary<string, object> dictionary = null;
			for (int i = 0; i < inviteGuildInfoAry.Length; i++)
			{
				dictionary = (Dictionary<string, object>)ary[i];
                temp = new InviteGuildInfo();
                temp.guild = GameApi.ToGuildDetail(dictionary);
				// message is optional. When it is absent or null, the entry's message stays at its
				// default.
				if (dictionary.ContainsKey("message") && dictionary["message"] != null)
                    temp.message = dictionary["message"].ToString();
                inviteGuildInfoAry[i] = temp;
			}
			onDone(inviteGuildInfoAry);
		}, (e) =>
		{
			if (onError != null)
			{
				onError();
			}
			UnityEngine.Debug.LogError(e.ToString());
		});
	}

	/// <summary>
	/// ギルド招待可能なユーザー取得
	/// </summary>
	public static void GuildInviteUsers(ulong guild_uid, System.Action<List<TUser>> onDone, System.Action onError = null)
	{
		// This endpoint takes the key guild_uid, unlike the guild_id key the other guild requests
		// use.
		var losPostData = new Dictionary<string, object>();
		losPostData["guild_uid"] = guild_uid;
		GameApiBase.RequestWWWAtPost("/api/guild/invite_check", losPostData, (data) =>
		{
			List<object> user_ary = (List<object>)data["invite_users"];
			List<TUser> users = new List<TUser>();
			foreach (Dictionary<string, object> user_obj in user_ary)
			{
				TUser user = new TUser();
				ParseUserDetail(user, user_obj);
				users.Add(user);
			}
			
			onDone(users);
		}, (e) =>
		{
			if (onError != null)
			{
				onError();
			}
			UnityEngine.Debug.LogError(e.ToString());
		});
	}

	/// <summary>
	/// The answer value is posted unchanged. Neither Player.Instance.Guild nor guild_uid is updated
	/// here, so a caller accepting an invite must refresh the guild itself.
	/// </summary>
	public static void GuildInviteAnswer(ulong guild_id, int answer, System.Action onDone, System.Action onError = null)
	{
		var losPostData = new Dictionary<string, object>();
		losPostData["guild_id"] = guild_id;
		losPostData["answer"] = answer;
		GameApiBase.RequestWWWAtPost("/api/guild/invite_answer", losPostData, (data) =>
		{
			onDone();
		}, (e) =>
		{
			if (onError != null)
			{
				onError();
			}
			UnityEngine.Debug.LogError(e.ToString());
		});
	}

	/// <summary>
	/// Posts an empty field set and applies only the update_guild block. Unlike GuildDonate,
	/// UpdateStatus is not called.
	/// </summary>
	public static void GuildInvestment(System.Action aOnDone, System.Action aOnError = null)
	{	
		GameApiBase.RequestWWWAtPost("/api/guild/investment", new Dictionary<string, object>(), (data) =>
		{			
			UpdateGuild(data);
			aOnDone();
		}, (e) =>
		{		
			if (aOnError != null)
			{
				aOnError();
			}
			UnityEngine.Debug.LogError(e.ToString());
		});
	}

	/// <summary>
	/// Copies only the "id" entry into a new Uidlink. ToMainGearChara does the same.
	/// </summary>
	public static Uidlink ToMainGear(object aThis) {
		var ai = new Uidlink();
		var dict = aThis as Dictionary<string, object>;
		ai.Id = dict["id"].ToInt();
		return ai;
	}

	public static Uidlink ToMainGearChara(object aThis) {
		var ai = new Uidlink();
		var dict = aThis as Dictionary<string, object>;
		ai.Id = dict ["id"].ToInt ();
		return ai;
	}

	/// <summary>
	/// Converts each list element with ToMainGearChara into an array of the same length and order.
	/// </summary>
	public static Uidlink[] ToMainGearCharaArr(object aThis) {
		var ais = aThis as List<object>;
		var aiis = new Uidlink [ais.Count];
		for (int i = 0; i < ais.Count; i++){
			aiis [i] = ToMainGearChara (ais[i]);
		}
		return aiis;
	}

	/// <summary>
	/// Creates a TUser and fills it from the dictionary through ParseUserDetail.
	/// </summary>
	public static TUser ToUserDetail(object _user_detail_ex){
		var user = new TUser();
		var _user_detail = _user_detail_ex as Dictionary<string, object>;		
		ParseUserDetail(user, _user_detail);
		return user;
	}

	/// <summary>
	/// Accepts either a wrapper holding user_detail plus guild fields, or a flat user dictionary
	/// that also carries those fields. role and donated_coin become 0 when missing or null.
	/// </summary>
	public static GameApi.TGuildUser ToGuildUserDetail(object aThis) {
		var user = new GameApi.TGuildUser();
		var dic = aThis as Dictionary<string, object>;
		if (dic.ContainsKey("user_detail")){
			user.user_detail = ToUserDetail(dic["user_detail"]);
		}
		else{
			user.user_detail = ToUserDetail(dic);
		}

		if (dic.ContainsKey("role") && dic["role"] != null) {
			user.role = dic["role"].ToInt();
		}
		else{
			user.role = 0;
		}

		if (dic.ContainsKey("donated_coin") && dic["donated_coin"] != null){
			user.donated_coin = ulong.Parse(dic["donated_coin"].ToString());
		}
		else{
			user.donated_coin = 0;
		}

		// greeting_at becomes 0 when missing or null. When it is present but not an int (for
		// example "abc"), TryParse fails and the field keeps whatever value TGuildUser starts
		// with.
		if (dic.ContainsKey("greeting_at") && dic["greeting_at"] != null)
		{
			int _greeting_at = 0;
			if (int.TryParse(dic["greeting_at"].ToString(), out _greeting_at) == true)
			{
				user.greeting_at = _greeting_at;
			}
		}
		else
		{
			user.greeting_at = 0;
		}

		return user;
	}

	/// <summary>
	/// Converts each element with ToGuildUserDetail and keeps the server's order.
	/// </summary>
	public static List<GameApi.TGuildUser> ToGuildUserDetailList(object aThis) {
		var arr = aThis as List<object>;
		var guild_user_detail_list = new List<GameApi.TGuildUser>();
		for (int i = 0; i < arr.Count; i++)
		{
			guild_user_detail_list.Add(ToGuildUserDetail(arr[i]));
		}
		return guild_user_detail_list;
	}
	
	/// <summary>
	/// Accepts either a reply with a guild_detail object or the guild dictionary itself. Returns
	/// null when the guild dictionary is null or empty, so callers get null rather than a blank
	/// guild.
	/// </summary>
	public static GameApi.TGuildDetail ToGuildDetail(object aThis) {

		Dictionary<string, object> dic_parent = (Dictionary<string, object>)aThis;
		Dictionary<string, object> dic;
		if (dic_parent.ContainsKey("guild_detail")){
			dic = (Dictionary<string, object>)dic_parent["guild_detail"];
		}else{
			dic = dic_parent;
		}

		if (dic == null || dic.Count == 0)
		{
			return null;
		}
		GameApi.TGuildDetail guild = new GameApi.TGuildDetail();
		guild.uid = dic["uid"].ToULong();
		guild.name = dic["name"].ToString();
		guild.lv = dic["lv"].ToInt();
		guild.member_list = ToGuildUserDetailList(dic["member_list"]);

		// Members are reordered so that those with a non-zero role come first, sorted ascending by
		// role, followed by role-0 members in server order. Example: roles [0,3,1,0,2] become
		// [1,2,3,0,0]. List.Sort is not stable, so members sharing a non-zero role may not keep
		// server order.
		List<GameApi.TGuildUser> new_member_list = new List<GameApi.TGuildUser>();
		new_member_list.AddRange(guild.member_list.FindAll(a => (a.role != 0)));
		new_member_list.Sort((a, b) => a.role - b.role);
		new_member_list.AddRange(guild.member_list.FindAll(a => (a.role == 0)));
		guild.member_list = new_member_list;

		// Each member's user_detail.Guild points back to this same guild object, so fields
		// assigned after this loop are visible through those links too.
		for (int i = 0; i < guild.member_list.Count; i++)
		{
			guild.member_list[i].user_detail.Guild = guild;
		}
		guild.comment = dic["comment"].ToString();
		guild.is_recruiting = Convert.ToBoolean(dic["is_recruiting"]);
		guild.policy = (Def.Enum.GuildPolicy)dic["policy"].ToInt();
		guild.lv_zone = (Def.Enum.GuildLVRange)dic["lv_zone"].ToInt();
		guild.donated_coin = dic["donated_coin"].ToULong();
		guild.coin = dic["coin"].ToULong();
		guild.approval = Convert.ToBoolean(dic["approval"]);
		// max_consecutive_wins, union_battle_win_rate, point_rank and total_guild_point are
		// optional and keep their defaults when absent.
		if (dic.ContainsKey("max_consecutive_wins")){
			guild.maxconsecutivewins = dic["max_consecutive_wins"].ToInt();
		}
		if (dic.ContainsKey("union_battle_win_rate")){
			guild.unionBattleWinRate = dic["union_battle_win_rate"].ToInt();
		}

		if (dic.ContainsKey("point_rank"))
		{
			guild.point_rank = dic["point_rank"].ToInt();
		}

		if (dic.ContainsKey("total_guild_point"))
		{
			guild.total_guild_point = dic["total_guild_point"].ToInt();
		}
		
		// A last_greeting_at value that is not an int leaves the field at its default instead of
		// throwing.
		if (dic.ContainsKey("last_greeting_at"))
		{
			int _last_greeting_at = 0;
			if (int.TryParse(dic["last_greeting_at"].ToString(), out _last_greeting_at) == true)
			{
				guild.last_greeting_at = _last_greeting_at;
			}
		}

		// possession_Infos is set only when possession_info is present. Each entry becomes an
		// area_id/weeks pair, with both values parsed from their string form.
		if (dic.ContainsKey("possession_info"))
		{
			List<object> possession_info_ary = (List<object>)dic["possession_info"];
			guild.possession_Infos = new GuildPossessionInfo[possession_info_ary.Count];
			for (int i = 0; i < possession_info_ary.Count; i++)
			{
				Dictionary<string, object> possession_Info = (Dictionary<string, object>)possession_info_ary[i];
				var guildPossessionInfo = new GuildPossessionInfo() { area_id = int.Parse(possession_Info["area_id"].ToString()), weeks = int.Parse(possession_Info["weeks"].ToString()) };
				guild.possession_Infos[i] = guildPossessionInfo;
			}
		}

		return guild;
	}

	/// <summary>
	/// Applies a partial update from the reply's update_guild block. Each key present there holds
	/// an object whose "after" value replaces the matching cached field, and absent keys leave
	/// fields unchanged. A missing or null block is a no-op, but when a block is present
	/// Player.Instance.Guild must already be loaded.
	/// </summary>
	static void UpdateGuild(Dictionary<string, object> obj) {
		if (!obj.ContainsKey("update_guild") || obj["update_guild"] == null){
			return;
		}
		
		Dictionary<string, object> update_guild = (Dictionary<string, object>)obj["update_guild"];

		if (update_guild.ContainsKey("name")){
			Player.Instance.Guild.name = GetValue(update_guild, "name", "after").ToString();
		}

		if (update_guild.ContainsKey("lv")){
			Player.Instance.Guild.lv = int.Parse(GetValue(update_guild, "lv", "after").ToString());
		}

		if (update_guild.ContainsKey("comment")){
			Player.Instance.Guild.comment = GetValue(update_guild, "comment", "after").ToString();
		}

		if (update_guild.ContainsKey("is_recruiting")){
			Player.Instance.Guild.is_recruiting = Convert.ToBoolean(GetValue(update_guild, "is_recruiting", "after"));
		}

		if (update_guild.ContainsKey("policy")){
			Player.Instance.Guild.policy = (Def.Enum.GuildPolicy)int.Parse(GetValue(update_guild, "policy", "after").ToString());
		}

		if (update_guild.ContainsKey("lv_zone")){
			Player.Instance.Guild.lv_zone = (Def.Enum.GuildLVRange)int.Parse(GetValue(update_guild, "lv_zone", "after").ToString());
		}

		if (update_guild.ContainsKey("approval")){
			Player.Instance.Guild.approval = Convert.ToBoolean(GetValue(update_guild, "approval", "after"));
		}

		if (update_guild.ContainsKey("donated_coin")){
			Player.Instance.Guild.donated_coin = ulong.Parse(GetValue(update_guild, "donated_coin", "after").ToString());
		}

		if (update_guild.ContainsKey("coin")){
			Player.Instance.Guild.coin = ulong.Parse(GetValue(update_guild, "coin", "after").ToString());
		}
	}

	/// <summary>
	/// Here guild_detail must be a list of guilds, unlike ToGuildDetail, where it is a single
	/// object. A missing key or an empty list gives an empty array. A list element holding an empty
	/// dictionary becomes a null entry, because ToGuildDetail returns null for it.
	/// </summary>
	public static GameApi.TGuildDetail[] ToGuildDetailArr(object aThis) {
		Dictionary<string, object> dic = (Dictionary<string, object>)aThis;
		if (dic.ContainsKey("guild_detail")){
			List<object> arr = (List<object>)dic["guild_detail"];

			if(arr.Count == 0)
				return new GameApi.TGuildDetail[]{};

			var guild_detail_list = new GameApi.TGuildDetail[arr.Count];
			for (int i = 0; i < guild_detail_list.Length; i++)
			{
				guild_detail_list[i] = ToGuildDetail(arr[i]);
			}
			return guild_detail_list;
		}
		else{
			return new GameApi.TGuildDetail[]{};
		}
	  }
}
