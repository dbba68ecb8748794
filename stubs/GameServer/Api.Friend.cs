// Stand-in for the game's server: friends (requests, approval, removal) and the supporters
// offered for a quest.
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        const int NameMaxLength = 10;
        const int OtherSupporterCount = 5;

        /// <summary>
        /// A new name: not empty, at most 10 characters, no word of m_ng_word.
        /// </summary>
        Dictionary<string, object> ChangeName(User u, JObject body)
        {
            string name = Str(body["name"]).Trim();
            if (name.Length == 0)
            {
                throw new ApiError(6001, "名前を入力してください");
            }
            if (name.Length > NameMaxLength)
            {
                throw new ApiError(6002, "名前は10文字以下にしてください");
            }
            if (Master.Rows("SELECT word FROM m_ng_word").Any(r => name.Contains((string)r["word"])))
            {
                throw new ApiError(6003, "使用できない言葉が含まれています");
            }
            u.name = name;
            return new Dictionary<string, object> { { "user_detail", UserDetail(u) } };
        }

        /// <summary>
        /// The four friend lists as login names them: friends, met in battle, asking the user,
        /// asked by the user.
        /// </summary>
        Dictionary<string, object> FriendLists(User u)
        {
            return new Dictionary<string, object>
            {
                { "friend_details", Details(u.friends) },
                { "friend_battle_histry", Details(u.battle_history) },
                { "friend_pending", Details(u.friend_requests) },
                { "friend_applying", Details(State.Users.Where(o => o.friend_requests.Contains(u.uid)).Select(o => o.uid)) },
            };
        }

        List<object> Details(IEnumerable<ulong> uids)
        {
            return uids.Select(id => State.FindUser(id)).Where(o => o != null).Select(o => (object)UserDetail(o)).ToList();
        }

        Dictionary<string, object> FriendInfo(User u, JObject body)
        {
            return FriendLists(u);
        }

        User Target(JObject body)
        {
            var target = State.FindUser(ULong(body["target_user_id"]));
            if (target == null)
            {
                throw new ApiError(1004, "ユーザーが見つかりません");
            }
            return target;
        }

        Dictionary<string, object> FriendSendRequest(User u, JObject body)
        {
            var target = Target(body);
            if (target == u)
            {
                throw new ApiError(7001, "自分自身には申請できません");
            }
            if (u.friends.Contains(target.uid))
            {
                throw new ApiError(7002, "既にフレンドのユーザーです");
            }
            if (target.friend_requests.Contains(u.uid))
            {
                throw new ApiError(7003, "既に申請済みです");
            }
            target.friend_requests.Add(u.uid);
            return FriendLists(u);
        }

        Dictionary<string, object> FriendRequestCancel(User u, JObject body)
        {
            if (!Target(body).friend_requests.Remove(u.uid))
            {
                throw new ApiError(7004, "申請がありません");
            }
            return FriendLists(u);
        }

        /// <summary>
        /// Approves a request to the user: both become friends, within the user's friend limit.
        /// </summary>
        Dictionary<string, object> FriendAgree(User u, JObject body)
        {
            var target = Target(body);
            if (!u.friend_requests.Contains(target.uid))
            {
                throw new ApiError(7004, "申請がありません");
            }
            if (u.friends.Count >= u.max_friend_count)
            {
                throw new ApiError(7005, "フレンドの上限に達しています");
            }
            u.friend_requests.Remove(target.uid);
            target.friend_requests.Remove(u.uid);
            u.friends.Add(target.uid);
            if (!target.friends.Contains(u.uid))
            {
                target.friends.Add(u.uid);
            }
            return FriendLists(u);
        }

        Dictionary<string, object> FriendRequestReject(User u, JObject body)
        {
            if (!u.friend_requests.Remove(Target(body).uid))
            {
                throw new ApiError(7004, "申請がありません");
            }
            return FriendLists(u);
        }

        Dictionary<string, object> FriendKick(User u, JObject body)
        {
            var target = Target(body);
            if (!u.friends.Remove(target.uid))
            {
                throw new ApiError(7006, "フレンドではありません");
            }
            target.friends.Remove(u.uid);
            return FriendLists(u);
        }

        /// <summary>
        /// The user's friends, and a few other users, as supporters for a quest.
        /// </summary>
        Dictionary<string, object> QuestSupporters(User u, JObject body)
        {
            var others = State.Users.Where(o => o != u && !u.friends.Contains(o.uid)).Take(OtherSupporterCount).Select(o => o.uid);
            return new Dictionary<string, object>
            {
                { "friend_supporters", Details(u.friends) },
                { "other_supporters", Details(others) },
            };
        }
    }
}
