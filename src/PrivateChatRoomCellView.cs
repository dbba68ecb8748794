using EnhancedUI.EnhancedScroller;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One private-chat room in the chat scene's room list: the other user's name and icon, and a badge
/// while posts are unread; a tap opens the conversation.
/// </summary>
public class PrivateChatRoomCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private Text _TxtUserName;
    [SerializeField]
    private Image _ImgUserIcon;
    [SerializeField]
    private GameObject _GoBadge;
    [SerializeField]
    private Button _BtnRoom;

    public void SetData(PrivateChatRoomData aRoom)
    {
        _TxtUserName.text = aRoom._UserName;
        SingletonBehaviour<ResourceMan>.i.SetCharaIcon(aRoom._CharaIcon == 0 ? 1 : aRoom._CharaIcon, _ImgUserIcon);
        _GoBadge.SetActive(aRoom._Notify);
        _BtnRoom.SetOnClick(aRoom, _ =>
        {
            // The private tab joins the last joined room when no room is open.
            Player.Instance.SetString(ChatScenePresenter.LAST_JOINED_PRIVATE_CHAT, JsonUtility.ToJson(aRoom));
            ChatScenePresenter.i.OpenTab(ChatScenePresenter.TabMode.priavte);
        });
    }
}
