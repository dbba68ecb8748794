/*
 * Drives the event-specific parts of the GvG lobby and result screens for two event kinds: 鋼廃の戦場,
 * a bet event, and 襲撃の機械兵, a raid-boss event. Check_Event reads m_event master rows, starts an
 * asynchronous load of the user's event info, settles on the running or forced event and returns
 * its id. Show_EventUI then switches panels by event name, and by server time against the event
 * end and ranking-fixed times. For the bet event, LoadBetAmpplifierSchedule orders odds rows
 * through SortSchedule into shared list fields and shows the current or next multiplier. The bet
 * button sends amounts through SocketCom_Bet, which updates eventInfo, the static totals and
 * PlayerPrefs. Check_Event has to run before Show_EventUI, which reads eventName,
 * eventGvgSimMaster and eventInfo.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DB;
using DB.Master;
using DG.Tweening;

/// <summary>
/// Works through inherited members that are not declared here, such as eventName, lstEventMaster,
/// eventGvgSimMaster, options, eventAvaliabledTo, eventRankingFixedAt and _gvgEvents, so this class
/// and EventBase share that state.
/// </summary>
public class EventGVG : EventBase
{
	[Header("GvGイベント")]
	[SerializeField] bool isLobby;
	[SerializeField] SceneBehaviour gvgScene;
	[SerializeField] GvGLobby_AnchorPosSetter anchorPosSetter;

	// GvGロビー専用
	[SerializeField] GameObject goInSession;					// イベント開催中/集計中/結果発表中切替
	[SerializeField] InputField inputFieldBet;					// ベット入力欄
    /// <summary>
    /// Shows eventInfo.streaks for both event kinds, and Show_EventUI hides it outside an event.
    /// </summary>
    public WinCount winCountLeft;                         // グレード
	[SerializeField] Button btnToEventTop;						// イベントトップ導線

	[SerializeField] GameObject goAggregating;					// 集計中
	[SerializeField] Image imgGearLeft;
	[SerializeField] Image imgGearRight;
	[SerializeField] GameObject goResultPresenting;				// 結果発表中
	public GetDailyEventPointStaging stgDailyPoint;				// 日別ポイント表示演出

	// リザルト画面用
	[HeaderAttribute("リザルト専用")]
	public Text txtEventRanking;						// ランキング
	public Text txtEventPoint;							// ()内ポイント部分
	public GameObject goEventRankingArea;
	public AnimEventBetResult animEventBetResult;

	// ベット型
	[HeaderAttribute("ベットイベント専用")]
	[SerializeField] GameObject goEventBetArea;
	[SerializeField] Text txtBetPoint;							// 現在のベット中のポイント
	[SerializeField] Button btnBet;								// BETできるボタン
	[SerializeField] BetSchedule betSchedule;					// ベットスケジュールを見るポップアップのクラス
	[SerializeField] GameObject goBetUI;						// ベットUI（ベット導入文、ポイント部分）について
	[SerializeField] Button btn_schedule;						// スケジュールを見るボタン
	[SerializeField] Text txtMagf;								// ベットの倍率
	[SerializeField] Text txtLimit;								// ベットの上限回数
	/// <summary>
	/// Copied from m_event_gvg_simuration.bet_limit in Show_EventUI.
	/// </summary>
	private int betLimit;										// ベット回数の上限（自分が今回の召喚でボスのベット上限回数と同じか下の回数にするが、0の時は無限）
	private int betcount;										// ベット回数（自分が今回召喚されたボスにベットした回数）
	public EventGvgSimUserInfoData eventInfo;
    EventGvgSimBetAmplifier betAmplifier;						// ベット倍率スケジュールを計算に使うクラスのインスタンス
	private List<m_event_gvg_simuration_odds> eventGvGSimurationOdds_schedule;
	/// <summary>
	/// Row picked by LoadBetAmpplifierSchedule whose hours and odds are displayed. It is a field,
	/// so it keeps its value from one call to the next.
	/// </summary>
	m_event_gvg_simuration_odds lastEvent;
	/// <summary>
	/// Gate read by the bet button handler. A bool starts false, so the button does nothing until
	/// Set_UIBtnEnabled(true) runs while eventName is 鋼廃の戦場.
	/// </summary>
	private bool enalbed_bet;									// ベットボタンが使えるかどうかの確認

	// レイドボス型
	[HeaderAttribute("レイドボス型イベント専用")]
	public GameObject RaidBossUIHolder;							// レイドボス型イベント用のUIをまとめているオブジェクトをここにつなげる
	public Button summonBtn;									// ボス召喚できるボタン
	public Button infoBtn;										// ボスの情報を見せるポップアップを出すボタン

	/// <summary>
	/// Set_BossDiff casts its int argument straight to this enum, so the numeric values here are
	/// the values the buttons pass in.
	/// </summary>
	public enum Difficulty
	{
		NONE = 0,
		EASY = 1,
		NORMAL = 2,
		HARD = 3,
		RANDOM = 4
	};

	public enum Recruitment
	{
		NONE = 0,
		ALL = 1,
		GUILDMEMBER_ONLY = 2
	};

	/// <summary>
	/// Only STILLALIVE is assigned in this class, by Check_IsAvailableSummon.
	/// </summary>
	public enum SummonError
	{
		NONE = 0,
		TIMEOUT = 1,
		RETIRED = 2,
		STILLALIVE = 3
	};

	Difficulty boss_Difficulty = Difficulty.NONE;
	Recruitment recruit = Recruitment.NONE;
	SummonError errorReason = SummonError.NONE;

	RaidQuest.RaidData raidData;
	RaidQuest.RaidResultData raidResultData;
	RaidQuest.RaidBoardData raidBoardData;

	List<m_event> lstEventMaster_byDB = new List<m_event>();	// サーバーから受け取ったm_eventマスターデータのリスト
	m_event eventGvgSimMaster_byDB;								// サーバーから受け取ったm_event型のマスターデータ
	public EventName eventName_byDB;							// サーバーから受け取ったグランドイベントの名前を入れる箱
	/// <summary>
	/// Stays -1 until Show_EventUI reads the daily bet cap from m_system_config; a loaded value of
	/// 0 is shown as an unlimited count.
	/// </summary>
	int betLimitCount = -1;

	List<m_event_gvg_simuration_odds> sortedSchedule = new List<m_event_gvg_simuration_odds>();
	/// <summary>
	/// Filled by SortSchedule and then read by LoadBetAmpplifierSchedule. It holds rows bound to a
	/// weekday, with today's rows first and ordered by hour_start.
	/// </summary>
	List<m_event_gvg_simuration_odds> sorted_day = new List<m_event_gvg_simuration_odds>();
	/// <summary>
	/// Filled by SortSchedule with the rows whose day_of_week is 0, rotated so that the row
	/// covering the current hour comes first.
	/// </summary>
	List<m_event_gvg_simuration_odds> sorted_everyday = new List<m_event_gvg_simuration_odds>();

    bool isForced = false;

	/// <summary>
	/// Static, so every instance shares the totalPoint and betPoint from the latest successful
	/// SocketCom_Bet response.
	/// </summary>
	public static int etp;
	public static int ebp;

    public List<object> bossInfoBase = new List<object>();

	/// <summary>
	/// Lets go of the serialized UI and data references after the base cleanup.
	/// </summary>
	protected override void OnDestroy()
	{
		base.OnDestroy();
	    eventInfo = null;
        betAmplifier = null;
        anchorPosSetter = null;
        goEventBetArea = null;
        goInSession = null;
        inputFieldBet = null;
        winCountLeft = null;
        btnToEventTop = null;
        txtEventPoint = null;
        txtBetPoint = null;
        btnBet = null;
        goAggregating = null;
        imgGearLeft = null;
        imgGearRight = null;
        goResultPresenting = null;
        stgDailyPoint = null;
        betSchedule = null;
        goBetUI = null;
        btn_schedule = null;
        txtMagf = null;
        txtLimit = null;
	}

	//GvGロビーのPusheddで動くイベント判定
	public override int Check_Event(EventName forcedEvent = EventName.NONE)
	{
		// Check_MasterData refreshes lstEventMaster_byDB, eventGvgSimMaster_byDB and
		// eventName_byDB before any of the branches below read them.
		base.Check_Event(forcedEvent);
		int result = 0;

		//MasterDataを確認し、イベントデータの有無を確認する。
		Check_MasterData();

		if(lstEventMaster_byDB.Count < 0)									// DBの中にイベントデータがない場合
        {
			if(forcedEvent != EventName.NONE)
            {
                isForced = true;
                eventName = forcedEvent;
				gvgScene._uiType = SceneBehaviour.UIType.Event;
				eventInfo = new EventGvgSimUserInfoData();
				Debug.Log("<color=blue>開催中のイベント無し。強制イベントあり。</color>");
            }
			else
            {
				Debug.Log("<color=blue>開催中のイベント無し。強制イベント無し。</color>");
            }
        }
		else																// DBの中にイベントがある場合
		{
			Debug.Log("開催中のイベントがあります。");
            // A forced event always sets isForced, switches the scene to the Event UI type and
            // runs Process_Event with the forced name.
            if (forcedEvent != EventName.NONE)                              // 強制イベントがある場合
            {
                // The forced event matches the one in the database, so the database rows and
                // master are adopted exactly as in the unforced path.
                if (eventName_byDB == forcedEvent)                          // 強制イベントと開催中のイベントが同じ場合
                {
					isForced = true;
                    eventName = forcedEvent;
                    gvgScene._uiType = SceneBehaviour.UIType.Event;
					eventName = eventName_byDB;
					lstEventMaster = lstEventMaster_byDB;
					eventGvgSimMaster = eventGvgSimMaster_byDB;
					Debug.Log("強制イベントと開催中のイベントが同じです。");
                }
                else                                                        // 強制イベントと開催中のイベントが別の物の場合
                {
					// The forced event differs from the one in the database, so a fresh
					// EventGvgSimUserInfoData and m_event replace the loaded data, and the forced
					// UI is shown without server-side details.
					isForced = true;
                    eventName = forcedEvent;
                    gvgScene._uiType = SceneBehaviour.UIType.Event;
					eventInfo = new EventGvgSimUserInfoData();
					eventGvgSimMaster = new m_event();
					Debug.Log("強制イベントと開催中のイベントは別の物です。");
				}
                Process_Event(forcedEvent);					// 開催中のイベントは、強制イベントに関するUI処理を呼び出す
			}
			else
            {
				// No forced event, so the database event becomes the current one and its UI setup
				// runs.
				eventName = eventName_byDB;
				lstEventMaster = lstEventMaster_byDB;
				eventGvgSimMaster = eventGvgSimMaster_byDB;
				Process_Event(eventName);                       // 開催中のイベントは、開催中のイベントに関するUI処理を呼び出す
				Debug.Log("強制イベントは無いし、開催中のイベントだけです。");
			}
        }

        if(eventGvgSimMaster_byDB == null)
		{
			Debug.Log("ただ、共闘戦用のイベントではないです。");
            result = 0;
        }

		// Whenever eventGvgSimMaster is non-null, its id overrides the zero set just above; that
		// id is the return value callers use to tell whether an event is on.
		if(eventGvgSimMaster != null)
        {
			result = eventGvgSimMaster.id;
        }

		if(result <= 0)
        {
			Debug.Log("<color=blue>開催中のイベントはありません。</color>");
		}

		return result;
	}

	/// <summary>
	/// マスターデータに登録されているイベントを確認する
	/// </summary>
	private void Check_MasterData()
    {
		//GetAll ----  m_eventのみDB取得なので、他のイベントを調べる場合は、Find系にすること！！ ----
		lstEventMaster_byDB = MasterBase<m_event>.GetAll(true).Where(x => x.type == 3 || x.type ==2 || x.scene_name == "GvGLobby").ToList();

		// Keeps m_event rows of type 3 or type 2, or with scene_name "GvGLobby". Only a type 3 row
		// with a non-zero id triggers the user-info load below.
		if (lstEventMaster_byDB.Count > 0)													// イベントマスターの中に情報があったら
		{
			//Find --- m_eventのみサーバーから取得 ---
			eventGvgSimMaster_byDB = lstEventMaster_byDB.Find(x => x.type == 3);
			if (eventGvgSimMaster_byDB != null && eventGvgSimMaster_byDB.id != 0)			// イベントマスターの中で、共闘戦のものがあったら
			{
				// Registers a load job with the scene and marks it done only in the success
				// callback. On failure the scene switches to HomeNew, so eventInfo stays as it was
				// until the callback fires, after this method has returned.
				gvgScene._uiType = SceneBehaviour.UIType.Event;
				gvgScene.Add_LaodJob();
				GameApi.EventGvgSimInfo(eventGvgSimMaster_byDB.id, true,
					(EventGvgSimUserInfoData data) =>
					{
						eventInfo = data;
						gvgScene.Add_LoadJobDone();
					}, (string e) =>
					{
						SceneMan.Push("HomeNew", null, true, true);
					});
				// DateTime.Parse throws if availabled_to is not a parsable date; this end time
				// later decides whether the lobby shows the in-session panel.
				eventAvaliabledTo = DateTime.Parse(eventGvgSimMaster_byDB.availabled_to);
				eventName_byDB = Get_EventName(eventGvgSimMaster_byDB.id);
				Debug.Log("MasterDataに登録されているイ何かのベントがあります。");
			}
			else
			{
				Debug.Log("<color=blue>開催中のイベントはありますが、共闘戦用ではないです。</color>");
			}
		}
		else																				// イベントマスターの中に情報がなかったら
		{
			Debug.Log("MasterDataに登録されているイベントがありません。");
		}

	}

	/// <summary>
	/// 何のイベントかどうかでUIの出現を処理する
	/// </summary>
	/// <param name="givenEvent"></param>
	private void Process_Event(EventName givenEvent)
	{
		switch (givenEvent)
		{
			case EventName.鋼廃の戦場:
				{
					Debug.Log("<color=blue>ベットイベント開催中。</color>");
					// Parses the option JSON of every row in lstEventMaster into EventOption
					// objects for the base class's options list.
					options = lstEventMaster.Select(x => EventOption.CreateJson(x.option)).ToList<EventOption>();
					break;
				}
			case EventName.襲撃の機械兵:
				{
					Debug.Log("<color=blue>レイドボス型イベント開催中。</color>");
					List<object> test = new List<object>();
					test = Get_BossInfo(true);
					bossInfoBase = Process_BossInfo(test);
					break;
				}
			default:
				{
					Debug.Log("<color=red>登録されてないイベントです！！！</color>");
					break;
				}
		}
	}

	// 何かのイベント中は、専用のUIを見せる
	/// <summary>
	/// 各ボスイベント用のUIを見せる
	/// </summary>
	/// <param name="isEvent"></param>
	public override void Show_EventUI(bool isEvent = false)
	{
        base.Show_EventUI(isEvent);
		if (isEvent)																				// イベント中の場合
		{
			// The anchor setter repositions the lobby layout for the given event; the else branch
			// at the bottom calls SetNormalUI to undo it.
			anchorPosSetter.SetEventUI(eventName);
			winCountLeft.gameObject.SetActive(true);
			btnToEventTop.gameObject.SetActive(true);

			// Both event-specific containers are hidden first, so only the one for the current
			// event is switched back on below.
			if (isLobby)
			{
				goEventBetArea.SetActive(false);
				RaidBossUIHolder.SetActive(false);
			}

			//イベント毎の独自UIの表示判定
			switch (eventName)
			{
				case EventName.鋼廃の戦場:														// ベットイベント
					{
						// Starts as an empty instance so the later null check and parse have an
						// object when eventGvgSimMaster is null. Find may still replace it with
						// null.
						m_event_gvg_simuration eventGvGSimurationEvent = new m_event_gvg_simuration();
						if (eventGvgSimMaster != null)
						{
							eventGvGSimurationEvent = MasterBase<m_event_gvg_simuration>.Find(x => x.event_id == eventGvgSimMaster.id);		// m_event_gvg_simuration マスター値を取得
						}

						try
						{
							// A null row or an unparsable ranking_fixed_at lands in the catch. The
							// fallback of one day before device time makes the lobby treat ranking
							// as already fixed, so after the event ends it goes straight to the
							// result-presenting panel.
							eventRankingFixedAt = DateTime.Parse(eventGvGSimurationEvent.ranking_fixed_at);						// ランキング集計時間を取得
						}
						catch (Exception e)
						{
							Debug.Log("何かのエラー：" + e);
							eventRankingFixedAt = DateTime.Now.AddDays(-1);
						}

						// ベットイベント専用
						if (isLobby)						// GvGロビー画面の場合。
						{
							btn_schedule.SetOnClick(null, (x) =>		// ベットスケジュールを見せるポップアップのスクリプトをon
							{
								betSchedule.gameObject.SetActive(true);
							}, false, false);

							goEventBetArea.SetActive(true);															// ベットエリアを見せる
							winCountLeft.SetNumber(eventInfo.streaks);                                              // 自分の現在の1位記録更新回数を取得してセット

							// The bet cap and the multiplier schedule are loaded only when a
							// matching simulation row exists; betAmplifier must be created before
							// LoadBetAmpplifierSchedule, which writes to it.
							if (eventGvGSimurationEvent != null)
							{
								betLimit = eventGvGSimurationEvent.bet_limit;
								betLimitCount = MasterBase<m_system_config>.Find(x => x.key == "gvg_sim.limit_bet_count_per_day").value.ToInt();

								betAmplifier = new EventGvgSimBetAmplifier();											// ベット倍率を計算するクラスをインスタンス化しておく
								LoadBetAmpplifierSchedule();															// ベット倍率計算に必要なデータの読み込みとスケジューリングの処理を行う
							}

							goBetUI.SetActive(true);																// ベット部分（スケジュールボタン、ポイント部など）を見せる
							// Remaining count is the cap minus today's bets, for example a cap of
							// 5 with eventInfo.betCount 2 shows "3/5"; a cap of 0 shows the
							// infinity text.
							if (betLimitCount != 0)
							{
								txtLimit.text = "本日の残りbet回数 " + (betLimitCount - eventInfo.betCount) + "/" + betLimitCount;
							}
							else
							{
								txtLimit.text = "本日の残りbet回数 ∞";
							}
						}

						Debug.Log("<color=blue>ベットイベント用のUIを見せる！！！</color>");
						break;
					}
				case EventName.襲撃の機械兵:													// レイドボスイベント
					{
						if (isLobby)
						{
							RaidBossUIHolder.SetActive(true);														// レイドボスイベント用のUI集団を見せる
							winCountLeft.SetNumber(eventInfo.streaks);                                              // 自分の現在の1位記録更新回数を取得してセット
							// The click handler passes the current values of boss_Difficulty and
							// recruit, as set through Set_BossDiff and Set_Recruitment.
							summonBtn.SetOnClick(null, (x) =>														// ボスを召喚するボタンを押せるようにし、クリックした処理を登録する
							{
								Summon_Boss(boss_Difficulty, recruit);
							}, false, false);
							infoBtn.SetOnClick(null, (x) =>															// ボスの情報を見せるポップアップボタンを押せるようにし、クリックした処理を登録する
							{
								Show_BossInfo();
							}, false, false);
						}
						Debug.Log("<color=blue>レイドボス型イベント用のUIを見せる！！！</color>");
						break;
					}
				default:																		// 何かのエラー（ありえない）
					{
						Debug.Log("<color=red>イベント情報が無い為、何もしない。</color>");
						break;
					}
			}

			// The handler reads eventGvgSimMaster.id when clicked, not when registered, and opens
			// EventGvgSim with GvGLobby as the back scene.
			btnToEventTop.SetOnClick(null, (x) =>																			// GvGのイベントTopへの導線部分
			{
				KeyValueList<string, object> kvs = new KeyValueList<string, object>();
				kvs["eventId"] = eventGvgSimMaster.id;
				kvs["backScene"] = "GvGLobby";
				SceneMan.Push("EventGvgSim", kvs, true, true);
			}, false, false);

			if (isLobby)
			{
				// Three lobby states by server time: before eventAvaliabledTo the bet UI is live;
				// before eventRankingFixedAt the aggregating panel shows; afterwards the results
				// panel shows.
				if (GameApiBase.NowServerTimeDateTime < eventAvaliabledTo)											// イベント開催中であれば
				{
					goInSession.SetActive(true);
					// Shows the total without today's daily points. Process_BetEvent later
					// animates the daily points from this same base (totalPoint − dailyPoint).
					txtEventPoint.text = string.Format("{0:#,0}", eventInfo.totalPoint - eventInfo.dailyPoint);		// イベントポイント部分
					// Reads the locally saved bet amount under the literal key "pebp", which is
					// also what SocketCom_Bet writes after each successful bet.
					txtBetPoint.text = string.Format("{0:#,0}", PlayerPrefs.GetInt("pebp"));							// 現在ベット中のポイント部分
					btnBet.SetOnClick(null, (x) =>                                                                      // ベットのボタンを押したら
					{
						// Disables the bet button and input field straight away, so a second tap
						// cannot send another request while this one is running.
						if (enalbed_bet)
						{
							Set_UIBtnEnabled(false);																	// ボタンをしばらく押せないようにする
						}
						else
						{
							return;
						}
						// Any parse exception turns the input into -1, which the check below
						// rejects like any negative value.
						int ivalue = 0;
						string strMsg = "初期化が必要なストリング";
						try
						{
							ivalue = inputFieldBet.text.ToInt();
						}
						catch (Exception e)
						{
							Debug.Log("<color=red>" + e + "</color>");
							ivalue = -1;
						}
						// Rejects negatives, and rejects 0 when nothing is bet yet; 0 is allowed
						// once eventInfo.betPoint is positive. The buttons come back after the
						// popup only if the scene state is EndMatching.
						if(ivalue < 0 || (ivalue <= 0 && eventInfo.betPoint <= 0))
						{
							strMsg = "1ポイント以上の値を入力してください";
							SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, strMsg, () =>
							{
								if (gvgScene.GetState().Value == GvGStateType.EndMatching)
								{
									Set_UIBtnEnabled(true);
								}
							}, false);

							inputFieldBet.text = string.Empty;
							return;
						}
						else if (ivalue != 0 && ivalue == eventInfo.betPoint)								//　入力したベット値が0でなかったらかつ、元々のベットしたポイントと入力したポイントが同じだったら
						{
							// Betting the same non-zero amount again re-enables the buttons early
							// in the EndMatching state, but the request is still sent.
							if (gvgScene.GetState().Value == GvGStateType.EndMatching)
							{
								Set_UIBtnEnabled(true);
							}
							Debug.Log("<color=blue>同じポイントだけと、やる</color>");
						}
						// Reached for every accepted value; SocketCom_Bet re-enables the buttons
						// from its own callbacks.
						SocketCom_Bet(ivalue);																// ベット通信
					}, false, false);
				}
				else if (GameApiBase.NowServerTimeDateTime < eventRankingFixedAt)									// 集計中なら
				{
					// Each gear turns a full 360° every 4 seconds in opposite directions;
					// SetLoops(-1) makes DOTween repeat it endlessly with linear easing.
					goAggregating.SetActive(true);
					imgGearLeft.rectTransform.DOLocalRotate(new Vector3(0, 0, 360), 4, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear); //回転アニメーション
					imgGearRight.rectTransform.DOLocalRotate(new Vector3(0, 0, -360), 4, RotateMode.LocalAxisAdd).SetLoops(-1).SetEase(Ease.Linear); //回転アニメーション
				}
				else // 発表中なら
				{
					goResultPresenting.SetActive(true);    
				}
			}
		}
		else																											// イベント中で無い場合
		{
			// Outside an event the optional containers are null-checked, since the result screen
			// and the lobby may not both assign them.
			anchorPosSetter.SetNormalUI();																				// イベント中でない状態でのUIチェック
			winCountLeft.gameObject.SetActive(false);
			btnToEventTop.gameObject.SetActive(false);

			if(goEventRankingArea != null)
            {
				goEventRankingArea.SetActive(false);
            }

			if(goEventBetArea != null)
            {
				goEventBetArea.SetActive(false);
			}

			if(RaidBossUIHolder != null)
            {
				RaidBossUIHolder.SetActive(false);
            }
        }
	}

	/// <summary>
	/// ランクアッブ確認ポップアップ
	/// </summary>
	public void EventRankUpCheck(Action onClose = null)
	{
		// "はい" asks the server for the rank-up to eventInfo.rankupId. "いいえ" just closes the popup
		// and runs onClose.
		SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
			"Infomation",
			"条件を満たしたので\r\n上位グレードに挑戦できるようになりました。\r\n\r\n" +
			"<color=red>上位グレードに挑戦すると\r\n下位グレードに戻ることはできません。</color>\r\n\r\n挑戦しますか?",
			"はい",
			(PopUpBase pop) =>
			{
				GameApi.RankingRankup(eventGvgSimMaster.id, eventInfo.rankupId,
					(int _rankingId) =>
					{
						pop.Close();
						// Success means the server returned the requested rankupId; the ranking
						// text is reset to "- 位" because the new grade has no rank yet. Every
						// failure path still passes onClose to the follow-up popup.
						if (eventInfo.rankupId == _rankingId)
						{
							txtEventRanking.text = "- 位";
							SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, "上位グレードにランクアップしました。", onClose, is500: false);
						}
						else
						{
							SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, "上位グレードへのランクアップに失敗しました。", onClose, is500: false);
						}
					},
					(string e) =>
					{
						pop.Close();
						SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, "上位グレードへのランクアップに失敗しました。", onClose, is500: false);
					});
			},
			"いいえ",
			(PopUpBase pop) =>
			{
				pop.Close();
				if (onClose != null)
				{
					onClose();
				}
			});
	}


	/// <summary>
	/// ベットイベントの演出（日別ポイント獲得)を開始 and m_event簡易情報
	/// 簡（m_event_gvg_simuration)のイベント開催判定を行い、開催中であればポップアップを表示
	/// </summary>
	public void Process_BetEvent()
	{
        // Without master rows there are no descriptions and no daily animation; onClose is not run
        // here.
        if (lstEventMaster.IsNullOrEmpty()) return;

        Action onClose = null;
        // The daily-point animation runs only when today's points are positive; it starts from
        // totalPoint − dailyPoint, matching the lobby point text.
        if (eventInfo != null && eventInfo.dailyPoint > 0)
        {
            onClose = () =>
            {
                stgDailyPoint.StartAnimation(eventInfo.dailyPoint, eventInfo.totalPoint - eventInfo.dailyPoint);
            };
        }

		//表示可能なイベントリストを取得
		_gvgEvents = lstEventMaster.FindAll(
			x => IsAvaliable(DateTime.Parse(x.availabled_from),DateTime.Parse(x.availabled_to))
		);

		//表示可能なイベントのうちdescription_urlが空でないものに絞り込む
		_gvgEvents = _gvgEvents.FindAll(x => !x.description_url.IsNullOrEmpty());

		//listが空でなければイベントの表示処理を開始し
		//listが空の場合はユーザ報酬の表示処理を開始する
		if(_gvgEvents.Count > 0){
			// Starts the description chain at index 0; ShowListEventView calls onClose once the
			// list is exhausted.
			ShowListEventView(0, onClose);
		}
		else
		{
			// With no description to show, the daily animation, if any, runs at once.
			if (onClose != null) onClose();
		}
    }


	/// <summary>
	/// サーバから取得したmaster_dataから各スケジュールの倍率を取得し今の時間帯のスケジュールの倍率を表示する
	/// </summary>
	public void LoadBetAmpplifierSchedule()
	{
		// The placeholder stays visible if the method returns early because no odds rows exist for
		// this event.
		string schedule = "これが見えると、スケジュールが何もない！";
		txtMagf.text = schedule;									// ベットスケジュールの倍率表示部分
		txtMagf.transform.parent.gameObject.SetActive(true);		// ベットスケジュールの倍率の表示部分

		int today = (int)GameApiBase.NowServerTimeDateTime.DayOfWeek;
		if (today == 0)
		{
			today = 7;	// サーバーの時間帯は7が最終日
		}
		int targetHour = GameApiBase.NowServerTimeDateTime.Hour;
		try
		{
			//GetAll を使用している理由 : m_event_gvg_simuration_odds クラスがDBに取得されているが、Findを使わなければ、他のイベントは取得してないから
			eventGvGSimurationOdds_schedule = MasterBase<m_event_gvg_simuration_odds>.GetAll(true)
													.Where(x => x.event_gvg_simuration_event_id == eventGvgSimMaster.id).ToList();
		}
		catch (Exception e)
		{
			Debug.LogError("何かのエラー発生。：" + e);
		}

		
		// Also covers the GetAll query throwing, which the catch above only logs, leaving the
		// field as it was.
		if (eventGvGSimurationOdds_schedule == null || eventGvGSimurationOdds_schedule.Count < 1)	// ベットスケジュールの倍率データが無い場合
		{
			Debug.Log("<color=red>倍率スケジュールデータがありません。</color>");
			return;
		}

		// 現在から近い、一番先のスケジュールデータを取得するためにソートする
		sortedSchedule = SortSchedule(eventGvGSimurationOdds_schedule);

		DateTime currentTime = GameApiBase.NowServerTimeDateTime;					// 現在時間（倍率スケジュールの曜日TEXT部分用）
		DateTime magScheduleTime = currentTime;										// 倍率スケジュールの曜日TEXT部分用
		StringBuilder metStr = new StringBuilder();									// 倍率スケジュールのTEXT部分用
		int tempCount = 0;
		bool bisToday = false;

		// bisToday tells whether the first weekday row falls on today. day_of_week 7 is matched
		// against Sunday, because DayOfWeek numbers Sunday as 0.
		if (sorted_day.Count > 0)
        {
            if (sorted_day[0].day_of_week == 7)
            {
                if(currentTime.DayOfWeek == DayOfWeek.Sunday)
                {
					bisToday = true;
                }
                else
                {
					bisToday = false;
                }
            }
            else
            {
                if ((int)currentTime.DayOfWeek == sorted_day[0].day_of_week)					// 参照位置が本日の場合
                {
					bisToday = true;
                }
                else																			// 参照位置が本日ではないとき
                {
					bisToday = false;
                }
            }
        }
		
		if(bisToday)																			// 参照位置が本日の場合
		{
            // With no daily rows, today's earliest weekday row is shown.
            if (sorted_everyday.Count < 1)														// 本日以外に、毎日スケジュールが無い場合
            {
                lastEvent = sorted_day[0];														// 本日スケジュールを使う
				if (lastEvent.day_of_week == 7)
				{
					if (lastEvent.day_of_week == (int)currentTime.DayOfWeek || currentTime.DayOfWeek == DayOfWeek.Sunday)
					{
						bisToday = true;
					}
					else
					{
						// Days until that row's weekday, wrapped into 0–6. For example, a day 1
						// row seen on a Friday (5) gives 1 − 5 = −4, plus 7 = 3 days ahead.
						tempCount = lastEvent.day_of_week.ToInt() - (int)currentTime.DayOfWeek;
						if (tempCount < 0)
						{
							tempCount += 7;
						}
						bisToday = false;
					}
				}
				else
				{
					if (lastEvent.day_of_week == (int)currentTime.DayOfWeek)
					{
						bisToday = true;
					}
					else
					{
						tempCount = lastEvent.day_of_week.ToInt() - (int)currentTime.DayOfWeek;
						if (tempCount < 0)
						{
							tempCount += 7;
						}
						bisToday = false;
					}
				}
            }
            else																				// 本日、毎日の2つのスケジュールがある場合
            {
                // When both kinds exist, the one with the earlier hour_start wins, and a tie goes
                // to today's weekday row.
                if (sorted_day[0].hour_start <= sorted_everyday[0].hour_start)
                {
                    lastEvent = sorted_day[0];													// 本日スケジュール使う
                }
                else
                {
                    lastEvent = sorted_everyday[0];												// 毎日スケジュールを使う
                }
            }
		}
		else																					// 参照位置が本日以外の場合
		{
			// When today has no weekday row, only a daily row can be chosen; if there is none
			// either, lastEvent stays as it was before.
			if (sorted_everyday.Count < 1)														// 毎日スケジュールが無い場合
			{
				Debug.Log("あれ、イベントが終わったかな？");
			}
			else
			{
                lastEvent = sorted_everyday[0];                                                 // 毎日スケジュールを使う
                if (lastEvent.day_of_week == 7)
                {
                    if (lastEvent.day_of_week == (int)currentTime.DayOfWeek)
                    {
                        bisToday = true;
                    }
                    else
                    {
                        tempCount = lastEvent.day_of_week.ToInt() - (int)currentTime.DayOfWeek;
                        if (tempCount < 0)
                        {
                            tempCount += 7;
                        }
                        bisToday = false;
                    }
                }
                else
                {
                    if (lastEvent.day_of_week == (int)currentTime.DayOfWeek)
                    {
                        bisToday = true;
                    }
                    else
                    {
                        tempCount = lastEvent.day_of_week.ToInt() - (int)currentTime.DayOfWeek;
                        if (tempCount < 0)
                        {
                            tempCount += 7;
                        }
                        bisToday = false;
                    }
                }
            }
		}

		// With no row chosen, the whole multiplier display is hidden.
		if(lastEvent == null)
		{																						// どっちもなかったら
			txtMagf.transform.parent.gameObject.SetActive(false);								// ベット倍率スケジュールオブジェクトを消す
			return;
		}

		// odds_percentage is stored in hundredths of a percent, so 15000 becomes a multiplier of
		// 1.5.
		betAmplifier.betAmplifier_byTime = (float)lastEvent.odds_percentage / 10000;

		// "現在" (now) is shown when the row has already started this hour or is on today; otherwise
		// "次回" (next) is shown with the date moved forward by tempCount days.
		if (lastEvent.hour_start <= currentTime.Hour)											// 直近のスケジュールの開始時間が現在の時間以前の場合
		{
			metStr.Append("現在 ");															// "現在"という文字列を表示
		}
		else if (bisToday)																			// 直近のスケジュールの開始時間と現在の時間がずれていて、さらに本日の場合
		{
			metStr.Append("現在 ");
		}
		else																					// 直近のスケジュールの開始時間と現在の時間がずれていて、さらに本日ではない場合
		{
			metStr.Append("次回 ");
			magScheduleTime = currentTime.AddDays(tempCount);			// 「次回」と、何日後の文字列を表示
		}

		// "{0,2:0#}" pads month and day to two digits, so March 5 becomes "03/05"; the weekday
		// label comes from betSchedule.IntToDay.
		metStr.Append(string.Format("{0,2:0#}", magScheduleTime.Month) + "/" + string.Format("{0,2:0#}", magScheduleTime.Day) + "(" + betSchedule.IntToDay(lastEvent.day_of_week) + ") ");
		// The multiplier is formatted with two decimals and then passed through ToFloat before it
		// is joined into the text.
		metStr.Append(lastEvent.hour_start + ":00～" + lastEvent.hour_end + ":00"										// 開始時間～終了時間
			+ " ポイント " + string.Format("{0,3:0.00}", betAmplifier.betAmplifier_byTime).ToFloat() + " 倍中！");	// 倍率

		schedule = metStr.ToString();
		txtMagf.text = schedule;																// ベット倍率の部分

		Debug.Log(schedule);
		// The popup gets the full ordered list, weekday rows first and then daily rows, along with
		// the event master.
		betSchedule.eventInfo = eventGvgSimMaster;
		betSchedule.CreateSchedule(sortedSchedule);

	}

	/// <summary>
	/// 現在の時間がイベント開催可能な時間内にあるかどうかを判断
	/// </summary>
	/// <param name="from">開催可能の始まり</param>
	/// <param name="to">開催可能の終わり</param>
	/// <returns></returns>
	public bool IsAvaliable(DateTime from, DateTime to)
	{
		// Half-open window: true from `from` inclusive up to `to` exclusive, both compared with
		// server time.
		return (from <= GameApiBase.NowServerTimeDateTime) && (GameApiBase.NowServerTimeDateTime < to);
	}

    /// <summary>
    /// ベット後の処理
    /// eventInfo 内データ更新
    /// UI変更
    /// </summary>
    /// <param name="betPoint"></param>
	void SocketCom_Bet(int betPoint, string msg_given = "")
	{
		// msg_given is not used; the message shown comes from the server's result_message or the
		// default text.
		GameApi.EventGvgSimBet(eventGvgSimMaster.id, betPoint,
		(EventGvgSimBetResultData data) =>
		{

			// Server values replace local ones; the statics let other code read the latest result
			// without this instance.
			eventInfo.totalPoint = data.totalPoint;
			eventInfo.betPoint = data.betPoint;
			etp = data.totalPoint;
			ebp = data.betPoint;
			// petp stores total plus bet, and pebp stores the bet alone; Save writes PlayerPrefs
			// to disk right away.
			PlayerPrefs.SetInt (AnimEventBetResult.PlayerPrefsKey.petp, etp + ebp);
			PlayerPrefs.SetInt (AnimEventBetResult.PlayerPrefsKey.pebp, ebp);
			PlayerPrefs.Save ();
			txtEventPoint.text = string.Format("{0:#,0}", eventInfo.totalPoint);
			txtBetPoint.text = string.Format("{0:#,0}", eventInfo.betPoint);
            inputFieldBet.text = null;
			string serverMessage = data.result_message;
			// An empty server message falls back to the default completion text; a null message
			// would not match this check.
			if(serverMessage == string.Empty)
            {
				serverMessage = "BETが完了しました";
            }

			SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, serverMessage, () =>
			{
				if (gvgScene.GetState().Value == GvGStateType.EndMatching)
				{
					Set_UIBtnEnabled(true);
				}
				Debug.Log("<color=blue>" + serverMessage + "</color>");
			}, is500: false);
		},
		(string e) =>
		{
			string logForKan = "BETに失敗しました。";
			if (gvgScene.GetState().Value == GvGStateType.EndMatching)
			{
				Set_UIBtnEnabled(true);
			}
			// On failure the input resets to "0", and the buttons come back only if the scene is
			// in the EndMatching state.
			inputFieldBet.text = "0";
			Debug.Log(logForKan);
			Debug.LogError(e);
		});
	}


	/// <summary>
	/// ベット型イベントのUIを一定時間押せないようにする
	/// </summary>
	/// <param name="enabled"></param>
	public void Set_UIBtnEnabled(bool enabled)
    {
		// Only 鋼廃の戦場 changes any state; the other event names leave the UI as it is.
		switch(eventName)
        {
			case EventName.NONE:															// ありえないけど、念のため
				{
					Debug.Log("<color=red>普通、これはありえません。</color>");
					break;
				}
			case EventName.鋼廃の戦場:
				{
					// Keeps the handler gate in step with the interactable flags, so a tap that
					// slips through while disabled still returns early.
					enalbed_bet = enabled;
					btnBet.interactable = enabled;
					inputFieldBet.interactable = enabled;
					break;
				}
			case EventName.襲撃の機械兵:
				{
					break;
				}
		}
	}

	/// <summary>
	/// description_urlが空ではないイベントを順次表示
	/// 表示したイベントのイベントIdをPlayerPrefabsに保存を行い
	/// 次回以降表示させない処理
	/// </summary>
	/// <param name="index">対象のイベントリストを扱うためのインデックス</param>
	public void ShowListEventView(int index, Action onClose = null)
	{
		// Walks _gvgEvents one index at a time, moving on either from a web view's close callback
		// or at once for events already shown; onClose runs after the last index.
		if(index < _gvgEvents.Count){
			//PlayerPrefabsのキーを作成
			var key = string.Format("{0}_{1}", _gvgEvents[index].id, _gvgEvents[index].name);
			var value = Player.Instance.GetInt(key);

			//キーが無い場合はprefsをまだ操作していない事の為
			if(value == 0){
				// The recursion continues only from the close callback, so pages open one after
				// another. For example, with three events and the second already seen, pages 0 and
				// 2 show, then onClose runs.
				WebViewManager.Show(_gvgEvents[index].description_url, ()=>{
					Player.Instance.SetInt(key, 1);

					//総数分　or description_urlが空でないイベントを表示したらまだ終了しない事の為
					index ++;
					ShowListEventView(index, onClose);
				});
			}
			else{
				//総数分　or description_urlが空でないイベントを表示したらまだ終了しない事の為
				index ++;
				ShowListEventView(index, onClose);
			}
		}
		else{
			if(onClose != null) onClose();
		}
	}

	/// <summary>
	/// サーバから取得したmaster_dataの時間帯を整理
	/// </summary>
	public List<m_event_gvg_simuration_odds> SortSchedule(List<m_event_gvg_simuration_odds> eventGvGSimurationOdds_schedule = null)
	{
		// Requires a non-null list. It appends to the sorted_day and sorted_everyday fields and
		// returns weekday rows followed by daily rows.
		DateTime now = GameApiBase.NowServerTimeDateTime;
		DateTime gvgDueTime = new DateTime();

		Dictionary<int, List<m_event_gvg_simuration_odds>> eventGvGSimurationOdds_dic;
		eventGvGSimurationOdds_dic= new Dictionary<int, List<m_event_gvg_simuration_odds>>();

		List<m_event_gvg_simuration_odds> sortedSchedule = new List<m_event_gvg_simuration_odds>();
		List<m_event_gvg_simuration_odds> sortedSchedule_everyday = new List<m_event_gvg_simuration_odds>();
		m_event_gvg_simuration_odds tempSOdds;
		int today = (int)GameApiBase.NowServerTimeDateTime.DayOfWeek;
		// The loop bound is schedule_count + tempCount. Once a row for today is found at index t,
		// tempCount becomes t and the loop runs t extra iterations, wrapping with the modulo over
		// the rows before it.
		int schedule_count = eventGvGSimurationOdds_schedule.Count;
		int tempCount = 0;
		for (int i = 0; i < schedule_count + tempCount; i++)
		{
			// A null or empty enabled_to falls back to the event end time; expired rows are
			// skipped in both passes.
			if (eventGvGSimurationOdds_schedule[i % schedule_count].enabled_to == string.Empty || eventGvGSimurationOdds_schedule[i % schedule_count].enabled_to == null)

			{
				gvgDueTime = eventAvaliabledTo;
			}
			else
			{
				gvgDueTime = DateTime.Parse(eventGvGSimurationOdds_schedule[i % schedule_count].enabled_to);
			}
			if (gvgDueTime < GameApiBase.NowServerTimeDateTime)
			{
				continue;
			}

			// 参照する倍率スケジュールのイベント期間が有効であり、かつ参照する倍率スケジュールの曜日が本日である場合
			if (eventGvGSimurationOdds_schedule[i % schedule_count].day_of_week != 0) // 指定された曜日がないデータじゃない場合
			{
				// "today + 7" lets a Sunday row stored as 7 match while today is 0. Only real
				// indexes (i < schedule_count) can reset the grouping offset.
				if (i < schedule_count && (today == eventGvGSimurationOdds_schedule[i].day_of_week || today + 7 == eventGvGSimurationOdds_schedule[i].day_of_week))
				{
					// Keys are offsets from the last matching row for today, so today's row lands
					// under key 0. For example, rows with weekdays [3, 5, 1] on a Wednesday give
					// keys 0, 1, 2, in that order.
					tempCount = i;
					if (!eventGvGSimurationOdds_dic.ContainsKey(i - tempCount))
					{
						eventGvGSimurationOdds_dic[i - tempCount] = new List<m_event_gvg_simuration_odds>();
					}
					eventGvGSimurationOdds_dic[i - tempCount].Add(eventGvGSimurationOdds_schedule[i % schedule_count]);
					continue;
				}
			}

			// 参照する倍率スケジュールのイベント期間が有効であり、かつ参照する倍率スケジュールの曜日が本日以外の場合 
			if(eventGvGSimurationOdds_schedule[i % schedule_count].day_of_week != 0)
			{
				// Rows for other weekdays go under their offset key; rows with day_of_week 0
				// (daily) are never added here and are collected later.
				if (!eventGvGSimurationOdds_dic.ContainsKey(i - tempCount))
				{
					eventGvGSimurationOdds_dic[i - tempCount] = new List<m_event_gvg_simuration_odds>();
				}
				eventGvGSimurationOdds_dic[i - tempCount].Add(eventGvGSimurationOdds_schedule[i % schedule_count]);
			}
		}

		// Groups are read in key order; a group with several rows is sorted by hour_start with an
		// exchange sort before it is appended.
		foreach (int i in eventGvGSimurationOdds_dic.Keys.OrderBy(x => x).ToList())
		{
			if (eventGvGSimurationOdds_dic[i].Count == 1)
			{
				sorted_day.Add(eventGvGSimurationOdds_dic[i][0]);
			}
			else
			{
				for (int j = 0; j < eventGvGSimurationOdds_dic[i].Count; j++)
				{
					for (int k = j; k < eventGvGSimurationOdds_dic[i].Count; k++)
					{
						if (eventGvGSimurationOdds_dic[i][j].hour_start > eventGvGSimurationOdds_dic[i][k].hour_start)
						{
							tempSOdds = eventGvGSimurationOdds_dic[i][k];
							eventGvGSimurationOdds_dic[i][k] = eventGvGSimurationOdds_dic[i][j];
							eventGvGSimurationOdds_dic[i][j] = tempSOdds;
						}
						tempSOdds = null;
					}
				}
				sorted_day.AddRange(eventGvGSimurationOdds_dic[i]);
			}
		}


		// A second pass sorts only today's rows by hour_start, exchanging each with any later row
		// of the same day that starts earlier.
		for (int i = 0; i < sorted_day.Count; i++)
		{
			if (today != (int)DayOfWeek.Sunday)						// 曜日が日曜ではない場合 
			{
				if (today == sorted_day[i].day_of_week)				// イベント参照位置が本日かどうかを判断
				{
					for (int tcount = i + 1; tcount < sorted_day.Count; tcount++)
					{
						if (today == sorted_day[tcount % sorted_day.Count].day_of_week)
						{
							if (sorted_day[i].hour_start > sorted_day[tcount % sorted_day.Count].hour_start)
							{
								tempSOdds = sorted_day[tcount % sorted_day.Count];

								sorted_day[tcount % sorted_day.Count] = sorted_day[i];
								sorted_day[i] = tempSOdds;
							}
							tempSOdds = null;
						}
					}
				}
			}
			else                                                    // 曜日が日曜の場合 
			{
				if (today == sorted_day[i].day_of_week)
				{
					for (int tcount = i + 1; tcount < sorted_day.Count; tcount++)
					{
						if (today == sorted_day[tcount % sorted_day.Count].day_of_week)
						{
							if (sorted_day[i].hour_start > sorted_day[tcount % sorted_day.Count].hour_start)
							{
								tempSOdds = sorted_day[tcount % sorted_day.Count];

								sorted_day[tcount % sorted_day.Count] = sorted_day[i];
								sorted_day[i] = tempSOdds;
							}
							tempSOdds = null;
						}
					}
				}
			}
		}

		// Weekday rows go into the result first, ahead of the daily rows.
		sortedSchedule.AddRange(sorted_day);
    
		for (int i = 0; i < schedule_count; i++)
		{
			if (eventGvGSimurationOdds_schedule[i].enabled_to == string.Empty || eventGvGSimurationOdds_schedule[i].enabled_to == null)

			{
				gvgDueTime = eventAvaliabledTo;
			}
			else
			{
				gvgDueTime = DateTime.Parse(eventGvGSimurationOdds_schedule[i].enabled_to);
			}
			if (gvgDueTime < GameApiBase.NowServerTimeDateTime)
			{
				continue;
			}
			// Only daily rows (day_of_week 0) that have not expired are collected here.
			if (eventGvGSimurationOdds_schedule[i % schedule_count].day_of_week == 0)
			{
				sorted_everyday.Add(eventGvGSimurationOdds_schedule[i]);
			}
		}

		// Exchange sort by hour_start, ascending.
		for (int i = 0; i < sorted_everyday.Count; i++)
		{
			for (int j = i; j < sorted_everyday.Count; j++)
			{
				if (sorted_everyday[i].hour_start > sorted_everyday[j].hour_start)
				{
					tempSOdds = sorted_everyday[j];
					sorted_everyday[j] = sorted_everyday[i];
					sorted_everyday[i] = tempSOdds;
				}
				tempSOdds = null;
			}
		}

		tempCount = 0;
		// Rotates the daily rows. The first row that has started and either is still running or is
		// followed by a later start becomes the head, sets tempCount, and the loop wraps to take
		// the rest. An empty list makes the bound 0, so the modulo is never reached.
		for (int i = 0; i < sorted_everyday.Count + tempCount; i++)
		{
			if (sorted_everyday[i % sorted_everyday.Count].hour_start.ToInt() <= now.Hour)
			{
				if (sortedSchedule_everyday.Count > 0)
				{
					sortedSchedule_everyday.Add(sorted_everyday[i % sorted_everyday.Count]);
				}
				else if (sorted_everyday[i % sorted_everyday.Count].hour_end.ToInt() > now.Hour)
				{
					// For example, with daily rows 0–6, 12–14 and 20–22 and the hour at 13, the
					// row 12–14 is found at i = 1. The loop then runs to i = 3, and the order
					// becomes 12–14, 20–22, 0–6.
					tempCount = i;
					sortedSchedule_everyday.Add(sorted_everyday[i % sorted_everyday.Count]);
				}
				else if (sorted_everyday[(i + 1) % sorted_everyday.Count].hour_start.ToInt() > now.Hour)
				{
					tempCount = i;
					sortedSchedule_everyday.Add(sorted_everyday[i % sorted_everyday.Count]);
				}
			}
			else
			{
				// Rows that start later are kept only once the head has been found, so rows before
				// it are picked up again in the wrapped iterations.
				if (sortedSchedule_everyday.Count > 0)
				{
					sortedSchedule_everyday.Add(sorted_everyday[i % sorted_everyday.Count]);
				}
			}
		}

		if (sortedSchedule_everyday != null)
		{
			sorted_everyday = sortedSchedule_everyday;
		}

		sortedSchedule.AddRange(sorted_everyday);

		return sortedSchedule;
	}

	/// <summary>
	/// ボスの難易度を選択
	/// </summary>
	/// <param name="stat">ボタンで押した値</param>
	public void Set_BossDiff(int stat = 0)
	{
		// A C# enum cast does not check range: 3 becomes HARD, 4 becomes RANDOM, and out-of-range
		// ints are stored as they are.
		boss_Difficulty = (Difficulty)stat;
	}

	/// <summary>
	/// 召喚ルールを選択
	/// </summary>
	/// <param name="stat">ボタンで押した値</param>
	public void Set_Recruitment(int stat = 0)
	{
		recruit = Recruitment.NONE;
    }

	/// <summary>
	/// 各種条件をチェックし、問題が無かったらボスの召喚をする。
	/// </summary>
	/// <param name="difficulty">指定の難易度</param>
	/// <param name="recruitment">指定の召喚ルール</param>
	public void Summon_Boss(Difficulty difficulty, Recruitment recruitment)
	{
		bool isAvailableSummon = false;
		List<object> bossInfo = new List<object>();
		PopUpBase stageCheck = null;
		string tempString = string.Empty;

		bossInfoBase = null;
		// Stores the chosen options first, because Check_IsAvailableSummon reads the fields, not
		// the arguments.
		boss_Difficulty = difficulty;
		recruit = recruitment;

		//ボス達全員の情報を貰います。
		bossInfo = Get_BossInfo(true);

		//貰った情報をボス情報基盤に整理します。
		bossInfoBase = Process_BossInfo(bossInfo);

		//召喚が可能かどうか判定します。
		isAvailableSummon = Check_IsAvailableSummon();


		// On failure the popup has already been shown by Check_IsAvailableSummon.
		if (!isAvailableSummon)
		{
			return;
		}
		else
		{
			Debug.Log("やっと、ボス召喚ができます。");
		}
	}

	/// <summary>
	/// 召喚されたボスを調べてボス召喚に必要な情報を表示できるように整理する
	/// </summary>
	/// <returns></returns>
	public List<object> Get_BossInfo(bool isReturn = false)
	{
		Debug.Log("<color=blue>ボス情報をサーバーから貰います。</color>");

		Debug.Log("<color=blue>ボス情報をサーバーから貰いました。</color>");

		//貰うデータを返還する判定
		if (isReturn)
		{
			Debug.Log("<color=blue>ボス情報を返還します。</color>");
			return null;
		}
		Debug.Log("<color=blue>ボス情報は返還しません。</color>");
		return null;
	}


	/// <summary>
	/// ボスの情報を見れるようにみやすくフィルタリングする。
	/// </summary>
	/// <param name="bossInfo"></param>
	/// <returns></returns>
	public List<object> Process_BossInfo(List<object> bossInfo)
	{
		List<object> result = new List<object>();

		Debug.Log("サーバーからもらったデータを使えるように変換します。");

		Debug.Log("変換終わり。");
		return result;
	}

	public void Show_BossInfo()
	{
		Debug.Log("ボス情報をUIなどに見せます");
	}


	/// <summary>
	/// ボスの召喚が可能かどうかを確認する。
	/// </summary>
	/// <returns>true：召喚が可能　false：不可能</returns>
	public bool Check_IsAvailableSummon()
	{
		Debug.Log("ボスの召喚が出来るかどうかを確認します。");

		bool isAvailable = true;
		bool aliveFlag = true;
		string LogForKan = string.Empty;

		//難易度やメンバー範囲の選択が正しく行われているかどうかを確認
		if(boss_Difficulty == Difficulty.NONE || recruit == Recruitment.NONE)
		{
			// A difficulty or recruitment left at NONE fails here with its own message.
			LogForKan = "難易度、またはメンバー範囲情報がありません。";
			isAvailable = false;
		}

		//召喚済みボスが生存中であるか確認
		else if (aliveFlag)
		{
			// Records the reason in errorReason alongside the popup text.
			errorReason = SummonError.STILLALIVE;
			LogForKan = "既に自分が登録したボスがあります。";
			isAvailable = false;
		}

		//上が全部ダメだったら、もしくは無理だったらー
		else
		{
			LogForKan = "理由は分かりませんが、何となくできません。";
			isAvailable = false;
		}

		if (isAvailable)
		{
			Debug.Log("<color=blue>検討結果、召喚は可能です。 </color>");
			return isAvailable;
		}
		else
		{
			// Every refusal shows its message in a small information popup with no close callback
			// before returning false.
			SingletonBehaviour<PopUpMan>.i.ShowInfomationPopUp(PopUpMan.ConfirmationPopupSize.SMALL, LogForKan, null, false);
			Debug.Log("<color=red>" + LogForKan + " </color>");
			return isAvailable;
		}
	}


	/// <summary>
	/// サーバーにボス情報を送る。
	/// </summary>
	public void SocketCom_SummonBoss()
	{
	}

	/// <summary>
	/// サーバーに召喚されたボスの最新情報を送りもらう。
	/// </summary>
	public void SocketCom_CheckBossInfoLIST()
	{
	}


	/// <summary>
	/// ボスの部屋へ移動
	/// </summary>
	public void Goto_BossRoom()
	{
	}
}
