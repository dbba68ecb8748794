using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One group-chat room in the chat scene's room list; a tap joins that room.
/// </summary>
public class GroupChatRoomCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private Text _TxtRoomName;
    [SerializeField]
    private Button _BtnRoom;

    public void SetData(string aRoomName)
    {
        _TxtRoomName.text = aRoomName;
        _BtnRoom.SetOnClick(aRoomName, _ =>
        {
            // The group tab joins the last joined room when no room is open.
            Player.Instance.SetString(ChatScenePresenter.LAST_JOINED_GROUP_CHAT, aRoomName);
            ChatScenePresenter.i.OpenTab(ChatScenePresenter.TabMode.group);
        });
    }
}
