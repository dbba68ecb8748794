using System;
using System.Collections.Generic;
using Firebase.Database;
using UnityEngine;

/// <summary>
/// The chat rooms on the Firebase database. One room is joined at a time (the chat scene and the
/// mini chat share it); its last messages are kept in _DataList, oldest first, and each change is
/// handed to the join's callback and to the open chat scene. Rooms: chat/all, chat/group/(name),
/// chat/guild/(guild uid), chat/private/(lower uid)_(higher uid).
/// </summary>
public class FireBaseMan : SingletonBehaviour<FireBaseMan>
{
    public const int MAX_LOG = 50;

    public List<FireBaseChatData> _DataList = new List<FireBaseChatData>();

    /// <summary>
    /// The joined room as the chat scene keys its unsent text: "all", the group's name, "guild_"
    /// and the guild's name, or the other user's id.
    /// </summary>
    public string _chatRoomId = string.Empty;

    /// <summary>
    /// The other user while a private room is joined, else null.
    /// </summary>
    public PrivateChatRoomData _privateRoom;

    DatabaseReference _RoomRef;
    Query _Query;
    Action<List<FireBaseChatData>> _OnUpdate;

    public static DatabaseReference _root
    {
        get { return FirebaseDatabase.GetInstance(Def.FireBase.URL).RootReference; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (string.IsNullOrEmpty(Player.Instance.ChatToken))
        {
            Player.Instance.ChatToken = SystemInfo.deviceUniqueIdentifier;
        }
    }

    protected override void OnDestroy()
    {
        Leave();
        base.OnDestroy();
    }

    public void JoinAllChat(Action<List<FireBaseChatData>> aOnUpdate = null)
    {
        Join("all", "chat/all", null, aOnUpdate);
    }

    public void JoinGroupChat(string aRoomName)
    {
        Player.Instance.SetString(ChatScenePresenter.LAST_JOINED_GROUP_CHAT, aRoomName);
        Player.Instance.Save();
        Join(aRoomName, "chat/group/" + aRoomName, null, null);
    }

    public void JoinGuildChat(Action<List<FireBaseChatData>> aOnUpdate = null)
    {
        Join("guild_" + Player.Instance.Guild.name, "chat/guild/" + Player.Instance.Guild.uid, null, aOnUpdate);
    }

    public void JoinPrivateChat(PrivateChatRoomData aRoom)
    {
        Player.Instance.SetString(ChatScenePresenter.LAST_JOINED_PRIVATE_CHAT, JsonUtility.ToJson(aRoom));
        Player.Instance.Save();
        ulong me = Player.Instance.uid;
        ulong other = aRoom._UserId;
        Join(other.ToString(), "chat/private/" + Math.Min(me, other) + "_" + Math.Max(me, other), aRoom, null);
    }

    /// <summary>
    /// Posts the chat scene's input text to the joined room and empties the input and its saved
    /// draft. A private post also updates both users' room lists and notifies the other user.
    /// </summary>
    public void PostChat()
    {
        var chat = ChatScenePresenter.i;
        string msg = chat._InputField.text;
        if (_RoomRef == null || string.IsNullOrEmpty(msg.Trim()))
        {
            return;
        }
        var data = new FireBaseChatData()
        {
            _Token = Player.Instance.ChatToken,
            _Device = SystemInfo.deviceModel,
            _RoomName = _chatRoomId,
            _FromUserId = Player.Instance.uid,
            _FromUserName = Player.Instance.Name,
            _ToUserId = _privateRoom != null ? _privateRoom._UserId : 0,
            _ToUserName = _privateRoom != null ? _privateRoom._UserName : string.Empty,
            _Msg = msg,
            _UnixTime = Util.UnixTime.Now(),
            _CharaIcon = Player.Instance.GetInt(ChatScenePresenter.CHAT_ICON, Player.Instance._mainGearMainChara.Id),
        };
        _RoomRef.Push().SetRawJsonValueAsync(JsonUtility.ToJson(data));
        if (_privateRoom != null)
        {
            PrivateChatMan.i.OnPostPrivateChat(_privateRoom, data);
        }
        chat._InputField.text = string.Empty;
        Player.Instance.DeleteKey(ChatScenePresenter.INPUT_FIELD_PREFIX + _chatRoomId);
        Player.Instance.Save();
    }

    void Join(string aRoomId, string aPath, PrivateChatRoomData aPrivateRoom, Action<List<FireBaseChatData>> aOnUpdate)
    {
        Leave();
        _chatRoomId = aRoomId;
        _privateRoom = aPrivateRoom;
        _OnUpdate = aOnUpdate;
        _DataList = new List<FireBaseChatData>();
        _RoomRef = _root.Child(aPath);
        _Query = _RoomRef.OrderByChild("_UnixTime").LimitToLast(MAX_LOG);
        _Query.ValueChanged += OnValueChanged;
    }

    void Leave()
    {
        if (_Query != null)
        {
            _Query.ValueChanged -= OnValueChanged;
            _Query = null;
        }
        _RoomRef = null;
    }

    void OnValueChanged(object aSender, ValueChangedEventArgs aArgs)
    {
        var list = new List<FireBaseChatData>();
        foreach (DataSnapshot child in aArgs.Snapshot.Children)
        {
            list.Add(JsonUtility.FromJson<FireBaseChatData>(child.GetRawJsonValue()));
        }
        _DataList = list;
        if (_OnUpdate != null)
        {
            _OnUpdate(_DataList);
        }
        if (ChatScenePresenter.i != null)
        {
            ChatScenePresenter.i.OnAddLog();
            if (_privateRoom != null)
            {
                PrivateChatMan.i.UpdateNortifyBadge();
            }
        }
    }
}
