/*
 * Drives the tower event map screen. LoadPreparation reads the tower, point-reward and quest
 * masters, then starts two server requests and counts each one in _LoadJob, adding to _LoadJobDone
 * when it succeeds. OnLoaded then uses that data to set up the map and the floor popup, fill in
 * the point, ranking and item labels, and wire up the three map buttons. OnLoaded must run after
 * both requests succeed, because it reads eventInfo and nextPointReward, which only those
 * callbacks set. Once isLoadDone is set, Update shows the time left and returns to the event scene
 * when it runs out. Every frame, Update also sets the next and previous buttons from the current
 * map and the captured map, and copies the current gear's attached characters into the character
 * roots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine.UI;
using DG.Tweening;
using DB;
using Master = DB.Master;

/// <summary>
/// Extends the common event data with the tower's captured floor, quest ids and top users.
/// </summary>
public class EventTowerUserInfoData : EventUserInfoData
{
    /// <summary>
    /// Divided by 10 with integer division to get capturedMapNum, so a value of 25 gives map 2.
    /// </summary>
    public int capturedHierarchy;
    public int topQuestId;
    public int volumeQuestId;
    public List<TUser> lstTopUser;
}

public class EventTowerMapScenePresenter : EventScenePresenterBase
{
    /// <summary>
    /// Starts at 1, which makes Update sync the character roots; it is set to 0 once a non-null
    /// character is assigned.
    /// </summary>
    private int _charaflag = 1;
    /// <summary>
    /// Index into Player.Instance.Gears of the gear whose characters Update shows.
    /// </summary>
    public int _currentNum = 0;

    /// <summary>
    /// Hides the common header while the quest info popup is open.
    /// </summary>
    public override HeaderMode _headerMode { get { return QuestInfoPopUpContent.i != null && QuestInfoPopUpContent.i.gameObject.activeSelf ? HeaderMode.none : HeaderMode.common; } }
    public static EventTowerMapScenePresenter i = null;

    public override Action _onClickBack
    {
        get
        {
            // Handles the innermost open layer first: the gear list popup, then the quest info
            // popup, then the floor popup, and only when none is open does it go back to the
            // EventTower scene.
            return () =>
            {
                if(GearListPopupContents.i)
                {
                    PopUpMan.CloseLast();
                    return;
                }

                if (QuestInfoPopUpContent.i != null && QuestInfoPopUpContent.i.gameObject.activeSelf)
                {
                    QuestInfoPopUpContent.i.Close();
                }
                else if (hierarchyPopupContent.IsPop)
                {
                    hierarchyPopupContent.Close();
                }
                else
                {
                    SceneMan.Push("EventTower", eventId, true);
                }
            };
        }
    }

    [SerializeField]
    private Button[] btns;
    [SerializeField]
    private Button[] btnsQuest;
    [SerializeField]
    private MapView eventMap;
    [SerializeField]
    private Text txtTotalPoint;
    [SerializeField]
    private Text txtRanking;
    [SerializeField]
    private Text txtNextRewardPoint;
    [SerializeField]
    private Text txtEventItemName;
    [SerializeField]
    private Text txtEventItemNum;
    [SerializeField]
    private Text txtEventEndAt;
    [SerializeField]
    private Image imgEventItem;
    [SerializeField]
    private GameObject eventItemInfo;
    [SerializeField]
    private HierarchyPopupContent hierarchyPopupContent;

    protected override Def.Enum.EventType _eventType { get { return Def.Enum.EventType.Tower; } }

    private EventTowerUserInfoData eventInfo;
    private int capturedMapNum;

    private List<Master.m_quest> lstEventQuestMaster;
    private List<Master.m_event_point_reward> lstPointReward;
    private Master.m_event_point_reward nextPointReward;

    private Master.m_event_tower eventTowerMaster;
    private Master.m_event_tower_ranking eventRankingMaster;

    private bool isEnd = false;
    private bool isLoadDone = false;

    public UISysTCharaRoot[] m_charaRootArry;
    private List<TChara> _characters;

    private QuestInfoPopUpContent questInfoPopUpContent;

    public Subject<int> OnClickQuest = new Subject<int>();

    protected override void Awake()
    {
        base.Awake();
        i = this;
    }

    void Update()
    {
        // Shows only the largest non-zero unit of the time left, so 1 day 5 hours shows "1日" and 0
        // hours 0 minutes 30 seconds shows "30秒".
        if (isLoadDone && !isEnd)
        {
            var diff = eventAvailabledTo - GameApiBase.NowServerTimeDateTime;
            string num = string.Empty;
            if (diff.Days > 0)
            {
                num = diff.Days.ToString() + "日";
            }
            else if (diff.Hours > 0)
            {
                num = diff.Hours.ToString() + "時間";
            }
            else if (diff.Minutes > 0)
            {
                num = diff.Minutes.ToString() + "分";
            }
            else if(diff.TotalMilliseconds > 0)
            {
                num = diff.Seconds.ToString() + "秒";
            }
            else
            {
                // isEnd stops this branch from running again, so the scene is pushed only once.
                isEnd = true;
                Debug.Log("Back Event Scene:" + eventId);
                SceneMan.Push("EventTower", eventId, true);
            }
            txtEventEndAt.text = num;
        }

        // These checks run in order every frame, so a later match overrides an earlier one; next
        // is enabled only while the current map is below capturedMapNum.
        if (eventMap.currentMap == 10)
        {
            btns[1].interactable = false;
        }

        if (eventMap.currentMap == capturedMapNum)
        {
            btns[1].interactable = false;
        }

        if (eventMap.currentMap < capturedMapNum)
        {
            btns[1].interactable = true;
        }

        // Previous is disabled on map 0 and enabled on any later map.
        if (eventMap.currentMap == 0)
        {
            btns[2].interactable = false;
        }

        if (eventMap.currentMap > 0)
        {
            btns[2].interactable = true;
        }

        if (_charaflag == 1)
        {
            for (int i = 0; i < 5; i++)
            {
                // Compares each of the five roots with the matching slot on the current gear and
                // copies the slot over when they differ; a null slot clears the root.
                if (m_charaRootArry[i]._data != Player.Instance.Gears[_currentNum].AttachCharaEx[i])
                {
                    // Replaced on every mismatch, so after the loop it holds at most the last
                    // assigned character.
                    _characters = new List<TChara>();

                    if (Player.Instance.Gears[_currentNum].AttachCharaEx[i] != null)
                    {
                        m_charaRootArry[i]._data = Player.Instance.Gears[_currentNum].AttachCharaEx[i];

                        _characters.Add(m_charaRootArry[i]._data);
                        _charaflag = 0;
                    }
                    else
                    {
                        m_charaRootArry[i]._data = null;
                    }
                }
            }
        }
    }

    public override void LoadPreparation(object aArgument)
    {
        base.LoadPreparation(aArgument);

        eventTowerMaster = MasterBase<Master.m_event_tower>.Find((Master.m_event_tower x) =>
        {
            return x.event_id == eventId;
        });

        lstPointReward = MasterBase<Master.m_event_point_reward>.GetAll(false);
        // Sorted ascending by target so the loop in the info callback can stop at the first target
        // above the player's points.
        lstPointReward.Sort((Master.m_event_point_reward a, Master.m_event_point_reward b) => { return a.target_point - b.target_point; });

        // Keeps only quests of this event, ordered by id.
        lstEventQuestMaster = MasterBase<Master.m_quest>.GetAll(false).Where(x => x.event_id == eventMaster.id).ToList();
        lstEventQuestMaster.Sort((Master.m_quest a, Master.m_quest b) => { return a.id - b.id; });

        // Incremented before each request and matched on success; the error path of this request
        // goes to HomeNew and never adds to _LoadJobDone.
        _LoadJob++;
        GameApi.EventTowerInfo(
            eventId,
            (EventTowerUserInfoData data) =>
            {
                eventInfo = data;

                // With targets 100, 500 and 1000 and a total of 600, the next reward is 1000; if
                // the total reaches every target, nextPointReward stays null.
                foreach (Master.m_event_point_reward pointData in lstPointReward)
                {
                    if (eventInfo.totalPoint < pointData.target_point)
                    {
                        nextPointReward = pointData;
                        break;
                    }
                }

                capturedMapNum = (eventInfo.capturedHierarchy / 10);

                eventRankingMaster = MasterBase<Master.m_event_tower_ranking>.Instance.ById(eventInfo.rankingId, false);

                _LoadJobDone++;
            },
            (string e) =>
            {
                Debug.Log(e);
                SceneMan.Push("HomeNew", null, true);
            });

        _LoadJob++;
        GameApi.QuestClearlist(
            (List<QuestInfo> data) =>
            {
                // Keyed by quest id with null and uncleared entries skipped; a repeated cleared id
                // makes Add throw.
                Dictionary<int, QuestInfo> clearQuest = new Dictionary<int, QuestInfo>();

                foreach (QuestInfo info in data)
                {
                    if (info != null && info.is_cleared)
                    {
                        clearQuest.Add(info.id, info);
                    }
                }

                eventMap.dicClearQuest = clearQuest;

                _LoadJobDone++;
            }, null);
    }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, null);

        eventMap.Init(eventInfo, eventMaster, eventTowerMaster, lstEventQuestMaster);

        hierarchyPopupContent.Init(eventInfo, lstEventQuestMaster);

        imgEventItem.sprite = ResourceMan.i.GetItemSprite(eventTowerMaster.consume_item_id);

        txtEventItemName.text = MasterBase<Master.m_item>.Instance.ById(eventTowerMaster.consume_item_id, false).name;

        txtTotalPoint.text = string.Format("{0:#,0}", eventInfo.totalPoint);
        // A ranking of 0 or below shows "圏外".
        txtRanking.text = eventInfo.ranking > 0 ? string.Format("{0:#,0}", eventInfo.ranking) : ("圏外");
        // Shows points still needed, so a target of 1000 with 600 points shows 400, or "0" when no
        // reward remains.
        txtNextRewardPoint.text = nextPointReward != null ? string.Format("{0:#,0}", (nextPointReward.target_point - eventInfo.totalPoint)) : "0";

        // A tower that consumes no item hides the item panel; otherwise the count shown is capped
        // at 9999.
        if (eventTowerMaster.consume_item_quantity != 0)
        {
            eventItemInfo.SetActive(true);
            if(eventInfo.mnyEventItem >= 9999)
            {
                txtEventItemNum.text = "× " + 9999.ToString();
            }
            else
            {
                txtEventItemNum.text = "× " + eventInfo.mnyEventItem.ToString();
            }
        }
        else
        {
            eventItemInfo.SetActive(false);
        }

        SoundMan.i.PlayBgm(SoundMan.BgmType.Event01_Field);

        for (int i = 0; i < 3; i++)
        {
            // The index is passed as the click argument, so each handler switches on its own
            // button number rather than a shared loop variable.
            btns[i].SetOnClick(i, (object btnIndex) =>
            {
                switch ((int)btnIndex)
                {
                    // 現在のマップ
                    case 0:
                        // Jumps to the map that holds the gear.
                        eventMap.toSpecifiedMap(eventMap.gearMap);
                        break;
                    // 次のマップ
                    case 1:
                        eventMap.toNextMap();
                        break;
                    //前のマップ
                    case 2:
                        eventMap.toPreviousMap();
                        break;
                }
            });
        }

        // Set last so Update's countdown runs only after the labels and map are initialised.
        isLoadDone = true;
    }

    /// <summary>
    /// Hands the gear root straight to the map view.
    /// </summary>
    public void MapViewInitEventTower(UISysTGearRoot _UIsysTGearRootData)
    {
        eventMap.InitEventTower(_UIsysTGearRootData);
    }
}
