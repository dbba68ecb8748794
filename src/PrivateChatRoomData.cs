using System;

/// <summary>
/// One private-chat room as the room list keeps it: the other user, and whether posts are unread.
/// Stored as JSON (JsonUtility) in the database and in the last-joined preference.
/// </summary>
[Serializable]
public class PrivateChatRoomData
{
    public ulong _UserId;
    public string _UserName;
    public int _CharaIcon;
    public string _Token;
    /// <summary>
    /// Set by the other user's post, cleared when this room is opened.
    /// </summary>
    public bool _Notify;
    /// <summary>
    /// Last post, Unix seconds.
    /// </summary>
    public long _UnixTime;
}
