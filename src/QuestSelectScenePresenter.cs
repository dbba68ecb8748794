using System;
using System.Collections.Generic;
using DB.Master;
using UniRx;
using UnityEngine;

/// <summary>
/// The area map (scene "QuestSelect") of Player.Battle.SelectedAreaId: loads the player's quests and
/// the area's map (prefab "QuestChoice/MapArea_&lt;area id&gt;"), starts MapArea, and opens the quest
/// detail (m_detaile) for the point tapped; the detail's start goes to the battle.
/// </summary>
public class QuestSelectScenePresenter : SceneBehaviour
{
    public static QuestSelectScenePresenter i;

    public QuestInfoPopUpContent m_detaile;
    public MapArea mapArea;
    public GameObject GearModel;
    public RaidBoardPopUpContent raidBoard;
    // The camera the quest detail's scenario replays draw on.
    public Camera m_scenarioCamera;
    [SerializeField]
    QuestSelectTutorialManager m_tutorial;

    // Events running now (MapPoint shows their coin on quests with event rewards).
    public DB.Master.m_event[] eventMasters = new DB.Master.m_event[0];
    public List<QuestInfo> questInfos = new List<QuestInfo>();
    public Subject<int> OnClickQuest = new Subject<int>();
    public Action _onQuestInfoPanelOpenDone;
    GameObject _mapAreaPrefab;

    public override string _uiName { get { return "クエスト選択"; } }
    public override HeaderMode _headerMode { get { return HeaderMode.common; } }
    public override bool _showSideMenu { get { return true; } }
    public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.quest; } }

    /// <summary>
    /// Back closes the quest detail when it is open, else returns to the world map.
    /// </summary>
    public override Action _onClickBack
    {
        get
        {
            return () =>
            {
                if (m_detaile.gameObject.activeSelf)
                {
                    m_detaile.Close();
                }
                else
                {
                    SceneMan.Push("QuestMap", QuestMapScenePresenter.MapState.Normal);
                }
            };
        }
    }

    protected override void Awake()
    {
        base.Awake();
        i = this;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        if (i == this)
        {
            i = null;
        }
    }

    public override void LoadPreparation(object aArgument)
    {
        base.LoadPreparation(aArgument);
        DateTime now = GameApiBase.NowServerTimeDateTime;
        eventMasters = MasterBase<m_event>.GetAll().FindAll(x => IsAvailable(x, now)).ToArray();

        _LoadJob++;
        GameApi.QuestClearlist(list =>
        {
            questInfos = list;
            _LoadJobDone++;
        }, e =>
        {
            _LoadJobDone++;
        });

        _LoadJob++;
        SingletonBehaviour<ResourceMan>.i.GetPrefab("QuestChoice/MapArea_" + Player.Instance.Battle.SelectedAreaId, prefab =>
        {
            _mapAreaPrefab = prefab;
            _LoadJobDone++;
        });
    }

    static bool IsAvailable(m_event aEvent, DateTime aNow)
    {
        DateTime from, to;
        return DateTime.TryParse(aEvent.availabled_from, out from) && DateTime.TryParse(aEvent.availabled_to, out to) && from <= aNow && aNow <= to;
    }

    /// <summary>
    /// A raid result handed back here goes on to the result scene; "raidinfo" opens the raid board.
    /// </summary>
    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);
        SoundMan.i.PlayBgm(SoundMan.BgmType.QuestSelect);

        if (aArgument is BattleResultData)
        {
            SceneMan.Push("QuestBattleResult", aArgument);
            return;
        }

        m_detaile.ScenarioCamera = m_scenarioCamera;
        mapArea = Instantiate(_mapAreaPrefab, transform).GetComponent<MapArea>();
        OnClickQuest.Subscribe(id => OnClickQuestPoint(id, null)).AddTo(this);
        mapArea.OnInited.Subscribe(_ =>
        {
            if ("raidinfo".Equals(aArgument))
            {
                raidBoard.Open();
            }
            m_tutorial.TutorialAction();
        }).AddTo(this);
        mapArea.Init(questInfos, true);
    }

    /// <summary>
    /// Opens the quest detail of a quest with a gear (null: the gear last sent, else the main gear).
    /// </summary>
    public void OnClickQuestPoint(int aQuestId, TGear aGear)
    {
        Player.Instance.Battle.SelectedQuestId = aQuestId;
        QuestInfo info = questInfos.Find(x => x.id == aQuestId) ?? new QuestInfo { id = aQuestId };
        m_detaile.Open();
        m_detaile.Set(info, aGear);
        m_detaile.OnStart.Subscribe(_ =>
        {
            var quest = m_detaile.GetQuest();
            Player.Instance.Battle.SelectedQuestId = quest.id;
            Player.Instance.Battle.SelectedAreaId = quest.area_id;
            VGQuestTPSManager.PushSceneToQuestTPS("QuestSelect", null);
        }).AddTo(this);
        if (_onQuestInfoPanelOpenDone != null)
        {
            _onQuestInfoPanelOpenDone();
        }
    }
}
