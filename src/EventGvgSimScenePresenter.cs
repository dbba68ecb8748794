/*
 * Home screen for the area battle simulation event. LoadPreparation reads master data and starts
 * up to three async loads: user info, gacha availability when the event has a gacha, and the
 * banner sprite. Each load raises _LoadJob before its request and _LoadJobDone on success, and a
 * failure pushes the HomeNew scene. OnLoaded depends on the loaded eventInfo to pick the ranking
 * master, derive the ended or aggregating state from server time, show a one-time result popup,
 * and enable or disable the navigation buttons.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 争奪戦シュミレーション のHome.
/// </summary>
public class EventGvgSimScenePresenter : EventScenePresenterBase {

    #region 画面内UI
    [SerializeField] private Button btnRanking;
    [SerializeField] private Button btnReward;
    [SerializeField] private Button btnAchievement;
    [SerializeField] private Button btnRule;
    [SerializeField] private Button btnHelp;

    [SerializeField] private Button btnGvgSiml;
    [SerializeField] private Button btnEventGacha;

    [SerializeField] private Text duration;
    [SerializeField] private Text totalPoint;
    [SerializeField] private Text ranking;
    [SerializeField] private Text txtRankingTitle;
    [SerializeField] private Text evetex;

    [SerializeField] private Image banner;
    [SerializeField] private GameObject goAggregating;
    [SerializeField] private GameObject goEnd;

    [SerializeField] private PrefabLoader prefabEventResult;
    #endregion 画面内UI

    private AnimateEventResult animEventResult;
    private DB.Master.m_event_gvg_simuration eventGvgSimMaster;
    private DB.Master.m_event_gvg_simuration_ranking rankingMaster;
    private EventGvgSimUserInfoData eventInfo;
    private List<DB.Master.m_event_point_reward> lstPointReward;

    private DateTime eventEndAt;

    protected override Def.Enum.EventType _eventType { get { return Def.Enum.EventType.GvgSim; } }

    protected override void OnDestroy() {
        base.OnDestroy();
        banner = null;
    }

    public override void LoadPreparation(object aArgument) {
		base.LoadPreparation(aArgument);

		eventGvgSimMaster = MasterBase<DB.Master.m_event_gvg_simuration>.Find(x => x.event_id == eventId);

		//ポイント交換所マスタ取得
		lstPointReward = MasterBase<DB.Master.m_event_point_reward>.GetAll(false);
		// Sorts ascending by target_point, e.g. 500, 100, 300 becomes 100, 300, 500.
		lstPointReward.Sort((a, b) => (a.target_point - b.target_point));

        // This parsed time is compared with server time in OnLoaded to tell the aggregating and
        // ended states apart.
        eventEndAt = DateTime.Parse(eventGvgSimMaster.ranking_fixed_at);

		_LoadJob++;
		GameApi.EventGvgSimInfo(eventId, false, (data) => {
			eventInfo = data;
			_LoadJobDone++;
		}, (e) => {
			Debug.Log(e);
			SceneMan.Push(Def.SCENE_NAME.HomeNew);
		});
	    
		//ガチャは時間等で読み込めないガチャがあるので、判定実施
		if (eventMaster.gacha_id != 0)
		{
			// If the event's gacha_id is not in the server's list, it is set to 0 so that OnLoaded
			// hides the gacha button.
			_LoadJob++;
			GameApi.GetGachaInfo((List<GameApi.APIGachaInfo> lstGachaInfo) =>
			{
				bool isGachaOK = false;
				foreach (GameApi.APIGachaInfo gacha in lstGachaInfo)
				{
					if (eventMaster.gacha_id == gacha.id)
					{
						isGachaOK = true;
						break;
					}
				}

				//ガチャが読み込み不可なので、NULLにして処理する
				if (!isGachaOK)
				{
					eventMaster.gacha_id = 0;
				}
				_LoadJobDone++;
			}, (e) => {
				Debug.Log(e);
				SceneMan.Push(Def.SCENE_NAME.HomeNew);
			});
		}

		//バナー
		_LoadJob++;
		SingletonBehaviour<ResourceMan>.i.GetBannerSpriteAsync(eventMaster.event_banner_id, spr => {
			banner.sprite = spr;
			_LoadJobDone++;
		}, banner, () => {
			SceneMan.Push(Def.SCENE_NAME.HomeNew);
		});
	}

	public override void OnLoaded(object aArgument, Action aOnFadeInDone = null) {
		base.OnLoaded(aArgument, null);

        // eventInfo.rankingId comes from the EventGvgSimInfo response, so that load must have
        // finished; the name of the row found here fills the ranking title.
        this.rankingMaster = MasterBase<DB.Master.m_event_gvg_simuration_ranking>.
            Find(x => x.event_id == eventId && x.id == eventInfo.rankingId);

        var unionRegularManager = new UnionRegularManager();
        var timeManager = new UnionTimeManager();
        var cycleType = timeManager.GetUnionCycleType();
        var timeSchedule = unionRegularManager.GetTimeType();

		SingletonBehaviour<SoundMan>.i.PlayBgm(SoundMan.BgmType.Event01_Field);

        DateTime serverTime = GameApiBase.NowServerTimeDateTime;
		// 集計中のときは表示を変える
        if (eventEndAt < serverTime) {
			goEnd.SetActive(true);
        } else if (eventAvailabledTo < serverTime) {
			goAggregating.SetActive(true);
		}

		duration.text = eventAvailabledFrom.ToString("yyyy/MM/dd HH:mm") + "～" + eventAvailabledTo.ToString("yyyy/MM/dd HH:mm");
		// The aggregating text shows only strictly inside that window; otherwise the rank is shown
		// with separators, or 圏外 when it is 0 or below.
		if (eventAvailabledTo < serverTime && serverTime < eventEndAt)
		{
			ranking.text = "集計中";
			ranking.alignment = TextAnchor.MiddleCenter;
        } else
		{
			ranking.text = eventInfo.ranking > 0 ? string.Format("{0:#,0}", eventInfo.ranking) : "圏外";
		}
		txtRankingTitle.text = rankingMaster.name;

		totalPoint.text = string.Format("{0:#,0}", eventInfo.totalPoint);

		//　イベント終了後にイベント結果の表示
		if (eventEndAt < serverTime && ! Player.Instance.HasKey("isConfirmedEventResult_" + eventId)) {
            if (eventInfo.totalPoint > 0) {
                prefabEventResult.Load(() => {
                    animEventResult = prefabEventResult._GoLoaded.GetComponentInChildren<AnimateEventResult>();
                    animEventResult.Open(eventMaster, eventInfo, new EventRankingData(rankingMaster), () => {
                        Player.Instance.SetInt("isConfirmedEventResult_" + eventId, 1);
                        Player.Instance.Save();
                    });
                });
            }
        }
        Debug.Log("エリア争奪戦：" + cycleType);
        Debug.Log("毎日連合戦：" + cycleType);

        evetex.text = "共闘戦へ";
        // Entry is closed once the event period has passed, while the union cycle is InBattle or
        // InLobby, or when the time type is not Active; the button then stays visible but greyed
        // out and gets no handler.
        if (eventAvailabledTo < GameApiBase.NowServerTimeDateTime
            || cycleType == Def.Enum.UnionCycleType.InBattle
            || cycleType == Def.Enum.UnionCycleType.InLobby
            || timeSchedule != UnionRegularManager.NowTimeType.Active)
        {

            btnGvgSiml.enabled = false;
            btnGvgSiml.SetActiveColor(false);
        } else {
            btnGvgSiml.SetOnClick(null, _ => {
				SceneMan.Push(Def.SCENE_NAME.GvGLobby, eventId);
			});
        }

		if (eventMaster.gacha_id != 0)
		{
			btnEventGacha.SetOnClick(null, _ => {
				//ガチャ
				SceneMan.Push(Def.SCENE_NAME.Gacha, eventMaster.gacha_id);
			});
		}
		else
		{
			btnEventGacha.gameObject.SetActive(false);
		}

		btnRanking.SetOnClick(null, _ => {
			//ランキング
			SceneMan.Push(Def.SCENE_NAME.EventRanking, eventId);
		});

		btnReward.SetOnClick(null, _ => {
			//ポイント交換所
		});

		btnAchievement.SetOnClick(null, _ => {
			SingletonBehaviour<PopUpMan>.i.ShowAchievementPopUp(3, null, null, null);
		});

		// The rule button is hidden when there is no description URL; otherwise it opens that URL
		// in a web view.
		if (string.IsNullOrEmpty(eventMaster.description_url))
		{
			btnRule.gameObject.SetActive(false);
		}
		else
		{
			btnRule.SetOnClick(null, _ => {
				WebViewManager.Show(eventMaster.description_url, null, null);
			});
		}
	}
}
