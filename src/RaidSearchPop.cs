/*
 * Holds the raid board search criteria and sends them to the server. The criteria are one active
 * sort, taken from three button groups (HP, time, own participation), plus a search type and its
 * quest, user or guild value. Choosing a sort in one group resets the other two to none, refreshes
 * the highlights of all groups and re-runs the search. Search asks GameApi.RaidInfo for the first
 * or a given page; its callback stores the criteria, closes the popup and publishes the result
 * through OnSearch. AddLoad reuses the stored criteria for later pages and publishes through
 * OnAddLoad. Init must run before any button responds.
 */
using System.Linq;
using System.Text;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class RaidSearchPop : MonoBehaviour {
	public RaidQuest.SearchType searchType;
	public RaidQuest.SearchHp hp_sort;
	public RaidQuest.SearchTime time_sort;
	public RaidQuest.SearchMyRaid my_join_sort;
	public Button[] btnHpSorts;
	public Button[] btnTimeSorts;
	public Button[] btnMyJoinSorts;
	public Button btnSearchAll;
	public Button btnQuestSearch;
	public Button btnUserNameSearch;
	public Button btnGuildNameSearch;
	public Button btnMyGuildSearch;
	public Button btnBack;
	public StaticBluredScreen blureScreen;

	/// <summary>
	/// Receives the result of a fresh search, published only after the server replies.
	/// </summary>
	public UniRx.Subject<RaidQuest.RaidBoardData> OnSearch = new UniRx.Subject<RaidQuest.RaidBoardData>();
	/// <summary>
	/// Receives extra pages loaded by AddLoad, so listeners can append rather than replace.
	/// </summary>
	public UniRx.Subject<RaidQuest.RaidBoardData> OnAddLoad = new UniRx.Subject<RaidQuest.RaidBoardData>();

	public int QuestId { get; set; }
	public string UserName { get; set; }
	public string GuildName { get; set; }

	/// <summary>
	/// Each group handler sets its own sort from the clicked button and resets the other two to
	/// none. That keeps at most one sort active in the request, and the search keeps the stored
	/// quest, user and guild values.
	/// </summary>
	public void Init() {
		hp_sort = RaidQuest.SearchHp.ascending_order;
		time_sort = RaidQuest.SearchTime.none;
		my_join_sort = RaidQuest.SearchMyRaid.none;
		InitBtn(btnHpSorts, (int)hp_sort - 1, n => {
			hp_sort = (RaidQuest.SearchHp)n;
			time_sort = RaidQuest.SearchTime.none;
			my_join_sort = RaidQuest.SearchMyRaid.none;
			AllUpdateBtns();
			Search(QuestId, UserName, GuildName);
		});
		InitBtn(btnTimeSorts, (int)time_sort - 1, n => {
			hp_sort = RaidQuest.SearchHp.none;
			time_sort = (RaidQuest.SearchTime)n;
			my_join_sort = RaidQuest.SearchMyRaid.none;
			AllUpdateBtns();
			Search(QuestId, UserName, GuildName);
		});
		InitBtn(btnMyJoinSorts, (int)my_join_sort - 1, n => {
			hp_sort = RaidQuest.SearchHp.none;
			time_sort = RaidQuest.SearchTime.none;
			my_join_sort = (RaidQuest.SearchMyRaid)n;
			AllUpdateBtns();
			Search(QuestId, UserName, GuildName);
		});
		btnSearchAll.SetOnClick(_ => OnClickSearchAll());
		btnQuestSearch.SetOnClick(_ => OnClickQuestSearch());
		btnUserNameSearch.SetOnClick(_ => OnClickSearchUserName());
		btnGuildNameSearch.SetOnClick(_ => OnClickSearchGuildName());
		// A guild_uid of 0 is treated as having no guild, so the own-guild button is hidden
		// instead of wired.
		if (Player.Instance.guild_uid != 0) {
			btnMyGuildSearch.SetOnClick(_ => OnClickSearchMyGuild());
		} else {
			btnMyGuildSearch.gameObject.SetActive(false);
		}
		btnBack.SetOnClick(_ => Close());
	}

	/// <summary>
	/// A button at index b reports value b+1, so the highlighted index is the enum value minus one.
	/// For example, the second HP button gives onClick(2), then hp_sort 2 and highlight index 1.
	/// The index is handed to SetOnClick as its argument, and the handler uses the value it
	/// receives.
	/// </summary>
	public void InitBtn(Button[] btns, int select, System.Action<int> onClick) {
		for (int b = 0; b < btns.Length; b++) {
			btns[b].SetOnClick(b, x => onClick((int)x + 1));
		}
		UpdateBtns(btns, select);
	}

	/// <summary>
	/// Only the button whose index equals select gets false. A select of -1 or any value past the
	/// array marks no button in that group.
	/// </summary>
	public void UpdateBtns(Button[] btns, int select) {
		for (int a = 0; a < btns.Length; a++) {
			btns[a].SetActiveColor(a != select);
		}
	}

	public void AllUpdateBtns() {
		UpdateBtns(btnHpSorts, (int)hp_sort - 1);
		UpdateBtns(btnTimeSorts, (int)time_sort - 1);
		UpdateBtns(btnMyJoinSorts, (int)my_join_sort - 1);
	}

	/// <summary>
	/// Parameters left unset fall back to 0 or "", and the callback stores exactly what was passed.
	/// So Search(guild_name: g) also clears QuestId and UserName once the reply arrives. Nothing is
	/// stored or closed until the server replies.
	/// </summary>
	public void Search(int quest_id = 0, string user_name = "", string guild_name = "", int page = 1) {
		GameApi.RaidInfo(quest_id, user_name, guild_name, (int)hp_sort, (int)time_sort, (int)my_join_sort, page, info => {
			QuestId = quest_id;
			UserName = user_name;
			GuildName = guild_name;
			Close();
			OnSearch.OnNext(info);
		}); ;
	}

	/// <summary>
	/// Unlike Search, this neither closes the popup nor changes the stored criteria.
	/// </summary>
	public void AddLoad(int page) {
		GameApi.RaidInfo(QuestId, UserName, GuildName, (int)hp_sort, (int)time_sort, (int)my_join_sort, page, info => {
			OnAddLoad.OnNext(info);
		});
	}

	/// <summary>
	/// The blur is captured before the popup appears and released in Close before it hides, so each
	/// Open should be paired with a Close.
	/// </summary>
	public void Open() {
		blureScreen.Capture();
		gameObject.SetActive(true);
	}

	public void Close() {
		blureScreen.Release();
		gameObject.SetActive(false);
	}

	public void OnClickQuestSearch() {
		var common = SingletonBehaviour<PopUpMan>.i.ShowMediumPopUp();
		common.SetTitle("クエスト選択");
		common.EnableEnhanced = true;
		common.SetNodePrefab("Common/CellView/ButtonCellView");
		common.SetCellViewSize(80.0f);
		var layout = common.GetContainerVerticalLayoutGroup();
		if (layout != null) {
			layout.spacing = 10.0f;
			layout.padding.top = 20;
			layout.padding.right = 20;
			layout.padding.left = 20;
		}
		// The popup lists names only, so the chosen node is mapped back to its quest by name. When
		// two raid quests share a name, Find returns the first.
		var Raids = MasterBase<DB.Master.m_quest>.GetAll().FindAll(x => x.is_raid);
		// The node list and click subscription are set up once the popup has finished opening.
		// AddTo ties the subscription's lifetime to this component.
		common._OnOpenDone = (pop) => {
			common.SetNodeData(Raids.Select(x => x.name).ToList());
			common.ReloadData();
			common.OnClickNode.Subscribe(node => {
				searchType = RaidQuest.SearchType.quest_name;
				QuestId = Raids.Find(x => x.name == node.NodeObjInfo.ToString()).id;
				Search(QuestId);
				common.Close();
			}).AddTo(this);
		};
		common.AddButton(PopUpBase.PopUpButtonType.Close, () => {
			common.Close();
		}, "キャンセル");
	}

	//ユーザー名で検索
	public void OnClickSearchUserName() {
		var common = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp();
		common.SetTitle("ユーザー名検索");

		var pp = common.SetContent("popup/InviteSearchPopupContents").GetComponent<InviteSearchPopupContents>();
		pp._inputField.placeholder.gameObject.GetComponent<Text>().text = "ユーザー名を入力...";
		pp._inputField.contentType = InputField.ContentType.Standard;
		common.AddButton(PopUpBase.PopUpButtonType.No, () => {
			common.Close();
		}, "キャンセル");
		// UserName is set at once for display, but the reply to this search also resets QuestId
		// and GuildName.
		common.AddButton(PopUpBase.PopUpButtonType.Yes, () => {
			searchType = RaidQuest.SearchType.user_name;
			string p_name = pp._inputField.text;
			UserName = p_name;
			Search(user_name: p_name);
			common.Close();
		}, "検索");
	}

	//連合名で検索
	public void OnClickSearchGuildName() {
		var common = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp();
		common.SetTitle("連合名検索");

		var pp = common.SetContent("popup/InviteSearchPopupContents").GetComponent<InviteSearchPopupContents>();
		pp._inputField.placeholder.gameObject.GetComponent<Text>().text = "連合名を入力...";
		pp._inputField.contentType = InputField.ContentType.Standard;
		common.AddButton(PopUpBase.PopUpButtonType.No, () => {
			common.Close();
		}, "キャンセル");
		common.AddButton(PopUpBase.PopUpButtonType.Yes, () => {
			searchType = RaidQuest.SearchType.guild_name;
			string g_name = pp._inputField.text;
			GuildName = g_name;
			Search(guild_name: g_name);
			common.Close();
		}, "検索");
	}

	//自分の連合を検索
	public void OnClickSearchMyGuild() {
		searchType = RaidQuest.SearchType.my_guild;
		string g_name = Player.Instance.guild_name;
		GuildName = g_name;
		Search(guild_name: g_name);
	}

	//全てのレイドを検索
	public void OnClickSearchAll() {
		searchType = RaidQuest.SearchType.all;
		Search();
	}

	/// <summary>
	/// The three sort names are appended with no separator.
	/// </summary>
	public StringBuilder GetSortDisplayName() {
		var sb = new StringBuilder();
		sb.Append("ソート > ");
		sb.Append(hp_sort.DisplayName());
		sb.Append(time_sort.DisplayName());
		sb.Append(my_join_sort.DisplayName());
		return sb;
	}

	public StringBuilder GetSearchDisplayName() {
		var sb = new StringBuilder();
		sb.Append("検索条件 > ");
		sb.Append(searchType.DisplayName());
		// Only quest, user-name and guild-name searches add a detail, and a quest search shows its
		// numeric id. The all and own-guild searches show just the type name.
		switch (searchType) {
		case RaidQuest.SearchType.quest_name:
			sb.AppendFormat(" - {0}", QuestId);
			break;
		case RaidQuest.SearchType.user_name:
			sb.AppendFormat(" - {0}", UserName);
			break;
		case RaidQuest.SearchType.guild_name:
			sb.AppendFormat(" - {0}", GuildName);
			break;
		}
		return sb;
	}
}
