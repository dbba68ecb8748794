using System;
using System.Collections.Generic;
using Firebase.Database;
using UnityEngine;

/// <summary>
/// The player's private-chat rooms, kept on the Firebase database under private_room/(user id)/(other
/// user id), newest post first, and the count of rooms with unread posts (the chat tab's badge).
/// Pushes to a user (a private post, a guild request or approval) go to notification/(user id).
/// </summary>
public class PrivateChatMan : SingletonBehaviour<PrivateChatMan>
{
    public enum PushNotificationType
    {
        GuildRequest,
        GuildApproval,
        PrivateChat,
    }

    /// <summary>
    /// One push as the database keeps it for the user it is sent to.
    /// </summary>
    [Serializable]
    public class PushNotificationData
    {
        public int _Type;
        public ulong _FromUserId;
        public string _FromUserName;
        public string _Msg;
        public long _UnixTime;
    }

    List<PrivateChatRoomData> _RoomList = new List<PrivateChatRoomData>();
    Query _Query;
    ulong _ListenedUserId;

    /// <summary>
    /// Rooms with unread posts, the open room not counted.
    /// </summary>
    public int _notifyCnt;

    public int _privateChatRoomCnt
    {
        get { return _RoomList.Count; }
    }

    protected override void OnDestroy()
    {
        StopListening();
        base.OnDestroy();
    }

    // Follows the logged-in user's room list (none before login).
    void Update()
    {
        if (Player.Instance.uid == _ListenedUserId)
        {
            return;
        }
        StopListening();
        _RoomList = new List<PrivateChatRoomData>();
        _notifyCnt = 0;
        _ListenedUserId = Player.Instance.uid;
        if (_ListenedUserId != 0)
        {
            _Query = FireBaseMan._root.Child("private_room/" + _ListenedUserId).OrderByChild("_UnixTime");
            _Query.ValueChanged += OnValueChanged;
        }
    }

    void StopListening()
    {
        if (_Query != null)
        {
            _Query.ValueChanged -= OnValueChanged;
            _Query = null;
        }
    }

    void OnValueChanged(object aSender, ValueChangedEventArgs aArgs)
    {
        var list = new List<PrivateChatRoomData>();
        foreach (DataSnapshot child in aArgs.Snapshot.Children)
        {
            list.Insert(0, JsonUtility.FromJson<PrivateChatRoomData>(child.GetRawJsonValue()));
        }
        _RoomList = list;
        UpdateNortifyBadge();
    }

    public PrivateChatRoomData GetPrivateChatRoomData(ulong aUserId)
    {
        return _RoomList.Find(a => a._UserId == aUserId);
    }

    public PrivateChatRoomData GetPrivateChatRoomData(int aIndex)
    {
        return _RoomList[aIndex];
    }

    /// <summary>
    /// Marks the room shown in the chat scene read, recounts the unread rooms and refreshes the
    /// chat scene's badge.
    /// </summary>
    public void UpdateNortifyBadge()
    {
        _notifyCnt = 0;
        foreach (var room in _RoomList)
        {
            if (!room._Notify)
            {
                continue;
            }
            if (IsOpen(room))
            {
                room._Notify = false;
                FireBaseMan._root.Child("private_room/" + Player.Instance.uid + "/" + room._UserId + "/_Notify").SetValueAsync(false);
            }
            else
            {
                _notifyCnt++;
            }
        }
        if (ChatScenePresenter.i != null)
        {
            ChatScenePresenter.i.UpdatePrivateChatBadge();
        }
    }

    // Whether the chat scene shows this room's conversation now.
    static bool IsOpen(PrivateChatRoomData aRoom)
    {
        if (ChatScenePresenter.i == null || ChatScenePresenter._tabMode != ChatScenePresenter.TabMode.priavte)
        {
            return false;
        }
        if (ChatScenePresenter.i.IsOpenPrivateChat(aRoom._UserId))
        {
            return true;
        }
        var joined = FireBaseMan.i._privateRoom;
        return joined != null && joined._UserId == aRoom._UserId
            && Player.Instance.GetString(ChatScenePresenter.LAST_JOINED_PRIVATE_CHAT, string.Empty) != string.Empty;
    }

    /// <summary>
    /// After the player posts in a private room: the room goes to the top of both users' lists,
    /// unread on the other side, and the other user gets a push.
    /// </summary>
    public void OnPostPrivateChat(PrivateChatRoomData aRoom, FireBaseChatData aData)
    {
        var mine = new PrivateChatRoomData()
        {
            _UserId = aRoom._UserId,
            _UserName = aRoom._UserName,
            _CharaIcon = aRoom._CharaIcon,
            _Token = aRoom._Token,
            _UnixTime = aData._UnixTime,
        };
        var theirs = new PrivateChatRoomData()
        {
            _UserId = aData._FromUserId,
            _UserName = aData._FromUserName,
            _CharaIcon = aData._CharaIcon,
            _Token = aData._Token,
            _Notify = true,
            _UnixTime = aData._UnixTime,
        };
        FireBaseMan._root.Child("private_room/" + aData._FromUserId + "/" + aRoom._UserId).SetRawJsonValueAsync(JsonUtility.ToJson(mine));
        FireBaseMan._root.Child("private_room/" + aRoom._UserId + "/" + aData._FromUserId).SetRawJsonValueAsync(JsonUtility.ToJson(theirs));
        SendPushNotification(aRoom._UserId, PushNotificationType.PrivateChat);
    }

    /// <summary>
    /// Sends a push from the player to that user: it is added to the user's notifications on the
    /// database, where the user's devices receive it.
    /// </summary>
    public static void SendPushNotification(ulong aUserId, PushNotificationType aType)
    {
        string name = Player.Instance.Name;
        string msg;
        switch (aType)
        {
            case PushNotificationType.GuildRequest:
                msg = name + "さんから連合への加入申請が届きました";
                break;
            case PushNotificationType.GuildApproval:
                msg = "連合への加入が承認されました";
                break;
            default:
                msg = name + "さんからメッセージが届きました";
                break;
        }
        var data = new PushNotificationData()
        {
            _Type = (int)aType,
            _FromUserId = Player.Instance.uid,
            _FromUserName = name,
            _Msg = msg,
            _UnixTime = Util.UnixTime.Now(),
        };
        FireBaseMan._root.Child("notification/" + aUserId).Push().SetRawJsonValueAsync(JsonUtility.ToJson(data));
    }
}
