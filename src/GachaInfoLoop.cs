// GachaInfo and GachaDrawButton (the draw screen's panel and its draw buttons) stand in this file:
// the callers name the nested button class without its outer class.
global using GachaDrawButton = GachaInfo.GachaDrawButton;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using System.Linq;
using Def.Enum;
using DB;
using DB.Master;
// The performance scene's presenter stands under its newer name.
using GachaPerformanceScenePresenter = NewGachaPerformanceScenePresenter;


/// <summary>
/// Fills one gacha's panel from a GameApi.APIGachaInfo. Init creates a GachaDrawButton on each draw
/// button, wires the link buttons and writes the period text. It ends with SetCostItem, which
/// decides which buttons show and what each click will charge. OnView swaps in the caller's open
/// and close actions and repeats SetCostItem.
/// </summary>
public class GachaInfo : MonoBehaviour
{
	/// <summary>
	/// Slots for recent draws. SetGachaHistory hides the first three, then shows and fills one slot
	/// per history entry in order, so the array needs at least three elements.
	/// </summary>
	[SerializeField]
	GachaHistoryNode[] m_gachaHistoryNode;
	
	[SerializeField]
	[HeaderAttribute("ピックアップイメージ")]
	public Image m_pickUpImage;

	[SerializeField]
	[HeaderAttribute("Button")]
	public Button m_tenGachaButton;
	[SerializeField]
	public Button m_oneGachaButton;

	[HeaderAttribute("表示Text用意")]
	[SerializeField]
	Text m_oneGachaPriceText;
	[SerializeField]
	Text m_tenGachaPriceText;

	[HeaderAttribute("タイマー")]
	public Text mTextTimeLimit;
	[HeaderAttribute("Nowタイマー")]
	public Text mTextTimeLimitNow;
	
	/// <summary>
	/// This field is not serialized and is not set in the inspector. Init loads both icon sprites
	/// from ResourceMan, so GetMoneyIcon returns null until Init has run.
	/// </summary>
	[HeaderAttribute("Sprite")]
	Sprite m_stoneIconSprite;
	Sprite m_coinIconSprite;

	[HeaderAttribute("Image")]
	[SerializeField]
	Image img10ico;
	[SerializeField]
	Image imgOneico;


	bool m_evaluationPopUp = false;
	/// <summary>
	/// Added at runtime to each draw button by GachaInfo.Init. SetData only stores what a click
	/// will charge. The click handler reads these fields at click time, so a later SetData changes
	/// the next popup without binding the click again.
	/// </summary>
	public class GachaDrawButton : MonoBehaviour {
		public enum CostItemType {
			Stone,
			Coin,
			Ticket,
		}
		// GachaInfo draws once a confirmation; its loop version (GachaInfoLoop) drew 100 times in a row.
		[SerializeField]
		[HeaderAttribute("ループ回数")]
		int mLooplength = 1;

		/// <summary>
		/// Set when drawn crews did not fit the crew storage; the draw screen tells it once.
		/// </summary>
		public static bool charaUpperLimit;

		/// <summary>
		/// A static hook shared by every draw button. Each confirmation popup's open-done callback
		/// passes the opened popup to it when it is set.
		/// </summary>
		public static Action<PopUpBase> gachaConfirmationPopUpOpenDone;

		public CostItemType m_costItemType;
		public GameApi.APIGachaInfo m_gachaInfo;
		public Def.Enum.GachaDrawType m_drawType;
		/// <summary>
		/// SetCostItem replaces this list each time with the one-draw or ten-draw types found in
		/// the gacha's draw_type bits.
		/// </summary>
		public List<Def.Enum.GachaDrawType> m_canDrawTypeList = new List<Def.Enum.GachaDrawType>();
		/// <summary>
		/// The price in stones or coins for money draws. SetDrawButton always passes 1 for ticket
		/// draws.
		/// </summary>
		public int m_cost;
		public m_item m_item;
		/// <summary>
		/// Set by SetDrawButton to true when the gacha's moneyType is 1, the value noted there as
		/// stones.
		/// </summary>
		public bool m_isToll;
		public Action m_onOpen;
		public Action m_onClose;

		/// <summary>
		/// Stores values only, so nothing visible changes until the next click. aItem is the
		/// ticket's master row and stays null for money draws.
		/// </summary>
		public void SetData(CostItemType aCostItemType,GameApi.APIGachaInfo aGachaInfo, Def.Enum.GachaDrawType aDrawType,int aCost, bool aIsToll, m_item aItem = null) {
			m_costItemType = aCostItemType;
			m_gachaInfo = aGachaInfo;
			m_drawType = aDrawType;
			m_cost = aCost;
			m_isToll = aIsToll;
			m_item = aItem;
		}
		/// <summary>
		/// Binds the click once. Each click builds a new confirmation popup from the current fields
		/// and from the player's holdings at that moment.
		/// </summary>
		public void Init() {
			// Passing true includes inactive children, so the handler is bound even while
			// SetCostItem keeps the button hidden.
			Button btn = this.GetComponentInChildren<Button>(true);
			btn.SetOnClick(null, _ =>
			{
				string gachaName = m_gachaInfo.name;
				string nowHave = string.Empty;
				string costStr = string.Empty;
				string gachaType = string.Empty;
				string nowNum = string.Empty;
				string remainNum = string.Empty;

                switch (m_costItemType)
				{
					case CostItemType.Stone:
						nowHave = "神光石";
						nowNum = Player.Instance.Stone.Value.ToString();
						// The remainder is clamped at zero: with 30 stones and a cost of 50,
						// remainNum is "0" instead of an unsigned subtraction wrapping around.
						if (Player.Instance.Stone.Value >= (ulong)m_cost) {
							remainNum = (Player.Instance.Stone.Value - (ulong)m_cost).ToString();
						}
						else {
							remainNum = 0.ToString();
						}
						break;
					case CostItemType.Coin:
						nowHave = "ゴールド";
						nowNum = Player.Instance.Coin.Value.ToString();
						if (Player.Instance.Coin.Value >= (ulong)m_cost) {
							remainNum = (Player.Instance.Coin.Value - (ulong)m_cost).ToString();
						}
						else {
							remainNum = 0.ToString();
						}
						break;
					case CostItemType.Ticket:
						if (m_item != null)
                        {
							nowHave = m_item.name;
							TItem ownItem = Player.Instance.Items.Where(x => x.Id == m_item.id).FirstOrDefault();
							if (ownItem != null) {
								nowNum = ownItem.Count.ToString();
								// A ticket draw takes one ticket, so owning 3 gives a remainder of
								// 2.
								if(ownItem.Count>=1) {
									remainNum = (ownItem.Count - 1).ToString();
								}
								else {
									remainNum = 0.ToString();
								}
							}
						}
						else {
							nowHave = "チケット";
							nowNum = 0.ToString();
							remainNum = 0.ToString();
						}
						break;
					default:
						break;
				}
				costStr = "<color=red>" + m_cost + "</color>";
				remainNum = "<color=red>" + remainNum + "</color>";
				switch (m_drawType) {
					case GachaDrawType.MoneyDrawOne:
					case GachaDrawType.ItemDrawOne:
						gachaType = string.Empty;
						break;
					case GachaDrawType.MoneyDrawTen:
					case GachaDrawType.ItemDrawTen:
						gachaType = "10連";
						break;
				}
				string message = nowHave + costStr + "を消費して\n" + gachaType + m_gachaInfo.name + "を\n回しますか？\n\n所持" + nowHave + " : "+nowNum+" → "+remainNum;
				// m_onOpen runs before the popup appears. m_onClose runs only from the No or close
				// button, so a Yes that leaves the popup never calls it.
				if(m_onOpen != null) {
					m_onOpen();
				}
				CommonPopUp cp = PopUpMan.i.ShowSmallPopUp();
				cp.SetTitle(m_gachaInfo.name);
				cp.SetBody(string.Empty);
				// The static hook is read when the popup finishes opening, not when this click
				// happens.
				cp._OnOpenDone = delegate (PopUpBase i) {
					if(gachaConfirmationPopUpOpenDone!=null) {
						gachaConfirmationPopUpOpenDone(i);
					}
				};
				Button btn_yes = null;
				Button btn_no = null;
				// The popup's contents come from the GachaNote prefab. contentsScript gets the
				// message, the holdings label and the before → after count.
				GachaPopupContents contentsScript = cp.SetContent("ItemShop/GachaNote").GetComponent<GachaPopupContents>();
				string notificationStr = "error";
				string countPre = "所持数";
				string count = "error";
				bool mNotEnough = false;

				bool noEnoughTicket = false;

				switch (m_costItemType) {
					case CostItemType.Stone:
						countPre = "所有神光石";
						int ownStoneCount = (int)Player.Instance.Stone.Value;
						// Example: 300 stones and a cost of 50 show "300 → 250". With only 30
						// stones, mNotEnough is set, the count shows just 30, and Yes opens the
						// exchange store instead of drawing.
						count = string.Empty + ownStoneCount + " → <color=#ff0000ff>" + (ownStoneCount - m_cost) + "</color>";
						notificationStr = countPre + "<color=#ff0000ff>" + m_cost + "</color>を消費して\n" + m_gachaInfo.name + "を回しますか？";
						if (ownStoneCount < m_cost) {
							mNotEnough = true;
							notificationStr = countPre + "が不足しています、\nエクスチェンジストアで購入しますか？";
							count = "<color=#ff0000ff>" + ownStoneCount + "</color>";
						}
						break;
					case CostItemType.Coin:
						countPre = "所有神光石";
						ulong ownCoinCount = Player.Instance.Coin.Value;
						count = string.Empty + ownCoinCount + " → <color=#ff0000ff>" + (ownCoinCount - (ulong)m_cost) + "</color>";
						notificationStr = countPre + "<color=#ff0000ff>" + m_cost + "</color>を消費して\n" + m_gachaInfo.name + "を回しますか？";
						// A coin shortage changes only the text. mNotEnough stays false, so Yes
						// still goes on to the draw request.
						if (ownCoinCount < (ulong)m_cost) {
							notificationStr = countPre + "が不足しています。";
							count = "<color=#ff0000ff>" + ownCoinCount + "</color>";
						}
						break;
					case CostItemType.Ticket:
						TItem ownItem = Player.Instance.Items.Where(x => x.Id == m_item.id).FirstOrDefault();
						countPre = "所持数";
						int itemCount = ownItem.Count;
						count = string.Empty + itemCount + " → <color=#ff0000ff>" + (itemCount - m_cost) + "</color>";
						notificationStr = "所有" + m_item.name + "<color=#ff0000ff>" + m_cost + "</color>を消費して\n" + m_gachaInfo.name + "を回しますか？";
						// With zero or fewer tickets, noEnoughTicket gives the popup a single
						// close button and no Yes button.
						if(itemCount<=0) {
							count = "0";
							notificationStr = "チケット数が足りません";
							noEnoughTicket = true;
						}
						break;
				}
				contentsScript.SetText(notificationStr,countPre,count);

				btn_yes = btn_no = null;
				// Both branches give the popup a closing button that runs m_onClose before
				// closing.
				if(!noEnoughTicket) {
					btn_no = cp.AddButton(PopUpBase.PopUpButtonType.No, delegate () {
						if (m_onClose != null) {
							m_onClose();
						}
						cp.Close();
					}, "いいえ");

					btn_yes = cp.AddButton(PopUpBase.PopUpButtonType.Yes, () =>
					{
						// On a shortage, the exchange store opens when either gacha scene
						// presenter exists. The return stops the draw from starting.
						if (mNotEnough) {
							if (GachaPerformanceScenePresenter.Instance) {
								PopUpMan.i.ShowExchangeStore();
								cp.Close();
							}
							if (GachaScenePresenter2.Instance) {
								PopUpMan.i.ShowExchangeStore();
								cp.Close();
							}
							return;
						}
						else {
							// Money draws send ticket id 0.
							int ticketId = 0;
							if (m_item != null) {
								ticketId = m_item.id;
							}

							Debug.Log("ガチャを引きます:drawType:" + m_drawType + "   itemId:" + ticketId);
							for (int loop = 0; loop < mLooplength; loop++)
							{
								// On success, the drawn characters go into the presenter's static
								// m_argument table before the scene is pushed. Errors are only
								// logged, and the popup stays open.
								GameApi.GachaChara(m_gachaInfo.id, m_drawType, ticketId, 1, delegate (List<GameApi.ViewChara> viewCharaList) {
									GachaPerformanceScenePresenter.m_argument["viewCharaKey"] = viewCharaList;
									SingletonBehaviour<LoadingMan>.i.ShowShortLoadingTips();
									GachaSceneAgumentContainer agument = new GachaSceneAgumentContainer();
									agument.mIsSceneReLoad = true;
									agument.mGachaInfo = m_gachaInfo;
									// The alias at the top makes GachaPerformanceScenePresenter
									// and NewGachaPerformanceScenePresenter the same class, so
									// each pair of writes sets one entry. Outside the performance
									// scene, this button is also stored under GachasDrawButton.
									if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "GachaPerformance") {
										GachaPerformanceScenePresenter.m_argument["viewCharaKey"] = viewCharaList;
										NewGachaPerformanceScenePresenter.m_argument["viewCharaKey"] = viewCharaList;
									}
									else {
										GachaPerformanceScenePresenter.m_argument["viewCharaKey"] = viewCharaList;
										GachaPerformanceScenePresenter.m_argument["GachasDrawButton"] = this;
										NewGachaPerformanceScenePresenter.m_argument["viewCharaKey"] = viewCharaList;
										NewGachaPerformanceScenePresenter.m_argument["GachasDrawButton"] = this;
									}
									cp.Close();
									// The pushed scene receives this gacha's info and
									// mIsSceneReLoad set to true.
									SceneMan.Push("GachaPerformance", agument);
								}, delegate (string error) {
									Debug.Log(error);
								});

							}
						}
					}, "はい");
				}else {
					btn_no = cp.AddButton(PopUpBase.PopUpButtonType.No, delegate () {
						if (m_onClose != null) {
							m_onClose();
						}
						cp.Close();
					}, "とじる");
				}
				
			},false,false);
		}

		void InfomationPopUp(string msg, Action onOpen, Action onClose) {
			if(onOpen !=null) {
				onOpen();
			}
			PopUpMan.i.ShowConfirmationPopup(string.Empty, msg, "とじる", delegate (PopUpBase pop) {
				pop.Close();
				if (onClose != null) {
					onClose();
				}
			},null,null,false,PopUpMan.ConfirmationPopupSize.SMALL);
		}

		/// <summary>
		/// Lets go of the draw data once its scene is done with it.
		/// </summary>
		public void Dispose() {
			// Only the references are cleared; the cost, the draw type and the click binding stay.
			// SetData must run again before the next click, because the popup reads
			// m_gachaInfo.name.
			m_gachaInfo = null;
			m_item = null;
			m_onOpen = null;
			m_onClose = null;
		}

		public void ShowClassData() {
			Debug.Log("[m_costItemType : " + m_costItemType + "][m_gachaInfo : " + m_gachaInfo + "][m_drawType : " + m_drawType + "][m_cost : " + m_cost + "][m_item : " + m_item + "]");
		}
	}
	


	/// <summary>
	/// Created by Init, so OnView and SetCostItem need Init to have run first.
	/// </summary>
	GachaDrawButton m_drawButtonOne;
	GachaDrawButton m_drawButtonTen;
	/// <summary>
	/// Kept so that OnView can rebuild the buttons, and so the banner and rate buttons read the
	/// current banner URL at click time.
	/// </summary>
	GameApi.APIGachaInfo mGachaInfo;

    // Start is called before the first frame update
    void Start()
    {
    }

	/// <summary>
	/// The order matters: the sprites and both GachaDrawButton components must exist before
	/// SetCostItem, at the end of this method, uses them.
	/// </summary>
	public void Init(GameApi.APIGachaInfo info, Action onOpen, Action onClose) {
		m_coinIconSprite = SingletonBehaviour<ResourceMan>.i.GetCoinSprite();
		m_stoneIconSprite = SingletonBehaviour<ResourceMan>.i.GetStoneSprite();

		m_drawButtonOne = this.m_oneGachaButton.gameObject.AddComponent<GachaDrawButton>();
		m_drawButtonOne.Init();
		m_drawButtonTen = this.m_tenGachaButton.gameObject.AddComponent<GachaDrawButton>();
		m_drawButtonTen.Init();
		// Both buttons share the same open and close actions until OnView replaces them.
		m_drawButtonOne.m_onOpen = m_drawButtonTen.m_onOpen = onOpen;
		m_drawButtonOne.m_onClose = m_drawButtonTen.m_onClose = onClose;
		mGachaInfo = info;

		if(info.id == 2000)
		{
			mImageTopButton.SetOnClick(null, _ => {

				WebViewManager.Show(mGachaInfo.banner_img_url);
			});
		}

		mImageTopButton.SetOnClick(null, _ => {

			WebViewManager.Show(mGachaInfo.banner_img_url);
		});

		mGachaHistoryWebButton.SetOnClick(null, _ => {
		});
		mGachaRateWebButton.SetOnClick(null, _ => {
			WebViewManager.Show(mGachaInfo.banner_img_url);
		});
		mGachaLawWebButton.SetOnClick(null,_ => {
			WebViewManager.Show("http://www.game-portal.example/app_settlement");
		});
		mImageStornButton.SetOnClick(null, _ => {
			PopUpMan.i.ShowExchangeStore(false);
		});

		// Seconds from now until enebled_to. Example: 200000 seconds gives 2 days, with 27200
		// seconds left over, shown as "2日と07時間".
		long reflectionTime = info.enebled_to - Util.UnixTime.Now(); 
		mTextTimeLimit.text = "開催期間 : " + Util.UnixTime.FromUnixTime(info.enablet_from).ToString("yyyy/MM/dd") + "～"+ Util.UnixTime.FromUnixTime(info.enebled_to).ToString("MM/dd");
		TimeSpan remainSpan = TimeSpan.FromSeconds(reflectionTime);
		mTextTimeLimitNow.text = "残り " + string.Format("{0}日と{1:00}時間", (int)remainSpan.TotalDays, remainSpan.Hours);

		// When the end date's year renders as 2030, the period text becomes the gacha's name
		// followed by a fixed suffix, and the remaining-time text is cleared.
		if(Util.UnixTime.FromUnixTime(info.enebled_to).ToString("yyyy") == "2030") {
			mTextTimeLimit.text = info.name+"開催中！";
			mTextTimeLimitNow.text = string.Empty;
		}

		// Needs the button components created above, and fills both the prices and the icons.
		SetCostItem(info);
		SetGachaHistory(info.history);
	}

	/// <summary>
	/// The panel came into view: its buttons show the holdings of now, and lock the swipe while
	/// their popup is open.
	/// </summary>
	public void OnView(Action onOpen, Action onClose) {
		m_drawButtonOne.m_onOpen = m_drawButtonTen.m_onOpen = onOpen;
		m_drawButtonOne.m_onClose = m_drawButtonTen.m_onClose = onClose;
		SetCostItem(mGachaInfo);
	}

	void SetGachaHistory(List<GameApi.GachaHistory> list) {
		for(int i=0;i<3;i++) {
			m_gachaHistoryNode[i].gameObject.SetActive(false);
		}
		for(int i=0;i<list.Count;i++) {
			m_gachaHistoryNode[i].gameObject.SetActive(true);
			m_gachaHistoryNode[i].Initialize(list[i].character_id, list[i].user_name, list[i].time);
		}
	}
 
	/// <summary>
	/// Every GachaDrawType value whose bits overlap draw_type is kept. For example, a draw_type
	/// with both the ItemDrawOne and MoneyDrawOne bits shows the one-draw button and lists both
	/// types for it.
	/// </summary>
	void SetCostItem(GameApi.APIGachaInfo gachaInfo) {
		List<GachaDrawType> drawTypeList = new List<GachaDrawType>();
		foreach (var value in Enum.GetValues(typeof(GachaDrawType)))
		{
			int res = gachaInfo.draw_type & (int)value;
			if (res > 0)
			{
				drawTypeList.Add((GachaDrawType)value);
			}
		}
		List<GachaDrawType> buttonOneTypeList = new List<GachaDrawType>();
		List<GachaDrawType> buttonTenTypeList = new List<GachaDrawType>();
		// Both buttons start hidden, and each is shown only when a matching draw type is found.
		m_oneGachaButton.gameObject.SetActive(false);
		m_tenGachaButton.gameObject.SetActive(false);
		foreach (GachaDrawType drawType in drawTypeList)
		{
			if (drawType == GachaDrawType.ItemDrawOne || drawType == GachaDrawType.MoneyDrawOne)
			{
				m_oneGachaButton.gameObject.SetActive(true);
				buttonOneTypeList.Add(drawType);
			}
			else if (drawType == GachaDrawType.ItemDrawTen || drawType == GachaDrawType.MoneyDrawTen)
			{
				m_tenGachaButton.gameObject.SetActive(true);
				buttonTenTypeList.Add(drawType);
			}
		}
		m_drawButtonOne.m_canDrawTypeList = buttonOneTypeList;
		m_drawButtonTen.m_canDrawTypeList = buttonTenTypeList;

		// activeInHierarchy is also false when any parent is inactive. In that case this button's
		// data stays as it was.
		if(m_oneGachaButton.gameObject.activeInHierarchy) {
			
			bool isDrawTypeItem = false;
			// Tickets come first. The money draw is set up only when no ticket draw is allowed or
			// no ticket is owned, and it then overwrites the ticket data and icon.
			if (drawTypeList.Contains(Def.Enum.GachaDrawType.ItemDrawOne)) {
				isDrawTypeItem = SetDrawButton(Def.Enum.GachaDrawType.ItemDrawOne,gachaInfo);
			}
			if(isDrawTypeItem==false && drawTypeList.Contains(Def.Enum.GachaDrawType.MoneyDrawOne)) {
				SetDrawButton(Def.Enum.GachaDrawType.MoneyDrawOne, gachaInfo);
			}
		}
		if (m_tenGachaButton.gameObject.activeInHierarchy)
		{

			bool isDrawTypeItem = false;
			if (drawTypeList.Contains(Def.Enum.GachaDrawType.ItemDrawTen)) {
				isDrawTypeItem = SetDrawButton(Def.Enum.GachaDrawType.ItemDrawTen,gachaInfo);
			}
			if (isDrawTypeItem == false && drawTypeList.Contains(Def.Enum.GachaDrawType.MoneyDrawTen)) {
				SetDrawButton(Def.Enum.GachaDrawType.MoneyDrawTen, gachaInfo);
			}
		}
	}


	/// <summary>
	/// Returns true only for a ticket draw with at least one ticket owned. Money draws always
	/// return false, which is why the caller's money fallback runs only after a ticket draw.
	/// </summary>
	bool SetDrawButton(Def.Enum.GachaDrawType drawType,GameApi.APIGachaInfo info) {
		bool buttonEnabled = false;

		bool isToll = false;
		// moneyType 0 is coins and 1 is stones, as the inline notes say. Any other value sets no
		// data on the button.
		if(info.moneyType == 1/*Def.Enum.MoneyType.Stone*/) {
			isToll = true;
		}
		switch (drawType)
		{
			case Def.Enum.GachaDrawType.MoneyDrawOne:
				m_oneGachaButton.enabled = true;
				m_oneGachaButton.SetActiveColor(true);
				imgOneico.sprite = GetMoneyIcon((Def.Enum.MoneyType)info.moneyType);
				m_oneGachaPriceText.text = "x" + info.price_single;
				if (info.moneyType == 0/*Def.Enum.MoneyType.Coin*/) {
					m_drawButtonOne.SetData(GachaDrawButton.CostItemType.Coin,info, Def.Enum.GachaDrawType.MoneyDrawOne, info.price_single, isToll);
				}
				else if (info.moneyType == 1/*Def.Enum.MoneyType.Stone*/) {
					m_drawButtonOne.SetData(GachaDrawButton.CostItemType.Stone, info, Def.Enum.GachaDrawType.MoneyDrawOne, info.price_single, isToll);
				}
				break;
			case Def.Enum.GachaDrawType.MoneyDrawTen:
				m_tenGachaButton.enabled = true;
				m_tenGachaButton.SetActiveColor(true);
				img10ico.sprite = GetMoneyIcon((Def.Enum.MoneyType)info.moneyType);
				m_tenGachaPriceText.text = "x" + info.price_ten;
				if (info.moneyType == 0/*Def.Enum.MoneyType.Coin*/) {
					m_drawButtonTen.SetData(GachaDrawButton.CostItemType.Coin, info, Def.Enum.GachaDrawType.MoneyDrawTen, info.price_ten, isToll);
				}
				else if (info.moneyType == 1/*Def.Enum.MoneyType.Stone*/) {
					m_drawButtonTen.SetData(GachaDrawButton.CostItemType.Stone, info, Def.Enum.GachaDrawType.MoneyDrawTen, info.price_ten, isToll);
				}
				break;
			case Def.Enum.GachaDrawType.ItemDrawOne:
				m_oneGachaButton.enabled = true;
				m_oneGachaButton.SetActiveColor(true);

				int ticketOneNum = 0;


				m_item item = GetGachaTicketInfo(info.series_id, Def.Enum.ItemEffectType.GachaOneShot, out ticketOneNum);
				
				if (item != null)
				{
					imgOneico.sprite = SingletonBehaviour<ResourceMan>.i.GetItemSprite(item.id);
				}

				// With a count of zero, the button is disabled and greyed out. The data is still
				// set with cost 1 and the ticket's master row, which is null when no ticket
				// matches the series.
				m_oneGachaPriceText.text = "のこり" + ticketOneNum + "枚";
				if (ticketOneNum > 0) {
					buttonEnabled = true;
				}
				else {
					m_oneGachaButton.enabled = false;
					m_oneGachaButton.SetActiveColor(false);
					buttonEnabled = false;
				}


				

				m_drawButtonOne.SetData(GachaDrawButton.CostItemType.Ticket, info, Def.Enum.GachaDrawType.ItemDrawOne, 1, isToll, item);
				break;
			case Def.Enum.GachaDrawType.ItemDrawTen:
				m_tenGachaButton.enabled = true;
				m_tenGachaButton.SetActiveColor(true);

				int ticketTenNum = 0;
				m_item ItemTen = GetGachaTicketInfo(info.series_id, Def.Enum.ItemEffectType.GachaTenShot, out ticketTenNum);
				
				if (ItemTen != null)
				{
					img10ico.sprite = SingletonBehaviour<ResourceMan>.i.GetItemSprite(ItemTen.id);
				}
				m_tenGachaPriceText.text = "のこり"+ ticketTenNum + "枚";
				if (ticketTenNum > 0) {
					buttonEnabled = true;
				}
				else {
					m_tenGachaButton.enabled = false;
					m_tenGachaButton.SetActiveColor(false);
					buttonEnabled = false;
				}

				

				m_drawButtonTen.SetData(GachaDrawButton.CostItemType.Ticket, info, Def.Enum.GachaDrawType.ItemDrawTen, 1, isToll, ItemTen);

				break;
			default:
				break;
		}
		return buttonEnabled;
	}

	[SerializeField]
	[HeaderAttribute("トップ画像ボタン")]
	private Button mImageTopButton;
	[SerializeField]
	[HeaderAttribute("課金石購入画像ボタン")]
	private Button mImageStornButton;
	[SerializeField]
	[HeaderAttribute("ガチャの確立表示ボタン")]
	private Button mGachaRateWebButton;
	[SerializeField]
	[HeaderAttribute("ガチャ履歴ボタン")]
	private Button mGachaHistoryWebButton;
	[SerializeField]
	[HeaderAttribute("ガチャ法律ボタン")]
	private Button mGachaLawWebButton;

	/// <summary>
	/// Finds the master item whose effect_value equals the series id and whose effect_type equals
	/// the given shot type, then reads the player's stock of it. itemNum is 0 when the player owns
	/// none or when no ticket matches, and null is returned only when no ticket matches.
	/// </summary>
	public static m_item GetGachaTicketInfo(int seried_id,ItemEffectType effectType, out int itemNum) {
		itemNum = 0;
		m_item ticketInfo = MasterBase<m_item>.FindIgnoreNull(x => x.effect_value == seried_id && x.effect_type == (int)effectType);
		if (ticketInfo != null) {
			TItem ownTicketItem = Player.Instance.Items.Where(x => x.Id == ticketInfo.id).FirstOrDefault();
			if (ownTicketItem!=null) {
				itemNum = ownTicketItem.Count;
			}
			return ticketInfo;
		}
		else {
			return null;
		}
	}

	/// <summary>
	/// コイン画像を取り出す
	/// </summary>
	Sprite GetMoneyIcon(Def.Enum.MoneyType moneyType) {
		Sprite rtnSprite = null;
		// Any other money type returns null.
		switch (moneyType) {
			case Def.Enum.MoneyType.Coin:
				rtnSprite = m_coinIconSprite;
				break;
			case Def.Enum.MoneyType.Stone:
				rtnSprite = m_stoneIconSprite;
				break;
			default:
				break;
		}
		return rtnSprite;
	}
}
