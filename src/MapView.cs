/*
 * Drives an event tower map screen. Init stores the masters and progress, derives one map page per
 * distinct area id, and waits for the bottom, middle and top prefabs to load before
 * InitWithApiData builds the current page and places the gear icon. MoveMap slides to another page
 * by instantiating it and animating the content. Quest taps arrive through OnClickQuest and open
 * the quest popup. On start, stamina and item-cost checks run, then QuestStartCheck handles item
 * count, expiry or rank-up before QuestStart pushes the quest scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;
using UniRx;
using DG.Tweening;

// 現状イベントタワー限定
public class MapView : MonoBehaviour
{
	[SerializeField]
	private VerticalLayoutGroup mapContent;

	[SerializeField]
	private AnimationCurve moveMapAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);

	[SerializeField]
	private float duration = 1f;

	[SerializeField]
	private PrefabLoader mapBottom;

	[SerializeField]
	private PrefabLoader mapMiddle;

	[SerializeField]
	private PrefabLoader mapTop;

	[SerializeField]
	private GameObject goLoadingOverlay;

	[SerializeField]
	private UnityEngine.UI.Button[] btns;

	//　gear拡大アニメーション
	[SerializeField]
	private UnityEngine.UI.Image imgGearEffect;

	public AnimateEventClear animEventClear;

	public AnimateVolume animateVolume;

	public AnimateTarget animateTarget;

	public Image imageTarget;

	// GearData表示用アイコン
	public UISysMGearRoot gearIcon;

	//　mapの色管理用
	public Color[] mapBgColors;

	//　eventIdの分別用
	// EventTowerMasterからデータ取得時に代入
	public int eventId;

	public QuestInfoPopUpContent popupQuestInfoContent;
		public Subject<int> OnClickQuest = new Subject<int>();

	public HierarchyPopupContent hierarchyPopupContent;

	public int gearMap;

	public Dictionary<int, QuestInfo> dicClearQuest;

	public int evegstp;

	public int AtFrd;

	public TUser supportUser;

	//　EventTowerMaster接頭詞のために上限、初期値を付けた
	//　進行度関連の値を格納
	//　何階層あるのか
	private EventTowerUserInfoData eventInfo;
	/// <summary>
	/// Besides storing progress, finds the ranking row right after eventInfo.rankingId among this
	/// event's rankings sorted by id. For example, ids 10, 20, 30 with rankingId 20 give 30. If
	/// rankingId is last or absent, nextRankingMaster keeps its previous value.
	/// </summary>
	private EventTowerUserInfoData EventInfo
	{
		get { return eventInfo; }
		set
		{
			eventInfo = value;

			List<DB.Master.m_event_tower_ranking> lstAll = MasterBase<DB.Master.m_event_tower_ranking>.GetAll().Where(x => x.event_id == eventId).ToList();
			lstAll.Sort((a, b) => a.id - b.id);

			bool nextFlg = false;
			foreach (DB.Master.m_event_tower_ranking ele in lstAll)
			{
				if (nextFlg)
				{
					nextRankingMaster = ele;
					break;
				}
				if (ele.id == eventInfo.rankingId)
				{
					nextFlg = true;
				}
			}
		}
	}

	/// <summary>
	/// Number of map pages, equal to the count of distinct area ids; set in Init.
	/// </summary>
	private int mapCount;
	public int MapCount
	{
		get { return mapCount; }
	}
	//　現在のステージ場所
	public int currentMap;
	/// <summary>
	/// Index into lstAreaId and mapBgColors of the page on screen; MoveMapCoroutine updates it
	/// after a slide.
	/// </summary>
	public int CurrentMap
	{
		get { return currentMap; }
	}

	//　クエスト情報
	private List<DB.Master.m_quest> lstEventQuestMaster;
	public List<DB.Master.m_quest> LstEventQuestMaster
	{
		get { return lstEventQuestMaster; }
	}
	/// <summary>
	/// First quest in the list given to Init, or null when that list is empty.
	/// </summary>
	private DB.Master.m_quest initUnlockQuest;
	public DB.Master.m_quest InitUnlockQuest
	{
		get { return initUnlockQuest; }
	}

	// スタックデータを招き入れる
	private QuestInfo stackQuestInfo;
	/// <summary>
	/// Keeps the quest last opened from the map so InitEventTower can reopen the popup for it.
	/// </summary>
	public void setStackQuestInfo(QuestInfo questInfo)
	{
		stackQuestInfo = questInfo;
	}


	private QuestInfo getStackQuestInfo()
	{
		return stackQuestInfo;
	}

	/// <summary>
	/// Takes the clear animation from the children of the enclosing SceneBehaviour, replacing any
	/// value set in the inspector.
	/// </summary>
	void Start()
	{
		animEventClear = GetComponentInParent<SceneBehaviour>().GetComponentInChildren<AnimateEventClear>();
	}

	/// <summary>
	/// MoveMapCoroutine destroys this page and puts the arriving page here.
	/// </summary>
	private EventMapArea objCurrentMap;		// 今画面に映ってるMap

	// mapの大きさ
	private Vector2 mapSize;					// Mapの大きさ
	/// <summary>
	/// Content position captured in Init and restored after each slide, so the shown page always
	/// ends at the same spot.
	/// </summary>
	private Vector3 mapInitPos;

	public Vector3 gearPos;
	private bool isMove;           // マップ移動中かどうかチェック

	private DB.Master.m_event eventMaster;

	private DB.Master.m_event_tower eventTowerMaster;

	private DB.Master.m_event_tower_ranking nextRankingMaster;

	/// <summary>
	/// volumeQuestId and targetQuestId are passed to each page's Init; all three are derived in
	/// InitWithApiData from eventInfo.
	/// </summary>
	private int volumeQuestId;
	private int targetQuestId;
	private int topQuestId;

	/// <summary>
	/// Distinct area ids of the event quests in ascending order; page n shows lstAreaId[n].
	/// </summary>
	private List<int> lstAreaId;

	/// <summary>
	/// Kept so the readiness subscription can dispose itself after its first all-ready signal.
	/// </summary>
	private IDisposable subscribeInitApiAndAssetBundle;

	private TGear gear;


	#region mapの並び(local)変更が必要であったもののinit

	/// <summary>
	/// Each flag turns true when its prefab loader reports done; together the three gate
	/// InitWithApiData.
	/// </summary>
	private ReactiveProperty<bool> isSetMapBottom = new ReactiveProperty<bool>(false);

	private ReactiveProperty<bool> isSetMapMiddle = new ReactiveProperty<bool>(false);

	private ReactiveProperty<bool> isSetMapTop = new ReactiveProperty<bool>(false);

	#endregion

	#region 処理時間の確認

	System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();

	#endregion



	//　開始処理
	public void Init(EventTowerUserInfoData aEventInfo, DB.Master.m_event _eventMaster, DB.Master.m_event_tower _eventTowerMaster, List<DB.Master.m_quest> _lstEventQuestMaster)
	{
		this.eventMaster = _eventMaster;
		this.eventId = eventMaster.id;
		this.eventTowerMaster = _eventTowerMaster;

		// The setter filters rankings by eventId, so eventId has to be assigned first.
		EventInfo = aEventInfo;

		this.lstEventQuestMaster = _lstEventQuestMaster;

		// Built only while still null, so a later Init keeps the first list. Quests in areas 5, 3,
		// 5, 4 give [3, 4, 5] and mapCount 3.
		if (lstAreaId == null)
		{
			lstAreaId = new List<int>();
			foreach (DB.Master.m_quest element in lstEventQuestMaster)
			{
				if (!lstAreaId.Contains(element.area_id))
				{
					lstAreaId.Add(element.area_id);
				}
			}
			lstAreaId.Sort();
		}

		initUnlockQuest = lstEventQuestMaster.FirstOrDefault();

		mapCount = lstAreaId.Count;

		// The view's own size counts as one page; slides move the content by mapSize.y.
		mapSize = this.rectTransform().sizeDelta;
		mapInitPos = mapContent.rectTransform().localPosition;

		// CombineLatest emits once all three properties have values and again on each change, so
		// InitWithApiData runs when the last flag becomes true; disposing inside stops any further
		// run.
		subscribeInitApiAndAssetBundle = Observable.CombineLatest(isSetMapBottom, isSetMapMiddle, isSetMapTop, (flg1, flg2, flg3) => flg1 && flg2 && flg3).Subscribe(x =>
		{
			Debug.Log("data init:" + x);
			if (x)
			{
				InitWithApiData();
				subscribeInitApiAndAssetBundle.Dispose();
			}
		});

		// A loader that finished before Init sets its flag at once; otherwise its _onLoadDone
		// callback does, so the load order doesn't matter.
		if (mapBottom._isLoadDone)
		{
			Debug.Log("mapBottom load done");
			isSetMapBottom.Value = true;
		}
		else
		{
			mapBottom._onLoadDone = () =>
			{
				Debug.Log("mapBottom load done");
				isSetMapBottom.Value = true;
			};
		}

		if (mapMiddle._isLoadDone)
		{
			Debug.Log("mapMiddle load done");
			isSetMapMiddle.Value = true;
		}
		else
		{
			mapMiddle._onLoadDone = () =>
			{
				Debug.Log("mapMiddle load done");
				isSetMapMiddle.Value = true;
			};
		}

		if (mapTop._isLoadDone)
		{
			Debug.Log("mapTop load done");
			isSetMapTop.Value = true;
		}
		else
		{
			mapTop._onLoadDone = () =>
			{
				Debug.Log("mapTop load done");
				isSetMapTop.Value = true;
			};
		}

		// Uses the first battle gear if the player owns it, else the main gear; BattleGears needs
		// at least one element.
		gear = Player.Instance.Gears.Find(x => x.uId == Player.Instance.Battle.BattleGears[0]);
		gear = gear ?? Player.Instance._mainGear;
		gearIcon._data = gear._mGear;

		//　gear：拡大アニメーション
		Sequence seq = DOTween.Sequence();
		// SetLoops(-1) repeats the one-second pulse forever, restarting from the starting scale
		// and alpha each time.
		seq
		//　DoScaleで大きく
			.Append(imgGearEffect.rectTransform.DOScale(1.0f, 1f))
		// 　アニメーション、同時に別のアニメーション処理
			.Join(imgGearEffect.DOFade(0f, 1f).SetEase(Ease.InCubic))
			.SetLoops(-1, LoopType.Restart);


		// Each pushed quest id opens the popup with the cleared QuestInfo from dicClearQuest, or a
		// bare QuestInfo holding only the id. dicClearQuest must be assigned before the first
		// click.
		OnClickQuest
			.Subscribe(quest_id =>
			{
				// A stored FrATflgSis of 1 writes Q&EAtFrd as 1; while Q&EAtFrd is 1, the support
				// list popup opens with supportUser.
				if (PlayerPrefs.GetInt("FrATflgSis") == 1)
				{
					AtFrd = 1;
					PlayerPrefs.SetInt("Q&EAtFrd", AtFrd);
					PlayerPrefs.Save();
				}
				if (PlayerPrefs.GetInt("Q&EAtFrd") == 1)
				{
					SingletonBehaviour<PopUpMan>.i.ShowSupportListPopUp(supportUser);

				}
				
				UnityEngine.Debug.Log("選択したクエスト:" + quest_id);
				QuestInfo questInfo;
				//  マップマスターからクエストID、ClearQuest比較して
				//	QuestInfo Dictionaryに入っていれば、
				if (dicClearQuest.ContainsKey(quest_id))
				{
					questInfo = dicClearQuest[quest_id];
				}
				else
				{
					questInfo = new QuestInfo() { id = quest_id };
				}
				popupQuestInfoContent.Open();
				popupQuestInfoContent.Set(questInfo, null);
				 
				setStackQuestInfo(questInfo);
				// Copies the popup's quest into the battle selection first, so the stamina test
				// and the rank-up match in QuestStartCheck see this quest.
				popupQuestInfoContent.OnStart
				 .Subscribe(_ =>
				{
					var quest = popupQuestInfoContent.GetQuest();
					Player.Instance.Battle.SelectedQuestId = quest.id;
					Player.Instance.Battle.SelectedAreaId = quest.area_id;
					int stamina = quest.consume_stamina;
					// Too little stamina opens the recovery popup and stops, for example stamina 4
					// against a cost of 5.
					if (Player.Instance.Stamina.Value < stamina)
					{
						SingletonBehaviour<PopUpMan>.i.UseRecovery(true, true);
						return;
					}

					// With no item cost, this runs the expiry and rank-up path; with an item cost,
					// it acts only once evegstp is at least 1.
					QuestStartCheck();
					//　消費アイテム
					if (eventTowerMaster.consume_item_quantity > 0)
					{
						// The cost confirmation shows until the player ticks its do-not-show
						// option, stored per event under isDontPopupQuestItemConfirm_event plus
						// eventId.
						if (!Player.Instance.HasKey("isDontPopupQuestItemConfirm_event" + eventId))
						{
							var cp = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp();
							cp.SetTitle("Infomation");
							cp.SetContent("Event/Tower/QuestItemCostConfirmPopupContent");
							var popupContent = cp.GetComponentInChildren<QuestItemCostConfirmPopupContent>();
							popupContent.Init(this.eventTowerMaster.consume_item_id, this.eventInfo.mnyEventItem,
								this.eventTowerMaster.consume_item_quantity);
							cp.AddButton(PopUpBase.PopUpButtonType.No, () =>
							{
								cp.Close();
								// Declining re-enables gear swiping in the quest popup.
								popupQuestInfoContent._canSwipeGearChange = true;
							});
							cp.AddButton(PopUpBase.PopUpButtonType.Yes, () =>
							{
								if (popupContent.IsDontNextPopup)
								{
									Player.Instance.SetInt("isDontPopupQuestItemConfirm_event" + eventId, 1);
									Player.Instance.Save();
								}
								cp.Close();
								// evegstp counts a pending start; QuestStartCheck needs it at 1 or
								// more and takes one back on each outcome.
								evegstp = evegstp + 1;
								QuestStartCheck();
							});
						}
						else
						{
							evegstp = evegstp + 1;
							QuestStartCheck();
						}
					}
				}).AddTo(this);
			}).AddTo(this);
	}

	//　becomeまたはStartで残りの処理をする（mapの展開等）
	private void InitWithApiData()
	{
		UnityEngine.Debug.Log("map Init with API data start");

		// Same distinct-area build as in Init, done only if the list is still null.
		if (lstAreaId == null)
		{
			lstAreaId = new List<int>();
			foreach (DB.Master.m_quest element in lstEventQuestMaster)
			{
				if (!lstAreaId.Contains(element.area_id))
				{
					lstAreaId.Add(element.area_id);
				}
			}
			lstAreaId.Sort();
		}


		//　選択ステージ場所の取得
		bool isSameWodrlMap = false;
		// If the last selected area belongs to this event, the page is that area's index.
		// Otherwise it comes from progress at ten floors per page: capturedHierarchy 25 gives
		// 24/10 = 2, and 0 gives -1/10 = 0, because integer division truncates.
		DB.Master.m_area selectMap = MasterBase<DB.Master.m_area>.Instance.ById(Player.Instance.Battle.SelectedAreaId);
		if (selectMap.event_id == eventId)
		{
			currentMap = lstAreaId.IndexOf(selectMap.id);
			isSameWodrlMap = true;
		}
		else
		{
			//　Mapの色分け
			currentMap = (eventInfo.capturedHierarchy - 1) / 10;
		}
		//　現在のステージ座標
		if (currentMap < 0)
		{
			// IndexOf gives -1 for an area not in the list; clamping to page 0 also clears the
			// same-map flag.
			currentMap = 0;
			isSameWodrlMap = false;
		}


		//　初期化
		if (eventInfo.volumeQuestId != 0)
		{
			// Zero in eventInfo means unset, so the earlier field values stay.
			volumeQuestId = eventInfo.volumeQuestId;
		}
		if (eventInfo.topQuestId != 0)
		{
			topQuestId = eventInfo.topQuestId;
		}

		// QuestIdから階層を求める
		int volumeIndex = 0;
		// Turns quest ids into 1-based floor numbers by list position, 0 meaning not found; a
		// volume quest at position 4 gives volumeIndex 5.
		int topIndex = 0;
		for (int i = 0; i < lstEventQuestMaster.Count; i++)
		{
			if (lstEventQuestMaster[i].id == volumeQuestId)
			{
				volumeIndex = i + 1;
			}
			if (lstEventQuestMaster[i].id == topQuestId)
			{
				topIndex = i + 1;
			}
			if (volumeIndex != 0 && topIndex != 0)
			{
				break;
			}
		}

		// topQuestId更新の遅れに対する対応
		if (topIndex < eventInfo.capturedHierarchy)
		{
			// When progress is ahead of topQuestId, top becomes the captured floor.
			// capturedHierarchy 12 with topIndex 9 sets topIndex 12 and topQuestId to the twelfth
			// quest.
			topIndex = eventInfo.capturedHierarchy;
			topQuestId = lstEventQuestMaster[topIndex - 1].id;
		}

		// No top floor clears the volume marker as well; a volume above the top is pulled down to
		// the top.
		if (topIndex == 0)
		{
			topQuestId = 0;
			volumeIndex = 0;
			volumeQuestId = 0;
		}
		else if (volumeIndex > topIndex)
		{
			volumeIndex = topIndex;
			volumeQuestId = lstEventQuestMaster[volumeIndex - 1].id;
		}

		// The target sits a quarter of the way from volume to top, truncated, and at least one
		// floor above volume when there is room. Volume 4 and top 20 give 4+16*0.25 = 8. Volume 4
		// and top 6 give 4.5, truncated to 4, then raised to 5.
		int targetIndex = (int)(volumeIndex + (topIndex - volumeIndex) * 0.25);
		if (targetIndex == volumeIndex && targetIndex < topIndex)
		{
			targetIndex = volumeIndex + 1;
		}
		// targetIndexがある場合、階層に合わせたmasterQuestIdをtargetQuestIdに格納、maxはtopmasterQuest
		if (targetIndex > 0)
		{
			// When targetIndex is 0, this is skipped and targetQuestId keeps its previous value.
			targetQuestId = lstEventQuestMaster[targetIndex - 1].id;
		}

		//　現在のマップと同じテーマの場所取得
		if (currentMap == 0)
		{
			// Page 0 clones the bottom template, the last page the top one, and the rest the
			// middle one; with a single page, bottom wins.
			objCurrentMap = Instantiate(mapBottom.GetComponentInChildren<EventMapArea>(true), mapContent.transform);
		}
		else if(currentMap == mapCount - 1)
		{
			objCurrentMap = Instantiate(mapTop.GetComponentInChildren<EventMapArea>(true), mapContent.transform);
		}
		else
		{
			objCurrentMap = Instantiate(mapMiddle.GetComponentInChildren<EventMapArea>(true), mapContent.transform);
		}

		// mapBgColors needs one entry per page.
		objCurrentMap.Init(lstAreaId[currentMap], mapBgColors[currentMap], volumeQuestId, targetQuestId);

		//　開始時、描画階層が0時、マスターのquest.idが入っているリストの上から
		if (eventInfo.capturedHierarchy < 1)
		{
			// With capturedHierarchy 0, the gear sits on marker 0.
			gearPos = objCurrentMap.Mpm[eventInfo.capturedHierarchy].rectTransform().localPosition;
		}
		else
		{
			// stampGearPos is the selected quest's position among this area's quests when
			// returning to the same area, else -1.
			int stampGearPos = -1;
			if (isSameWodrlMap)
			{
				DB.Master.m_quest selectMasterQuestInfo = MasterBase<DB.Master.m_quest>.Instance.ById(Player.Instance.Battle.SelectedQuestId);
				stampGearPos = lstEventQuestMaster.FindAll(x => x.area_id == selectMap.id).ToList().IndexOf(selectMasterQuestInfo);
			}
			// ゲーム開始のupdate情報から取得
			if (stampGearPos < 0)
			{
				// Falls back to progress: floor 25 is marker 24 % 10 = 4 on its page.
				gearPos = objCurrentMap.Mpm[(eventInfo.capturedHierarchy - 1) % 10].rectTransform().localPosition;
			}
			else
			{
				gearPos = objCurrentMap.Mpm[stampGearPos].rectTransform().localPosition;
			}
		}

		// Puts the icon in front at z -50 and 10 units below the marker.
		gearPos.z = -50;
		gearPos.y = gearPos.y - 10;
		gearIcon.rectTransform().SetLocalPosition(gearPos);

		// gearMap records the page holding the gear, so slides know whether to carry the icon.
		gearMap = currentMap;

		//　クリアの条件　
		if (eventInfo.capturedHierarchy == 100 && !Player.Instance.HasKey("isReadEventTowerClearComic_" + eventMaster.availabled_from))
		{
			// At floor 100, the clear animation plays while no read flag exists for this
			// availabled_from. Its close callback starts the after-event comic if unread, then
			// stores both flags.
			animEventClear.Open(eventMaster, () =>
			{
				if (eventInfo.capturedHierarchy == 100 && !Player.Instance.HasKey("isReadEventTowerClearComic_" + ComicScenePresenter.ComicType.Comic_AfterEventTower_1001))
				{
					var toComicData = new ComicScenePresenter.ToComicData(ComicScenePresenter.ComicType.Comic_AfterEventTower_1001, "EventTowerMap", eventId.ToString());
					ComicScenePresenter.StartComic(toComicData);
					Player.Instance.SetInt("isReadEventTowerClearComic_" + ComicScenePresenter.ComicType.Comic_AfterEventTower_1001, 1);
					Player.Instance.Save();
				}

				Player.Instance.SetInt("isReadEventTowerClearComic_" + eventMaster.availabled_from, 1);
				Player.Instance.Save();
			});
		}

	}

	//　マップ移動　ボタン用
	public void toNextMap()
	{
		// MoveMap ignores out-of-range targets, so going next on the last page or previous on page
		// 0 does nothing.
		MoveMap(currentMap + 1);
	}

	public void toPreviousMap()
	{
		MoveMap(currentMap - 1);
	}

	public void toSpecifiedMap(int moveNumber)
	{
		MoveMap(moveNumber);
	}

	/// <summary>
	/// Returns false with no side effects while a slide runs, for an out-of-range index, or for the
	/// current page; otherwise builds the target page and starts the slide.
	/// </summary>
	private bool MoveMap(int moveMap)
	{
		if (isMove)
		{
			return false;
		}

		//　for文でmastを参照するから数値エラー回避
		if (moveMap < 0 || moveMap >= mapCount)
		{
			return false;
		}


		// 今と同じ場所へ移動したら何もしない
		if (moveMap == currentMap)
		{
			return false;
		}

		EventMapArea objMoveMap;
		// Page 0 uses the bottom template and page 9 the top one; any other index uses the middle
		// one.
		if (moveMap == 0)
		{
			objMoveMap = Instantiate(mapBottom.GetComponentInChildren<EventMapArea>(true), mapContent.transform);
		}
		else if (moveMap == 9)
		{
			objMoveMap = Instantiate(mapTop.GetComponentInChildren<EventMapArea>(true), mapContent.transform);
		}
		else
		{
			objMoveMap = Instantiate(mapMiddle.GetComponentInChildren<EventMapArea>(true), mapContent.transform);
		}

		//　移動先が現在より下だったらEventMapAreaをInstantiateで作ってから動かす
		if (moveMap < currentMap)
		{
			// For a lower index, the new page follows the current one, and the content shifts by
			// minus one page so the coroutine's +mapSize.y slide ends at the original spot. For a
			// higher index, the page becomes the first child and the slide is -mapSize.y.
			mapContent.rectTransform().SetLocalPositionY(mapContent.rectTransform().localPosition.y - mapSize.y);
		}
		else
		{
			objMoveMap.transform.SetSiblingIndex(0);
		}

		hierarchyPopupContent.onCloseUserProfile = null;
		// The new page gets the same volume and target markers as the current one.
		objMoveMap.Init(lstAreaId[moveMap], mapBgColors[moveMap], volumeQuestId, targetQuestId);

		StartCoroutine(MoveMapCoroutine(moveMap, objMoveMap));
		return true;
	}

	private IEnumerator MoveMapCoroutine(int moveMap, EventMapArea objMoveMap)
	{
		// isMove stays true until the old page is gone, so MoveMap rejects calls during the slide.
		isMove = true;

		float startTime = Time.time;
		Vector3 startPos = mapContent.rectTransform().localPosition;
		Vector3 endPos = startPos;

		// gear移動用：start,end変数は移動距離に依存するxy軸上の移動量
		Vector3 startGearPos = gearIcon.rectTransform().localPosition;
		Vector3 endGearPos = startGearPos;

		// 上から順にMapを降りていく。もしも現在のマップと移動するマップが違う場合
		// 座標を上げるか下げるかして移動させる
		if (moveMap < currentMap)
		{
			// 上に移動する時
			endPos.y += mapSize.y;
			endGearPos.y += mapSize.y;
		}
		else
		{
			// 下に移動する時
			endPos.y -= mapSize.y;
			endGearPos.y -= mapSize.y;
		}

		// 移動距離
		Vector3 moveDistance = endPos - startPos;

		// The gear icon travels only when it belongs to the page leaving or arriving. Each frame
		// sets start + distance * curve(elapsed/duration), so a linear curve at 0.5 of duration
		// gives half a page.
		if (gearMap != currentMap && gearMap != moveMap)
		{
			while (Time.time - startTime < this.duration)
			{
				mapContent.rectTransform().localPosition = startPos + moveDistance * this.moveMapAnimationCurve.Evaluate((Time.time - startTime) / this.duration);
				yield return 0;
			}
		}
		else
		{
			while (Time.time - startTime < this.duration)
			{
				mapContent.rectTransform().localPosition = startPos + moveDistance * this.moveMapAnimationCurve.Evaluate((Time.time - startTime) / this.duration);
				gearIcon.rectTransform().localPosition = startGearPos + moveDistance * this.moveMapAnimationCurve.Evaluate((Time.time - startTime) / this.duration);
				yield return 0;
			}
		}

		// The old page's target animation is ended before its object is destroyed.
		if (objCurrentMap.animateTarget != null)
		{
			objCurrentMap.animateTarget.EndAnimate();

		}
		Destroy(objCurrentMap.gameObject);
		mapContent.rectTransform().SetLocalPosition(mapInitPos);
		currentMap = moveMap;
		objCurrentMap = objMoveMap;

		isMove = false;

		Debug.Log("moveMap:" + currentMap);

	}

	//　Map上のボタンタッチ判定を切る用の関数
	public void EnableBtns(bool _enable)
	{
		if (btns == null || btns.Length == 0)
		{
			return;
		}

		foreach(UnityEngine.UI.Button btn in btns)
		{
			btn.enabled = _enable;
		}
	}
	/// <summary>
	/// Final gate before a quest starts. With an item cost, it acts only when evegstp is at least 1
	/// and takes one back on each outcome. Without one, it blocks an expired event, and asks to
	/// confirm a rank-up when the selected quest is the next ranking's lower quest id.
	/// </summary>
	private void QuestStartCheck()
	{
		//　消費アイテム
		if (eventTowerMaster.consume_item_quantity > 0)
		{
			if (evegstp >= 1)
			{
				// Too few items offers a trip to the QuestMap scene, naming the item from m_item;
				// either answer decrements evegstp.
				if (eventInfo.mnyEventItem < eventTowerMaster.consume_item_quantity)
				{
					CommonPopUp cp = SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
						"Infomation",
						string.Format("{0}が足りません。\n通常クエストで{0}を集めますか？\n(クエストマップ上にEVENT表記があるクエストで集めることができます。)", MasterBase<DB.Master.m_item>.Instance.ById(eventTowerMaster.consume_item_id).name),
						"はい",
						(_pop) =>
						{
							evegstp--;
							SceneMan.Push("QuestMap");
						},
						"いいえ",
						(_pop) =>
						{
							evegstp--;
							_pop.Close();
						}, false, PopUpMan.ConfirmationPopupSize.SMALL);
				}
				else
				{
					evegstp--;
					QuestStart();
				}
			}
		}
		else if (DateTime.Parse(eventMaster.availabled_to) < GameApiBase.NowServerTimeDateTime)
		{
			// availabled_to must parse as a date; once it is before server time, OK returns to the
			// EventTower scene for this event.
			SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
						"Infomation",
						"イベント開催期間を過ぎています。",
						"OK",
						(_pop) =>
						{
							SceneMan.Push("EventTower", eventId);
						},
						null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
		}
		else if (nextRankingMaster != null)
		{
			if (nextRankingMaster.quest_id_range_lower == Player.Instance.Battle.SelectedQuestId)
			{
				var cp = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp();
				cp.SetTitle("Infomation");
				cp.SetContent("Event/Tower/RankupPopupContent");
				RankupPopupContent rankupPopupContent = cp.GetComponentInChildren<RankupPopupContent>();
				rankupPopupContent.Init(nextRankingMaster);
				// Declining the rank-up re-enables gear swiping; accepting starts the quest.
				cp.AddButton(PopUpBase.PopUpButtonType.No, () =>
				{
					cp.Close();
					popupQuestInfoContent._canSwipeGearChange = true;
				});
				cp.AddButton(PopUpBase.PopUpButtonType.Yes, () =>
				{
					cp.Close();
					QuestStart();
				});
			}
			else
			{
				QuestStart();
			}
		}
		else
		{
			QuestStart();
		}
	}

	private void QuestStart()
	{
		// Closes the popup, then pushes the quest scene, passing EventTowerMap and eventId.
		popupQuestInfoContent.Close();

		// This local reads the battle's selected support user, not the supportUser field, and is
		// only logged.
		TUser supportUser = Player.Instance.Battle.SelectSupportUser;

		if(supportUser != null)
		{
			UnityEngine.Debug.Log("サポートユーザー情報");
			UnityEngine.Debug.Log("Lv." + supportUser.Lv 
				+ " Name." + supportUser.Name);
			UnityEngine.Debug.Log("uid" + supportUser.uid);

		}

		VGQuestTPSManager.PushSceneToQuestTPS("EventTowerMap", eventId);
	}

	/// <summary>
	/// Reopens the quest popup for the quest stored by setStackQuestInfo with the given gear data,
	/// plays the event field music and refreshes the gear icon. Its start handler shows or skips
	/// the cost confirmation without checking consume_item_quantity.
	/// </summary>
	public void InitEventTower(UISysTGearRoot _UIsysTGearRootData)
	{
		SingletonBehaviour<SoundMan>.i.PlayBgm(SoundMan.BgmType.Event01_Field);
		gear = Player.Instance.Gears.Find(x => x.uId == Player.Instance.Battle.BattleGears[0]);
		gear = gear ?? Player.Instance._mainGear;
		gearIcon._data = gear._mGear;

		popupQuestInfoContent.Open();
		// ギアデータ変更(MapView->questinfo)
		popupQuestInfoContent.Set(getStackQuestInfo(), _UIsysTGearRootData._data);

		popupQuestInfoContent.OnStart
			.Subscribe(_ =>
			{
				
				var quest = popupQuestInfoContent.GetQuest();
				Player.Instance.Battle.SelectedQuestId = quest.id;
				Player.Instance.Battle.SelectedAreaId = quest.area_id;

				int stamina = quest.consume_stamina;
				if (Player.Instance.Stamina.Value < stamina)
				{
					SingletonBehaviour<PopUpMan>.i.UseRecovery(true, true);
					return;
				}

				if (!Player.Instance.HasKey("isDontPopupQuestItemConfirm_event" + eventId))
				{
					var cp = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp();
					cp.SetTitle("Infomation");
					cp.SetContent("Event/Tower/QuestItemCostConfirmPopupContent");
					var popupContent = cp.GetComponentInChildren<QuestItemCostConfirmPopupContent>();
					popupContent.Init(this.eventTowerMaster.consume_item_id, this.eventInfo.mnyEventItem, this.eventTowerMaster.consume_item_quantity);
					cp.AddButton(PopUpBase.PopUpButtonType.No, () =>
					{
						cp.Close();
						popupQuestInfoContent._canSwipeGearChange = true;
					});
					cp.AddButton(PopUpBase.PopUpButtonType.Yes, () =>
					{
						if (popupContent.IsDontNextPopup)
						{
							Player.Instance.SetInt("isDontPopupQuestItemConfirm_event" + eventId, 1);
							Player.Instance.Save();
						}
						cp.Close();
						evegstp = evegstp + 1;
						QuestStartCheck();

					});
				}
				else
				{
					// Skipping the confirmation still counts one pending start before
					// QuestStartCheck.
					evegstp = evegstp + 1;
					QuestStartCheck();
				}

			}).AddTo(this);
	}
}
