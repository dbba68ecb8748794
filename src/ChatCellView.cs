/*
 * Shows one chat message as a cell in an EnhancedScroller list, picking the own-message layout or
 * the other-user layout by comparing the sender id with Player.Instance.uid. SetData fills the
 * icon, message, time and name from a FireBaseChatData and keeps that data. The icon button then
 * uses it to fetch the sender through GameApi.GetUserDetails and open their profile popup.
 */
using DB.Master;
using EnhancedUI.EnhancedScroller;
using Newtonsoft.Json;
using System;
using Util;
using UnityEngine;
using UnityEngine.UI;

public class ChatCellView : EnhancedScrollerCellView
{
    [SerializeField]
    private GameObject _MyChat;
    [SerializeField]
    private GameObject _OtherChat;
    [SerializeField]
    private Button _BtnUserIcon;

    private Text _Msg;
    private Text _DateTime;
    private Text _UserName;

    private RectTransform _RectTra;

    [SerializeField]
    private Text _Dummy;

    private FireBaseChatData _FbcData;

    /// <summary>
    /// Static, so all cells share it: after one icon tap opens a profile, taps in any cell do
    /// nothing until other code sets it back to true.
    /// </summary>
    public static bool buttonflag = true;

    //前回更新時のアイコン情報
    private int _LastCharaId = -1;

    private void Start()
    {
        _BtnUserIcon.SetOnClick(null, (x)=> {
          if(buttonflag == true)
          {
            // _FbcData is read at click time, so it holds whatever data the latest SetData call
            // gave this recycled cell.
            OpenUserDetail(_FbcData._FromUserId);
            buttonflag = false;
          }
        });
    }

    public void SetData(FireBaseChatData aFbcData)
	{
        _FbcData = aFbcData;
        GameObject go = null;
        if (aFbcData._FromUserId == Player.Instance.uid){
            _MyChat.SetActive(true);
            _OtherChat.SetActive(false);
            go = _MyChat;
        }else{
            _MyChat.SetActive(false);
            _OtherChat.SetActive(true);
            go = _OtherChat;
        }

        int charaId = aFbcData._CharaIcon;
        // An icon id of 0 is shown as character 1.
        if (charaId == 0) charaId++;

        var user_icon = go.transform.FindChildRecursively("user_icon").GetComponent<Image>();
        // For the player's own messages, the sent icon is replaced by the stored "chat_icon"
        // value, falling back to the main gear's main character id.
        if (aFbcData._FromUserId == Player.Instance.uid) {
            charaId = Player.Instance.GetInt("chat_icon", Player.Instance._mainGearMainChara.Id);
        }
        SingletonBehaviour<ResourceMan>.i.SetCharaIcon(charaId, user_icon, false, false, false);
        _LastCharaId = charaId; 

        // The texts are looked up again under the active layout on each call, because a recycled
        // cell can switch between the two layouts.
        _Msg = go.transform.FindChildRecursively("msg").GetComponent<Text>();
        _DateTime = go.transform.FindChildRecursively("date_time").GetComponent<Text>();
        _UserName = go.transform.FindChildRecursively("user_name").GetComponent<Text>();
        _RectTra = go.GetComponent<RectTransform>();

        // _Dummy gets the same font size as the message text.
        _Dummy.fontSize = ChatScenePresenter.i._TextSize;
        _Msg.fontSize = ChatScenePresenter.i._TextSize;

        // Only the 24-hour hour and minute are shown; the date is dropped.
        DateTime castUnixTime = Util.UnixTime.FromUnixTime(aFbcData._UnixTime);
        string f = castUnixTime.ToString("HH:mm");

        _Msg.text = aFbcData._Msg;
        _DateTime.text = f;
        _UserName.text = aFbcData._FromUserName;
    }

    public void OpenUserDetail(ulong user_uid)
    {
        // A sender id of 0 gets no profile request.
        if (user_uid == 0)
        {
             return;
        }

        GameApi.GetUserDetails(user_uid, (TUser user_data) =>
        {
          Debug.Log("ユーザデータ取得");
          // The message's token is copied onto the fetched user before the popup opens; on failure
          // nothing is shown.
          user_data.ChatToken = _FbcData._Token;
          Debug.Log(user_data.ChatToken);
          SingletonBehaviour<PopUpMan>.i.ShowUserProfile(user_data, null);
        }, () =>
        {
            //通信失敗時の処理
        });
    }
}
