/*
 * Runs the chat scene. A static tab mode, saved through Player preferences, picks all, group,
 * private or guild chat. Each tab either joins a room through FireBaseMan and shows its message
 * log, or shows a room list. The scroller delegate methods read the same tab mode and stored
 * last-joined keys to choose between FireBaseMan's data list, the fixed group room names and
 * PrivateChatMan's rooms. OnLoaded wires the buttons and the input field, then opens a tab from
 * its argument or from the saved tab. OpenChatUI restores the draft for a room and rebuilds the
 * scroller.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using EnhancedUI.EnhancedScroller;

using UniRx;
using UniRx.Triggers;

using Firebase;
using Firebase.Database;

public class ChatScenePresenter : SceneBehaviour, IEnhancedScrollerDelegate
{
	/// <summary>
	/// Set in Awake to the first instance only; OpenSceneChat checks it to replace the running chat
	/// scene rather than push a second one.
	/// </summary>
	public static ChatScenePresenter i;

	/// <summary>
	/// The value 'none' means the tab has not been read from preferences yet; the other names are
	/// stored as strings via ToString and read back with Enum.Parse, so renaming a member changes
	/// what is stored.
	/// </summary>
	public enum TabMode
	{
		none = -1,
		all,
		group,
		priavte,
		guild,
	}

	/// <summary>
	/// LAST_JOINED_GROUP_CHAT holds a room name and LAST_JOINED_PRIVATE_CHAT holds
	/// PrivateChatRoomData as JSON; whether they are non-empty decides between a message log and a
	/// room list across the delegate methods.
	/// </summary>
	public const string LAST_OPEN_TAB = "last_open_tab";
	public const string LAST_JOINED_GROUP_CHAT = "last_joined_group_chat";
	public const string LAST_JOINED_PRIVATE_CHAT = "last_joined_private_chat";

	public const string INPUT_FIELD_PREFIX = "input_field_";
	public const string CHAT_ICON = "chat_icon";
	public const string CHAT_TXT_SIZE = "chat_txt_size";

	#region INSPECTOR

	[SerializeField]
	private EnhancedScroller			_Scroller;
	[SerializeField]
	private EnhancedScrollerCellView	_ChatCell;
	[SerializeField]
	private EnhancedScrollerCellView	_GroupChatRoomCell;
	[SerializeField]
	private EnhancedScrollerCellView	_PrivateChatRoomCell;

	public InputField					_InputField;
	[SerializeField]
	private Text						_TxtSubHeader;
	[SerializeField]
	private Text						_TxtMessage;

	[SerializeField]
	private Text						_TxtDummy;

	[SerializeField]
	private Image						_ImgTabPrivateBadge;
	public Image						_ImgTabGuildBadge;

	[SerializeField]
	private GameObject					_GoIosInput;
	[SerializeField]
	private Text						_TxtIosInput;

	[SerializeField]
	private ButtonInstantiater			_BtnSetting;
	[SerializeField]
	private ButtonInstantiater			_BtnPost;
	[SerializeField]
	private ButtonInstantiater			_BtnAllTab;
	[SerializeField]
	private ButtonInstantiater			_BtnGroupTab;
	[SerializeField]
	private ButtonInstantiater			_BtnPrivateTab;
	[SerializeField]
	private ButtonInstantiater			_BtnGuildTab;
	[SerializeField]
	private ButtonInstantiater			_BtnToGuild;
	[SerializeField]
	private ButtonInstantiater			_BtnGoNewComment;
	[SerializeField]
	private GameObject					_GoNewPost;

	#endregion
	/// <summary>
	/// Static, so the tab survives between scene loads; 'none' makes the getter below load it
	/// lazily.
	/// </summary>
	private static TabMode _TabMode = TabMode.none;
	/// <summary>現在のタブモード</summary>
	public static TabMode _tabMode
	{
		get
		{
			if (_TabMode == TabMode.none)
			{
				// Enum.Parse throws if the stored string is not a TabMode member name.
				_TabMode = (TabMode)Enum.Parse(typeof(TabMode),Player.Instance.GetString(LAST_OPEN_TAB, TabMode.all.ToString()));
			}
			return (_TabMode);
		}
	}
	/// <summary>
	/// True only on the private tab while a room is open (not the list) and that room's user id
	/// equals aUserId.
	/// </summary>
	public bool IsOpenPrivateChat(ulong aUserId)
	{
		if(_tabMode == TabMode.priavte)
		{
			if(_privateChatRoomData != null)
			{
				if(_privateChatRoomData._UserId == aUserId) return(true);
			}
		}
		return (false);
	}
	private List<string>		_GroupChatRoomNameList;

	//　プライベートチャットの相手
	private bool _isPrivateChatRoomList
	{ 
		get
		{
			if(_tabMode != TabMode.priavte) return(false);
			// The private tab shows the room list exactly when no last private room is stored.
			return (Player.Instance.GetString(LAST_JOINED_PRIVATE_CHAT, string.Empty) == string.Empty);
		}
	}
	private PrivateChatRoomData	_PrivateChatRoomData;
	private PrivateChatRoomData _privateChatRoomData
	{
		get
		{
			// Reading clears the backing field whenever the private tab is not showing a room, so
			// stale room data never leaks into another mode; OpenPrivateChat writes the field
			// directly.
			if(_tabMode != TabMode.priavte || (_tabMode == TabMode.priavte && _isPrivateChatRoomList))
			{
				_PrivateChatRoomData = null;
			}
			return(_PrivateChatRoomData);
		}
		set
		{
			_PrivateChatRoomData = value;
		}
	}

	public int _TextSize;

	/// <summary>プライベートチャットの新着報告データ更新</summary>
	public void UpdatePrivateChatBadge()
	{
		// The scroller is reloaded only in list view, where room cells can show the new counts.
		_ImgTabPrivateBadge.gameObject.SetActive(PrivateChatMan.i._notifyCnt != 0);
		
		if(_isPrivateChatRoomList) _Scroller.ReloadData();
	}

	public static void OpenSceneChat(object aArgument = null)
	{
		if (i)
		{
			SceneMan.Replace("Chat", aArgument);
		}
		else
		{
			SceneMan.Push("Chat", aArgument);
		}
	}

	public override string	_uiName		{ get { return "チャット"; } }
	public override HeaderMode _headerMode { get { return HeaderMode.common; } }
	public override bool _showSideMenu { get { return true; } }
	public override SideMenuCategory _sideMenuCategory
	{
		get { return SideMenuCategory.none; }
	}
	public override Action _onClickBack
	{
		get
		{
			return () =>
			{
				SceneMan.Pop();
			};
		}
	}

	bool				_EditDone;
	bool				_IsChatOpen;

	/// <summary>
	/// A match in prohibited_00 rejects the post; a match in prohibited_01 is masked and the post
	/// proceeds.
	/// </summary>
	List<string> prohibited_00 = new List<string>();
	List<string> prohibited_01 = new List<string>();

	protected override void Awake()
	{
		base.Awake();
		if (i == null)
		{
			i = this;
		}

		// Fixed group rooms; in the room list the data index is the position in this list.
		_GroupChatRoomNameList = new List<string>();
		_GroupChatRoomNameList.Add("雑談");
		_GroupChatRoomNameList.Add("雑談2");
		_GroupChatRoomNameList.Add("連合メンバー募集");
		_GroupChatRoomNameList.Add("フレンド募集");
		_GroupChatRoomNameList.Add("質問");
		_GroupChatRoomNameList.Add("要望");
		
		// チャットフィルター
		prohibited_00.Add("<size");
		prohibited_00.Add("<color");
		prohibited_00.Add("</size");
		prohibited_00.Add("</color");

		prohibited_01.Add("**filtertest**");

		// The delegate must be in place before any ReloadData call.
		_Scroller.Delegate = this;

		// Templates stay hidden; GetCellView activates each recycled instance it hands out.
		_ChatCell.gameObject.SetActive(false);
		_GroupChatRoomCell.gameObject.SetActive(false);
		_PrivateChatRoomCell.gameObject.SetActive(false);

		_GoIosInput.SetActive(false);
		_BtnToGuild.gameObject.SetActive(false);

		// _TxtDummy is the text GetCellViewSize fills to measure message heights, so it is
		// formatted here before the first reload.
		_TxtDummy.GetComponent<UITextFormatter>().Apply();

		// Saved text size, 15 when none is stored.
		_TextSize = Player.Instance.GetInt(CHAT_TXT_SIZE,15);
	}
	
	protected override void Start()
	{
		base.Start();

		_ImgTabGuildBadge.gameObject.SetActive(false);
		_ImgTabGuildBadge.transform.SetParent(_ImgTabGuildBadge.transform.parent.GetChild(0));
	}

	/// <summary>
	/// チャット文字サイズ変更
	/// </summary>
	/// <param name="aTextSize"></param>
	public void SetTextSize(int aTextSize)
	{
		Player.Instance.SetInt(CHAT_TXT_SIZE,aTextSize);
		_TextSize = aTextSize;

		// Reloading at the same normalized position keeps the view in place while cell heights
		// change.
		float pos = _Scroller.NormalizedScrollPosition;
		_Scroller.ReloadData(pos);
	}
	
	/// <summary>
	/// ログ再読込
	/// </summary>
	public void Reload()
	{
		_Scroller.ReloadData();
	}

	/// <summary>
	/// シーンロード完了イベント
	/// </summary>
	/// <param name="aArgument"></param>
	/// <param name="aOnFadeInDone"></param>
	public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
	{
		base.OnLoaded(aArgument);
		SoundMan.i.PlayBgm(SoundMan.BgmType.Home);

		// Replacing the event rather than adding to it keeps repeated OnLoaded calls from stacking
		// listeners.
		_InputField.onEndEdit = new InputField.SubmitEvent();
		_InputField.onEndEdit.AddListener((str)=>{
			Debug.Log("edit done");
			Debug.Log(INPUT_FIELD_PREFIX + FireBaseMan.i._chatRoomId);
			Debug.Log(_InputField.text);

			Player.Instance.SetString( INPUT_FIELD_PREFIX + FireBaseMan.i._chatRoomId, _InputField.text);
			Player.Instance.Save();

			// Once set, this stops the per-change saver at the end of OnLoaded from writing
			// drafts.
			_EditDone = true;
		});

		// A TUser argument opens a private chat with that user, a guild TabMode opens the guild
		// tab, and anything else reopens the saved tab.
		if (aArgument is TUser)
		{
			OpenPrivateChat((TUser)aArgument);
		}
		else if (_argument is TabMode && (TabMode)_argument == TabMode.guild)
		{
			OpenTab((TabMode)_argument);
		}
		else
		{
			OpenLastChatTab();
		}

		_BtnSetting._button.SetOnClick(null, _ =>
		{
			SingletonBehaviour<PopUpMan>.i.ShowChatIconSelect();
		});

		_BtnGoNewComment._button.SetOnClick(null, _ => {
			// Jumps to the newest message only when the log has more than one cell and the input
			// field (chat view) is showing, skipping it when the content y rounds to -1.
			if(_Scroller.NumberOfCells > 1 && _InputField.gameObject.activeSelf)
			{
				if (Mathf.RoundToInt(_Scroller.ScrollRect.content.anchoredPosition.y) != -1) _Scroller.JumpToDataIndex(_Scroller.NumberOfCells, tweenTime: 0);
			}
		});

		_BtnAllTab._button.SetOnClick(null, _ => OpenTab(TabMode.all));
		_BtnGroupTab._button.SetOnClick(null, _ => OpenTab(TabMode.group));
		_BtnPrivateTab._button.SetOnClick(null, _ => OpenTab(TabMode.priavte));

		if (Player.Instance.Guild == null)
		{
			_BtnGuildTab.gameObject.SetActive(false);
		}
		else
		{
			_BtnGuildTab.gameObject.SetActive(true);
			_BtnGuildTab._button.SetOnClick(null, _ => OpenTab(TabMode.guild));
		}

		_BtnToGuild._button.SetOnClick(null, _ =>
		{
			SceneMan.Push("Guild");
		});
		_BtnPost._button.SetOnClick(null, _ =>
		{
			// Check_ChatContents may rewrite the input text with masked words; posting happens
			// only when it returns true.
			if (Check_ChatContents(_InputField.text))
			{
				SingletonBehaviour<FireBaseMan>.i.PostChat();
				
			}
		});

		// Highlights the current tab's button before any tab change.
		TweenTabColor(0);

		// 入力中のチャット内容を保存
		this.UpdateAsObservable().Select(a => _InputField.text).DistinctUntilChanged().Subscribe(a =>
			{
				// DistinctUntilChanged fires once per text change; the draft is saved only while
				// the field has focus and end-edit has not fired.
				if(_InputField.isFocused && ! _EditDone ){
					Debug.Log("save on change");
					Debug.Log( INPUT_FIELD_PREFIX + FireBaseMan.i._chatRoomId);
					Debug.Log( a );

					Player.Instance.SetString( INPUT_FIELD_PREFIX + FireBaseMan.i._chatRoomId, a);
					Player.Instance.Save();
				}
			}).AddTo(this);
	}

	/// <summary>
	/// チャット内容検査
	/// チャットフィルター
	/// </summary>
	/// <param name="msg"></param>
	/// <returns></returns>
	private bool Check_ChatContents(string msg)
	{
		Debug.Log("チャット内容検査");

		// Lowercasing makes matching case-insensitive, so "<COLOR=red>" still hits "<color" and is
		// rejected.
		msg = msg.ToLower();

		foreach (var item in prohibited_00 )
		{
			if(msg.Contains(item))
			{
				//	ひどい文言
				SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL,"HTMLリファレンスは使えません。");
				return(false);
			}
		}

		foreach( var item in prohibited_01 )
		{
			if(msg.Contains(item))
			{
				// The text written back is the lowercased message, so "Hi **filtertest**" becomes
				// "hi ＊＊".
				_InputField.text = msg.Replace( item,"＊＊");
				Debug.Log("<color=blue>" + item + "</color>をフィルターした！");
			}
		}

		return (true);
	}

	/// <summary>
	/// For each real tab exactly one of the four buttons gets the active colour; 'none' changes
	/// nothing.
	/// </summary>
	void TweenTabColor(float aTime = 0.25f)
	{
		switch (_tabMode)
		{
			case TabMode.all:
				_BtnAllTab._button.SetActiveColor(true);
				_BtnGuildTab._button.SetActiveColor(false);
				_BtnGroupTab._button.SetActiveColor(false);
				_BtnPrivateTab._button.SetActiveColor(false);
				break;
			case TabMode.group:
				_BtnAllTab._button.SetActiveColor(false);
				_BtnGuildTab._button.SetActiveColor(false);
				_BtnGroupTab._button.SetActiveColor(true);
				_BtnPrivateTab._button.SetActiveColor(false);
				break;
			case TabMode.priavte:
				_BtnAllTab._button.SetActiveColor(false);
				_BtnGuildTab._button.SetActiveColor(false);
				_BtnGroupTab._button.SetActiveColor(false);
				_BtnPrivateTab._button.SetActiveColor(true);
				break;
			case TabMode.guild:
				_BtnAllTab._button.SetActiveColor(false);
				_BtnGuildTab._button.SetActiveColor(true);
				_BtnGroupTab._button.SetActiveColor(false);
				_BtnPrivateTab._button.SetActiveColor(false);
				break;
		}
	}

	void SaveTabAndTweenColor()
	{
		Player.Instance.SetString(LAST_OPEN_TAB, _tabMode.ToString());
		Player.Instance.Save();

		TweenTabColor();
	}

	/// <summary>
	/// チャットピュタブ変更実処理
	/// </summary>
	/// <param name="aTabMode"></param>
	public void OpenTab(TabMode aTabMode)
	{
		// Saving and recolouring happen only on a real change; clearing _IsChatOpen makes a newly
		// chosen tab rejoin its last room instead of falling back to the list.
		bool bTabColorChange = (aTabMode != _tabMode);

		_TabMode = aTabMode;

		if(bTabColorChange)
		{
			SaveTabAndTweenColor();
			_IsChatOpen = false;
		}

		_BtnToGuild.gameObject.SetActive(false);
		switch (_tabMode)
		{
			case TabMode.none:
				break;
			case TabMode.all:
				JoinAllChat();
				break;
			case TabMode.group:
				// 開かれている場合
				if (_IsChatOpen)
				{
					if (Player.Instance.GetString(LAST_JOINED_GROUP_CHAT, string.Empty) != string.Empty)
					{
						Player.Instance.DeleteKey(LAST_JOINED_GROUP_CHAT);
					}

					OpenGroupRoomList();
				}
				else
				{
					JoinLastGroupChatOrOpenGroupRoomList();
				}

				break;
			case TabMode.priavte:
				if (_IsChatOpen)
				{
					if (Player.Instance.GetString(LAST_JOINED_PRIVATE_CHAT, string.Empty) != string.Empty)
					{
						Player.Instance.DeleteKey(LAST_JOINED_PRIVATE_CHAT);
					}

					OpenPrivateRoomList();
				}
				else
				{
					JoinLastPrivateChatOrOpenPrivateRoomList();
				}

				break;

			case TabMode.guild:
				_BtnToGuild.gameObject.SetActive(true);
				JoinGuildChat();
				break;
		}
	}

	/// <summary>
	/// 全体チャット開始
	/// </summary>
	void JoinAllChat()
	{
		// The tab is recorded under "mini_chat" as "all"; JoinGuildChat writes "guild" there.
		Player.Instance.SetString("mini_chat", "all");

		SingletonBehaviour<FireBaseMan>.i.JoinAllChat();
		OpenChatUI("all", "全体チャット");
	}

	/// <summary>
	/// 最後にチャットしていたグループに参加、
	/// グループチャットしてない場合はチャットルーム一覧
	/// </summary>
	void JoinLastGroupChatOrOpenGroupRoomList()
	{
		string lastRoomName = string.Empty;
		lastRoomName = Player.Instance.GetString(LAST_JOINED_GROUP_CHAT, string.Empty);

		if (lastRoomName != string.Empty)
		{
			SingletonBehaviour<FireBaseMan>.i.JoinGroupChat(lastRoomName);
			OpenChatUI(lastRoomName, lastRoomName);
		}
		else
		{
			OpenGroupRoomList();
		}
	}
	/// <summary>
	/// 最後にチャットしていた相手とのプライベートチャットに参加、
	/// プライベートチャットしてない場合は相手一覧
	/// </summary>
	void JoinLastPrivateChatOrOpenPrivateRoomList()
	{
		string lasRoomJson = Player.Instance.GetString(LAST_JOINED_PRIVATE_CHAT, string.Empty);

		if (lasRoomJson != string.Empty)
		{
			// The stored JSON rebuilds the room; the user id as a string becomes the draft key
			// passed to OpenChatUI.
			var lastChatRoomData = JsonUtility.FromJson<PrivateChatRoomData>(lasRoomJson);
			SingletonBehaviour<FireBaseMan>.i.JoinPrivateChat(lastChatRoomData);
			OpenChatUI(lastChatRoomData._UserId.ToString(), lastChatRoomData._UserName);
		}
		else
		{
			OpenPrivateRoomList();
		}
	}

	/// <summary>
	/// 連合チャット開始
	/// </summary>
	void JoinGuildChat()
	{
		Player.Instance.SetString("mini_chat", "guild");

		SingletonBehaviour<FireBaseMan>.i.JoinGuildChat();
		// The guild draft key is "guild_" plus the guild name, so each guild keeps its own draft.
		OpenChatUI("guild_"+Player.Instance.Guild.name, "連合チャット");
	}

	/// <summary>
	/// 前の画面で開いていたチャットタブを開く
	/// </summary>
	public void OpenLastChatTab()
	{
		TabMode lastOpenTab = (TabMode)Enum.Parse(typeof(TabMode), Player.Instance.GetString(LAST_OPEN_TAB, TabMode.all.ToString()));
		// A saved guild tab falls back to the all tab when the player has no guild, whose tab
		// button is hidden.
		if (lastOpenTab == TabMode.guild && Player.Instance.Guild == null)
		{
			lastOpenTab = TabMode.all;
		}
		OpenTab(lastOpenTab);
	}

	/// <summary>
	/// グループチャットルーム一覧を開く
	/// </summary>
	void OpenGroupRoomList()
	{
		_TxtSubHeader.text = "グループ選択";
		// ClearAll before ReloadData drops the recycled log cells so the room-name cells are built
		// fresh.
		_Scroller.ClearAll();
		_Scroller.ReloadData();
		_InputField.gameObject.SetActive(false);
		_TxtMessage.gameObject.SetActive(false);

		_IsChatOpen = false;
	}

	/// <summary>
	/// プライベートチャットを開く
	/// </summary>
	/// <param name="aUserDetail"></param>
	public void OpenPrivateChat(TUser aUserDetail)
	{
		// Switching tab first may itself join the last stored private room or show the list; the
		// requested user's room is joined after it.
		OpenTab(TabMode.priavte);
		// An existing room is reused; otherwise one is built from the user's id, name, main chara
		// id and chat token.
		_PrivateChatRoomData = PrivateChatMan.i.GetPrivateChatRoomData(aUserDetail.uid);
		if(_PrivateChatRoomData == null)
		{
			_PrivateChatRoomData = new PrivateChatRoomData()
			{
				_UserId = aUserDetail.uid,
				_UserName = aUserDetail.Name,
				_CharaIcon = aUserDetail._mainGearMainChara._mChara.id,
				_Token = aUserDetail.ChatToken
			};
		}
		SingletonBehaviour<FireBaseMan>.i.JoinPrivateChat(_PrivateChatRoomData);
		OpenChatUI(_privateChatRoomData._UserId.ToString(), _privateChatRoomData._UserName);
	}
	
	/// <summary>
	/// プライベートルーム一覧を開く
	/// </summary>
	void OpenPrivateRoomList()
	{
		_TxtSubHeader.text = "相手選択（ルーム長押しで削除）";
		_Scroller.ClearAll();
		_Scroller.ReloadData();
		_InputField.gameObject.SetActive(false);
		UpdateNoPrivateRoomMessage();
		_IsChatOpen = false;
		UpdatePrivateChatBadge();
	}
	/// <summary>
	/// Shows the empty message only when the delegate reports zero cells for the current mode.
	/// </summary>
	public void UpdateNoPrivateRoomMessage()
	{
		// チャットルームがない場合
		if (GetNumberOfCells(_Scroller) == 0)
		{
			_TxtMessage.gameObject.SetActive(true);
			_TxtMessage.text = "チャット相手がいません";
		}
		else
		{
			_TxtMessage.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// aRestoreInputKey picks which saved draft fills the input field; aSubHeader is shown after
	/// the arrow, with a return-to-list hint on group and private tabs.
	/// </summary>
	public void OpenChatUI(string aRestoreInputKey, string aSubHeader)
	{
		_TxtMessage.gameObject.SetActive(false);

		//	一つ前のチャットの文字を復元
		_IsChatOpen = true;
		
		Debug.Log("load open chat");
		Debug.Log( INPUT_FIELD_PREFIX + aRestoreInputKey );
		Debug.Log(_InputField.text);

		_InputField.text = Player.Instance.GetString( INPUT_FIELD_PREFIX + aRestoreInputKey, string.Empty);

		switch (_tabMode)
		{
			case TabMode.all:
				_TxtSubHeader.text = "発言先 > " + aSubHeader;
				break;
			case TabMode.guild:
				_TxtSubHeader.text = "発言先 > " + aSubHeader;
				break;
			case TabMode.group:
				_TxtSubHeader.text = "発言先 > " + aSubHeader + "（タブでルーム選択に戻る）";
				break;
			case TabMode.priavte:
				_TxtSubHeader.text = "発言先 > " + aSubHeader + "（タブでルーム選択に戻る）";
				break;
		}
		_InputField.gameObject.SetActive(true);

		// Rebuilds the log and jumps to the newest message without animation.
		UpdateScroller(true, false);

		//	チャット関連の通知更新
		PrivateChatMan.i.UpdateNortifyBadge();
	}

	/// <summary>
	/// Cell heights are measured with _TxtDummy, so the rebuild waits until its font is available.
	/// </summary>
	public void UpdateScroller( bool aGoToChatHead, bool aTween )
	{
		//スクロール位置を保存して
		this.WaitUntil(() => _TxtDummy.font, () =>
		{
			// ClearAll resets the scroll, so the position is captured first to restore or animate
			// from.
			float lastPos = _Scroller.ScrollPosition;

			_Scroller.ClearAll();
			//再度描画して
			_Scroller.ReloadData();

			if(aGoToChatHead)
			{
				if(aTween)
				{
					//　本来いる位置に戻す
					_Scroller.ScrollPosition = lastPos;
					//	そこから最下行までガリガリ動かす
					this.DoUntilReturnTrue( () => {
						float dir = 0;
				
						// Each frame moves a tenth of the remaining distance, at least 3, scaled
						// to 60 fps: with 300 left it moves 30 at 60 fps; past the end it is
						// clamped to ScrollSize and the loop stops.
						dir = Mathf.Abs((float)_Scroller.ScrollPosition - (float)_Scroller.ScrollSize) / 10;
						if(dir < 3) dir = 3;
						
						_Scroller.ScrollPosition += dir * Time.deltaTime * 60;

						if(_Scroller.ScrollPosition > _Scroller.ScrollSize)
						{
							_Scroller.ScrollPosition = _Scroller.ScrollSize;
							return(true);
						}
	
						return(false);
					});
				}
				else
				{
					_Scroller.ScrollPosition = _Scroller.ScrollSize;
				}
			}
			else
			{
				_Scroller.ScrollPosition = lastPos;
			}
		});
	}

	public void OnAddLog()
	{
		// Within 90 units of the bottom the log follows new messages; otherwise the view stays put
		// and the new-post marker shows.
		if(Mathf.Abs((float)_Scroller.ScrollPosition - (float)_Scroller.ScrollSize) < 90)
		{
			UpdateScroller(true, true);
		}
		else
		{
			_GoNewPost.SetActive(true);
			UpdateScroller(false, false);
		}
	}

	void Update()
	{
		// The marker hides once the view is within 45 units of the bottom or when ScrollSize is
		// negative.
		if(Mathf.Abs((float)_Scroller.ScrollPosition - (float)_Scroller.ScrollSize) < 45 || _Scroller.ScrollSize < 0)
		{
			_GoNewPost.SetActive(false);
		}

		// For a guild master, the guild tab badge shows while the guild's request list is not
		// empty.
		if (Player.Instance._isGuildMaster && Player.Instance.Guild.request_list != null)
		{
			_ImgTabGuildBadge.gameObject.SetActive(Player.Instance.Guild.request_list.Count != 0);
		}

	}

	#region IEnhancedScrollerDelegate
	/// <summary>
	/// These branches must match GetCellView and GetCellViewSize: a room shows FireBaseMan's log
	/// and a list shows group names or PrivateChatMan's rooms, otherwise indexes go out of range.
	/// </summary>
	public int GetNumberOfCells(EnhancedScroller aScroller)
	{
		switch (_tabMode)
		{
			case TabMode.all:
				return FireBaseMan.i._DataList.Count;
			case TabMode.guild:
				return FireBaseMan.i._DataList.Count;
			case TabMode.group:

				if (Player.Instance.GetString(LAST_JOINED_GROUP_CHAT, string.Empty) != string.Empty)
				{
					return FireBaseMan.i._DataList.Count;
				}
				else
				{
					return _GroupChatRoomNameList.Count;
				}
			case TabMode.priavte:
				
				if (!_isPrivateChatRoomList)
				{
					return FireBaseMan.i._DataList.Count;
				}
				else
				{
					return PrivateChatMan.i._privateChatRoomCnt;
				}
			default:
				return 0;
		}
	}

	/// <summary>
	/// A message cell is its text's preferred height plus 20 padding plus 60: a height of 30 gives
	/// 110, and with no text the minimum of 60 applies; room-list rows are a fixed 65.
	/// </summary>
	public float GetCellViewSize(EnhancedScroller aScroller, int aDataIndex)
	{
		float minHeight = 60f;
		float txtMarin = 0;

		float cellHeight = 60f;

		switch (_tabMode)
		{
		case TabMode.all:
		case TabMode.guild:
			_TxtDummy.text = FireBaseMan.i._DataList[aDataIndex]._Msg;
			txtMarin = _TxtDummy.preferredHeight + 20f;
			break;
		case TabMode.group:
			if (Player.Instance.GetString(LAST_JOINED_GROUP_CHAT, string.Empty) != string.Empty)
			{
				_TxtDummy.text = FireBaseMan.i._DataList[aDataIndex]._Msg;
				txtMarin = _TxtDummy.preferredHeight + 20f;
			}
			else
			{
				return (65);
			}
			break;
		case TabMode.priavte:
			if (!_isPrivateChatRoomList)
			{
				_TxtDummy.text = FireBaseMan.i._DataList[aDataIndex]._Msg;
				txtMarin = _TxtDummy.preferredHeight + 20f;
			}
			else
			{
				return (65);
			}
			break;
		}

		return (minHeight < (txtMarin + cellHeight)) ? (txtMarin + cellHeight) : minHeight;
	}

	/// <summary>
	/// Recycled views may come back inactive and are reactivated; each is renamed with its data
	/// index, and the data is cast to the view type matching its template.
	/// </summary>
	public EnhancedScrollerCellView GetCellView(EnhancedScroller aScroller, int aDataIndex, int aCellIndex)
	{
		EnhancedScrollerCellView result = null;

		switch (_tabMode)
		{
			case TabMode.all:
				result = aScroller.GetCellView(_ChatCell);
				if (result.gameObject.activeSelf == false) result.gameObject.SetActive(true);
				result.name = "chat_cell" + aDataIndex;
				(result as ChatCellView).SetData(FireBaseMan.i._DataList[aDataIndex]);
				break;
			case TabMode.guild:
				result = aScroller.GetCellView(_ChatCell);
				if (result.gameObject.activeSelf == false) result.gameObject.SetActive(true);
				result.name = "chat_cell" + aDataIndex;
				(result as ChatCellView).SetData(FireBaseMan.i._DataList[aDataIndex]);
				break;
			case TabMode.group:
				if (Player.Instance.GetString(LAST_JOINED_GROUP_CHAT, string.Empty) != string.Empty)
				{
					result = aScroller.GetCellView(_ChatCell);
					if (result.gameObject.activeSelf == false) result.gameObject.SetActive(true);
					result.name = "chat_cell" + aDataIndex;
					(result as ChatCellView).SetData(FireBaseMan.i._DataList[aDataIndex]);
				}
				else
				{
					result = aScroller.GetCellView(_GroupChatRoomCell);
					if (result.gameObject.activeSelf == false) result.gameObject.SetActive(true);
					result.name = "group_chat_room_cell" + aDataIndex;
					(result as GroupChatRoomCellView).SetData(_GroupChatRoomNameList[aDataIndex]);
				}
				break;
			case TabMode.priavte:
				if (!_isPrivateChatRoomList)
				{
					result = aScroller.GetCellView(_ChatCell);
					if (result.gameObject.activeSelf == false) result.gameObject.SetActive(true);
					result.name = "chat_cell" + aDataIndex;
					(result as ChatCellView).SetData(FireBaseMan.i._DataList[aDataIndex]);
				}
				else
				{
					result = aScroller.GetCellView(_PrivateChatRoomCell);
					if (result.gameObject.activeSelf == false) result.gameObject.SetActive(true);
					result.name = "private_chat_room_cell" + aDataIndex;
					(result as PrivateChatRoomCellView).SetData(PrivateChatMan.i.GetPrivateChatRoomData(aDataIndex));
				}
				break;
		}
		return result;
	}
	#endregion
}

/// <summary>
/// Serializable record of one chat message; its numeric fields start at 0.
/// </summary>
[System.Serializable]
public class FireBaseChatData
{
	public string _Token;
	public string _Device;
	public string _RoomName;
	public ulong  _FromUserId		= 0;
	public string _FromUserName;
	public ulong  _ToUserId			= 0;
	public string _ToUserName;
	public string _Msg;
	public long	  _UnixTime			= 0;
	public int    _CharaIcon		= 0;
	
}
