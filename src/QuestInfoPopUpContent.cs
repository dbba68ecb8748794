/*
 * Drives a quest-detail popup that shows a quest's name, area, description, best clear time,
 * stamina cost, rewards and mission progress, plus a two-deck carousel for picking the gear to
 * send. Set must be called first: it builds a new subscription container, fills the quest text
 * through SetQuestDetail, and then wires the carousel and expedition buttons through SetGear. Open
 * and Close only toggle visibility and the home header, but Close disposes the container that Set
 * created. Gear changes go through the OnChangeSelfGear subject, so m_tGear, the visible deck and
 * the expedition buttons stay in step. Start, battle skip and expedition actions write their
 * choices into Player.Instance.Battle and PlayerPrefs before OnStart fires or a scene is pushed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class QuestInfoPopUpContent : MonoBehaviour
{
    /// <summary>
    /// Shared instance reference, assigned in Start and cleared in OnDestroy.
    /// </summary>
    public static QuestInfoPopUpContent i;

    public RectTransform m_rect_parent;
    public RectTransform _root;
    public Text m_txt_stage_name;
    public Text m_txt_stage_area;
    public Text m_txt_stage_msg;
    public Text m_txt_clear_time;
    public Text m_txt_stage_achievement;
    public Text[] m_txt_stage_reward;
    public Text m_txt_stage_cost;
    public Text m_txt_btl_skip;
    public Text m_txt_expedition;
    public Text m_txt_btl_skip_lock;
    public Text m_txt_fbns;
    public Text m_txt_fbns2;
    public MissionInfo[] m_mission_infos;
    public RectTransform m_deckParent;
    public Deck m_deck_1;
    public Deck m_deck_2;
    public GameObject m_R_Arrow;
    public GameObject m_L_Arrow;
    public GameObject m_objExpeditionBtns;
    public GameObject m_btl_skip_lock;
    public ButtonInstantiater m_btn_scenario1;
    public ButtonInstantiater m_btn_scenario2;
    public UnityEngine.UI.Button m_btn_expedition;
    public UnityEngine.UI.Button m_btn_expedition_cancel;
    public UnityEngine.UI.Button m_btn_btl_skip;
    public ButtonInstantiater m_btn_start;

    /// <summary>
    /// Which of the two deck objects is on screen: 0 for m_deck_1, 1 for m_deck_2. ChangeDeck flips
    /// it on each slide.
    /// </summary>
    private int m_current;
    /// <summary>
    /// Index into Player.Instance.Gears of the gear being shown. GetGearIndexOfUid sets it to -1
    /// when the gear is not in the list.
    /// </summary>
    public int m_currentIndex;
    /// <summary>
    /// Reset to 0 by the start button and incremented by battle skip, then stored under the
    /// PlayerPrefs key "m_btlskip".
    /// </summary>
    public int m_btlskip;
    /// <summary>
    /// Slide distance for the next carousel move, either +540 or -540. It starts at 0 until a swipe
    /// or arrow sets it. Its sign also decides on which side ChangeDeck places the incoming deck.
    /// </summary>
    private float m_moveValue;
    /// <summary>
    /// Cleared while a deck slide tween runs, so ChangeDeck ignores further requests until the
    /// tween completes.
    /// </summary>
    private bool m_canSwaip;
    /// <summary>
    /// Deck currently on screen. The gear subscription fills it, and SaveSupportUser reads its
    /// support user.
    /// </summary>
    private Deck m_deck;
    private DB.Master.m_quest m_qt;
    private TGear m_tGear;
    private QuestInfo m_info;
    private List<DB.Master.m_reward> m_rewardList;
    private UnityEngine.UI.Button m_btn_R_Arrow;
    private UnityEngine.UI.Button m_btn_L_Arrow;
    /// <summary>
    /// Holds the subscriptions made in SetGear. Set replaces it and Close disposes it.
    /// </summary>
    private CompositeDisposable m_dispose;

/// <summary>
/// Friend bonus percentage computed each frame in Update and also written to PlayerPrefs.
/// </summary>
public int FriendCountB = 0;
/// <summary>
/// Set to 1 after Update has closed the tutorial popup once, so the close happens only one time per
/// Start.
/// </summary>
public int popf =0;
/// <summary>
/// Mirrors whether the first friend slot of the visible deck holds data (1) or not (0), and is
/// saved to PlayerPrefs every frame.
/// </summary>
public int frg = 0;

    private ExpeditionInfo m_expeditionInfo;

    public const string TXT_EXPEDITION_REGIST = "遠征";
    public const string TXT_EXPEDITION_RETURN = "帰還完了";

    public Sprite m_spExpedition;
    public Sprite m_spExpeditionReturn;
    public Sprite m_spExpeditionShotCut;
[SerializeField]
    public GameObject expedition2;
    public GameObject Bskmsk;
    /// <summary>
    /// Count of cleared missions among the active ones, set by SetMissionAchieved. Battle skip is
    /// enabled only when it equals m_maxMission.
    /// </summary>
    public int m_minMission;
    private int m_maxMission;

    /// <summary>
    /// True when the selected gear's expedition end time has passed, so the expedition button acts
    /// as a return rather than a shortcut.
    /// </summary>
    private bool m_isExpeditionReturn;
    private DB.Master.m_event_tower eventTowerMaster;
    private DB.Master.m_item eveItemId;

    protected int consume_item_quantity = 0;

    protected int consume_item_id = 0;

    /// <summary>
    /// Gate for swipe and arrow gear changes, settable from outside. OnDestroy resets it to true.
    /// </summary>
    public bool _canSwipeGearChange = true;

    /// <summary>
    /// Recreated by every SetQuestDetail call, so subscribers must subscribe again after each Set.
    /// It emits 1 once the start or skip checks pass.
    /// </summary>
    public Subject<int> OnStart { get; set; }
    /// <summary>
    /// Recreated by every SetGear call. Pushing a gear through it updates m_tGear, the visible
    /// deck, m_currentIndex and the expedition and skip buttons.
    /// </summary>
    public Subject<TGear> OnChangeSelfGear { get; set; }
    public System.Action OnClose { get; set; }
    public System.Action OnOpen { get; set; }
    public System.Action OnOpenDone { get; set; }

    /// <summary>
    /// Disposes the subscription container and both subjects, and drops every held reference,
    /// including the shared instance.
    /// </summary>
    private void OnDestroy() {
        i = null;
        m_rect_parent = null;
        m_txt_stage_name = null;
        m_txt_stage_area = null;
        m_txt_stage_msg = null;
        m_txt_clear_time = null;
        m_txt_stage_achievement = null;
        m_txt_stage_reward = null;
        m_txt_stage_cost = null;
        m_mission_infos = null;
        m_deckParent = null;
        m_deck_1 = null;
        m_deck_2 = null;
        m_R_Arrow = null;
        m_L_Arrow = null;
        m_btn_scenario1 = null;
        m_btn_scenario2 = null;
        m_btn_expedition = null;
        m_btn_expedition_cancel = null;
        m_btn_btl_skip = null;
        m_btn_start = null;
        m_deck = null;
        m_qt = null;
        m_tGear = null;
        m_info = null;
        m_rewardList = null;
        m_btn_R_Arrow = null;
        m_btn_L_Arrow = null;
        if (m_dispose != null) {
            m_dispose.Dispose();
            m_dispose = null;
        }
        if (OnStart != null) {
            OnStart.Dispose();
            OnStart = null;
        }
        if (OnChangeSelfGear != null) {
            OnChangeSelfGear.Dispose();
            OnChangeSelfGear = null;
        }
        OnClose = null;
        OnOpen = null;
        OnOpenDone = null;
        ScenarioCamera = null;
        _canSwipeGearChange = true;
        m_spExpedition = null;
        m_spExpeditionReturn = null;
        m_spExpeditionShotCut = null;
    }

    /// <summary>
    /// Registers the shared instance and hides the object until it is opened. Gear changes
    /// requested from inside either deck go straight to ChangeDeck.
    /// </summary>
    public void Start(){
        i = this;
        gameObject.SetActive(false);
        m_deck_1.onChangeGear = num => {
            ChangeDeck(num);
        };
        m_deck_2.onChangeGear = num => {
            ChangeDeck(num);
        };
        popf = 0;
    }

    /// <summary>
    /// Runs every frame while active. During the expedition tutorial it closes the topmost popup
    /// once, as soon as the PlayerPrefs flag "TutExflg" becomes 1. It then refreshes the friend
    /// bonus labels.
    /// </summary>
    public void Update() {
        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition)
        {
            if (popf == 0)
            {
                if (PlayerPrefs.GetInt("TutExflg") == 1)
                {
                    PopUpMan.CloseLast();
                    popf = 1;
                }
            }
        }
        // Relies on m_deck having been assigned by SetGear. The labels depend on whether the first
        // friend slot has data.
        if (m_deck.m_FrcharaRootArry[0]._data == null)
        {
            m_txt_fbns.GetComponent<Text>().text = "選択でステータスが上昇";
            m_txt_fbns2.GetComponent<Text>().text = "選択でステータスが上昇";
            frg = 0;
            PlayerPrefs.SetInt("frg", frg);
            PlayerPrefs.Save();
        }
        else
        {
            //友情ボーナス上昇値取得
            if (PlayerPrefs.GetInt("FriendCount") >= DB.Master.m_system_config.FriendBonusLimitNum)
                FriendCountB = DB.Master.m_system_config.FriendBonusLimitNum;
            else
                FriendCountB = PlayerPrefs.GetInt("FriendCount") + 1;

            //上限値で強調表示
            if (FriendCountB == DB.Master.m_system_config.FriendBonusLimitNum)
            {
                // FriendCountB is FriendCount + 1, capped at the limit. For example, with a limit
                // of 10, a count of 4 gives 5 in plain text. A count of 9, or any count of 10 or
                // more, gives 10, and reaching the cap shows the number in yellow.
                m_txt_fbns.GetComponent<Text>().text = "ステータス <color=yellow>" + FriendCountB + "%</color> UP";
                m_txt_fbns2.GetComponent<Text>().text = "ステータス <color=yellow>" + FriendCountB + "%</color> UP";
            }
            else
            {
                m_txt_fbns.GetComponent<Text>().text = "ステータス " + FriendCountB + " % UP";
                m_txt_fbns2.GetComponent<Text>().text = "ステータス " + FriendCountB + " % UP";
            }
            // These values are rewritten and saved on every frame while a friend is selected.
            frg = 1;
            PlayerPrefs.SetInt("FriendCountB", FriendCountB);
            PlayerPrefs.SetInt("frg", frg);
            PlayerPrefs.Save();
        }


    }


    /// <summary>
    /// Turns the deck container back on each time the popup is enabled, in case it was left
    /// inactive.
    /// </summary>
    public void OnEnable() {
        if (!m_deckParent.gameObject.activeSelf) {
            m_deckParent.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Main entry point, to be called before Open and before each Close. It looks up the arrow
    /// buttons, including inactive ones, and replaces the subscription container. It then fills the
    /// quest details and picks a gear.
    /// </summary>
    public void Set(QuestInfo aQuest_info, TGear aGear = null) {
        m_btn_L_Arrow = m_L_Arrow.transform.GetComponentInChildren<UnityEngine.UI.Button>(true);
        m_btn_R_Arrow = m_R_Arrow.transform.GetComponentInChildren<UnityEngine.UI.Button>(true);

        if (m_dispose != null)
        {
            m_dispose.Dispose();
            m_dispose = null;
        }
        m_dispose = new CompositeDisposable();
        SetQuestDetail(aQuest_info);
        if (aGear != null) {
            SetGear(aGear);
        } else {
            // Without an explicit gear, it uses the first gear recorded for battle (the start
            // button writes it there) and falls back to the player's main gear when that uid is
            // not found.
            aGear = Player.Instance.Gears.Where(x => x.uId == Player.Instance.Battle.BattleGears[0]).FirstOrDefault();
            aGear = (aGear == null) ? Player.Instance._mainGear : aGear;
            SetGear(aGear);
        }

        ShowEventLabel();
    }



    /// <summary>
    /// Hides the home header when a quest select or event tower scene presenter exists. In quest
    /// select it hooks the open animation's completion to that presenter and re-enables both decks'
    /// friend buttons before OnOpen fires.
    /// </summary>
    public void Open() {
        if (QuestSelectScenePresenter.i || EventTowerMapScenePresenter.i)
        {
            CommonUIMan.i.ShowHideHomeHeader(false, null);
        }
        m_rect_parent.gameObject.SetActive(true);
        if (QuestSelectScenePresenter.i != null)
        {
            this.GetComponent<UIScaleTween>()._OnAnimationDone = QuestSelectScenePresenter.i._onQuestInfoPanelOpenDone;

            if (!m_deck_1.btnFrind._button.enabled)
            {
                m_deck_1.btnFrind._button.enabled = true;
            }

            if (!m_deck_2.btnFrind._button.enabled)
            {
                m_deck_2.btnFrind._button.enabled = true;
            }
        }

        if (OnOpen != null) {
            OnOpen();
        }

        ScrollText.textFlag = true;
    }

    /// <summary>
    /// Restores the home header and disposes the subscriptions from Set. Set must run again before
    /// the next Close, since m_dispose is nulled here and is not checked.
    /// </summary>
    public void Close() {
        if (QuestSelectScenePresenter.i || EventTowerMapScenePresenter.i)
        {
            CommonUIMan.i.ShowHideHomeHeader(true);
        }
        m_dispose.Dispose();
        m_dispose = null;

        m_rect_parent.gameObject.SetActive(false);
        if (OnClose != null) {
            OnClose();
        }
    }

    public QuestInfo GetQuestInfo()
    {
        return m_info;
    }

    /// <summary>
    /// Loads the quest master row and collects the rewards of reward group 1 followed by group 2.
    /// The best clear time is stored as seconds under a per-quest key.
    /// </summary>
    public void SetQuestDetail(QuestInfo aQuest_info) {
        OnStart = new Subject<int>();
        m_info = aQuest_info;
        m_qt = MasterBase<DB.Master.m_quest>.Instance.ById(m_info.id);
        m_rewardList = MasterBase<DB.Master.m_reward>.GetAll().Where(x => x.reward_group_id == m_qt.reward_group_id1).ToList();
        m_rewardList.AddRange(MasterBase<DB.Master.m_reward>.GetAll().Where(x => x.reward_group_id == m_qt.reward_group_id2).ToList());
        float num = Player.Instance.GetFloat(VGQuestTPSManager.m_quest_clearTime_key + "_" + m_info.id, 0);
        TimeSpan ts = new TimeSpan(0, 0, (int)num);

        m_txt_stage_name.text = m_qt.name;
        m_txt_stage_area.text = MasterBase<DB.Master.m_area>.Find(x => x.id == m_qt.area_id).name;
        m_txt_stage_msg.text = m_qt.description;
        // Shows only the minute and second components. For example, 125 seconds shows as 02:05,
        // and 3725 seconds also shows as 02:05 because the hour is dropped.
        m_txt_clear_time.text = string.Format("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);
        m_txt_stage_cost.text = m_qt.consume_stamina.ToString();



        // SetMissionAchieved must run before the skip checks below, because they compare the
        // m_minMission and m_maxMission values it computes.
        SetReward();
        SetMissionAchieved();


        // On the event tower map, expedition, skip and scenario buttons are hidden and the skip
        // mask is shown.
        if (SceneMan.i._currentSceneName == "EventTowerMap")
        {
            m_btn_expedition.gameObject.SetActive(false);
            m_btn_expedition_cancel.gameObject.SetActive(false);
            Bskmsk.gameObject.SetActive(true);
            m_btn_btl_skip.gameObject.SetActive(false);
            m_btn_scenario1.gameObject.SetActive(false);
            m_btn_scenario2.gameObject.SetActive(false);
        }
        else { 
            // The expedition row appears only if the facility is enabled. The SetGear subscription
            // skips all expedition button updates while this row is inactive.
            m_objExpeditionBtns.SetActive(Player.Instance.IsFacilityEnable(Def.Enum.FacilityType.ExpeditionControlOffice));
            m_btn_expedition.SetOnClick(_ => {
                OnClickExpedition();
            });
            m_btn_expedition_cancel.SetOnClick(_ => {
                OnClickExpeditionCancel();
            });
            // Battle skip stays locked unless every active mission is cleared. For example, with 2
            // of 3 cleared it is dimmed to half alpha and has no click handler.
            if (m_minMission != m_maxMission)
            {
                m_txt_btl_skip.color = new Color(1.0f,1.0f,1.0f,0.5f);
                m_btl_skip_lock.gameObject.SetActive(true);
                m_txt_btl_skip_lock.gameObject.SetActive(true);
                Bskmsk.gameObject.SetActive(true);
                
            }
            else
            {
                m_txt_btl_skip.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                Bskmsk.gameObject.SetActive(false);
                m_btl_skip_lock.gameObject.SetActive(false);
                m_txt_btl_skip_lock.gameObject.SetActive(false);
                m_btn_btl_skip.SetOnClick(_ => {
                    OnClickBtlSkip();
                });
            }
        }
        // Refuses to start if the gear has no crew or is on an expedition. Otherwise it commits
        // the gear as the only battle gear, resets m_btlskip, saves quest and support selections,
        // and emits OnStart.
        m_btn_start._button.SetOnClick(_ => {
            if (m_tGear._attachCharaCount == 0)
            {
                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("Info", "クルーが搭乗していません。\nクルーを一人以上乗せてください。", "確認", pop => {
                    pop.Close();
                }, null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
            }
            else if (m_tGear.is_expedition)
            {
                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("Info", "このギアは遠征に出撃しています。\n遠征に出撃しているギアはクエストに出撃できません", "確認", pop => {
                    pop.Close();
                }, null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
            }
            else
            {
                Player.Instance.Battle.BattleGears = new ulong[] { m_tGear.uId, 0, 0 };
                m_btlskip = 0;
                // Records the gear's list position under "QuestGear". If the uid is not found, the
                // key is left unchanged.
                for (int Gearnum = 0; Gearnum < Player.Instance.Gears.Count; Gearnum++)
                {
                    if (Player.Instance.Gears[Gearnum].uId == m_tGear.uId)
                    {
                        PlayerPrefs.SetInt("QuestGear", Gearnum);
                    }
                }
                PlayerPrefs.SetInt("m_btlskip", m_btlskip);
                PlayerPrefs.Save();
                SvaeQuestMission();
                SaveSupportUser();
                OnStart.OnNext(1);
            }
        }, false);

        //シナリオの処理
        if (m_qt.event_id == 0)
        {
            // Scenario replay buttons exist only for non-event quests and appear only once the
            // quest is cleared. Returning early leaves them without handlers, which is harmless
            // because this is the last step.
            var isCleared = m_info.is_cleared;
            m_btn_scenario1.gameObject.SetActive(isCleared);
            m_btn_scenario2.gameObject.SetActive(isCleared);

            if (!isCleared) return;

            // ScenarioCamera must be assigned from outside before a click. When the scenario
            // finishes, the callback lowers the camera depth to 0 and hides the back button.
            m_btn_scenario1._button.SetOnClickNoTween(_ => {
                OpeningProduction_TextBox.ShowQuestScenario_(m_qt.id, OpeningProduction_TextBox.QuestScenarioTiming.Before, ScenarioCamera, () => {
                    ScenarioCamera.depth = 0;
                    CommonUIMan.i.ShowBackButton(false);
                });

            }, false);

            m_btn_scenario2._button.SetOnClickNoTween(_ => {
             
                OpeningProduction_TextBox.ShowQuestScenario_(m_qt.id, OpeningProduction_TextBox.QuestScenarioTiming.After, ScenarioCamera, () => {
                    ScenarioCamera.depth = 0;
                    CommonUIMan.i.ShowBackButton(false);
                });

            }, false);
        }
    }

    /// <summary>
    /// Camera used for scenario playback, supplied by the caller and cleared in OnDestroy.
    /// </summary>
    public Camera ScenarioCamera { get; set; }

    /// <summary>
    /// Resets the carousel so deck 1 sits at x 0 and deck 2 one panel (540) to its right, with deck
    /// 1 current. It then subscribes the gear handler, pushes the initial gear, and wires character
    /// taps and, when there is more than one gear, swipes and arrows.
    /// </summary>
    public void SetGear(TGear aGear) {
        if (aGear == null) {
            aGear = Player.Instance._mainGear;
        }

        OnChangeSelfGear = new Subject<TGear>();
        m_deckParent.SetLocalPositionX(0);
        m_current = 0;
        m_currentIndex = 0;
        m_deck_1.transform.SetLocalPositionX(0);
        m_deck_2.transform.SetLocalPositionX(540);
        m_canSwaip = true;
        m_deck = m_deck_1;
        // m_tGear is assigned first so every later handler (start, skip, expedition) acts on the
        // gear now shown.
        OnChangeSelfGear.Subscribe(gear => {
            m_tGear = gear;
            m_deck.Set(gear);
            m_currentIndex = GetGearIndexOfUid(gear.uId);

            if (!m_objExpeditionBtns.activeSelf)
            {
                return;
            }

            bool enable = true;
            string txt = TXT_EXPEDITION_REGIST;
            Sprite sprite = m_spExpedition;
            // The expedition entry for this gear decides the button mode. Once the end time is
            // before server time, the button becomes a return. While the expedition is still
            // running, the button narrows to 315, the second button appears, the label is hidden,
            // and the cancel button shows.
            if (gear.is_expedition) {
                m_expeditionInfo = Player.Instance.ExpeditionInfos.Where(x => x.gear.uId == gear.uId).FirstOrDefault();
                if (m_expeditionInfo.time < GameApiBase.NowServerTimeDateTime)
                {
                    txt = TXT_EXPEDITION_RETURN;
                    sprite = m_spExpeditionReturn;
                    m_isExpeditionReturn = true;
                }
                else
                {
                    m_btn_expedition.GetComponent<RectTransform>().sizeDelta = new Vector2(315, 120);
                    expedition2.gameObject.SetActive(true);
                    sprite = m_spExpeditionShotCut;
                    m_isExpeditionReturn = false;
                    enable = false;
                }
            }

            var expeRegText = m_btn_expedition.GetComponentInChildren<Text>(true);
            expeRegText.text = txt;
            expeRegText.gameObject.SetActive(enable);
            // Outside the event tower map, the cancel button is visible exactly when the label is
            // hidden, meaning a running expedition.
            if (SceneMan.i._currentSceneName != "EventTowerMap")
            {
                m_btn_expedition_cancel.gameObject.SetActive(!enable);
            }


            expedition2.gameObject.SetActive(!enable);
            // An idle gear or a finished expedition gets the full 650 width.
            if (enable)
                m_btn_expedition.GetComponent<RectTransform>().sizeDelta = new Vector2(650, 120);

            if (SceneMan.i._currentSceneName != "EventTowerMap")
            {
                var result = true;
                // Expedition is allowed for cleared non-raid quests, or whenever the gear is
                // already on an expedition so it can still be returned or sped up. For example, an
                // uncleared quest with an idle gear gives false.
                if (!m_info.is_cleared || m_qt.is_raid)
                {
                    if (!gear.is_expedition)
                    {
                        result = false;
                    }
                }
                m_btn_expedition.interactable = result;
                // Skip also requires every active mission to be cleared, regardless of the
                // expedition result.
                if (m_minMission != m_maxMission)
                {
                    m_btn_btl_skip.interactable = false;
                }
                else
                {
                    m_btn_btl_skip.interactable = result;
                }
                
                // When disabled, the lock markers are hidden and both labels are dimmed to half
                // alpha.
                if (!result)
                {
                    m_btl_skip_lock.gameObject.SetActive(false);
                    m_txt_btl_skip_lock.gameObject.SetActive(false);
                    m_txt_btl_skip.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                    m_txt_expedition.color = new Color(1.0f, 1.0f, 1.0f, 0.5f);
                }
                if (result)
                {
                    m_txt_expedition.color = new Color(1.0f, 1.0f, 1.0f, 1.0f);
                }
            }
        }).AddTo(m_dispose).AddTo(this);
        // Pushes the starting gear at once so the deck and buttons are drawn before any swipe.
        OnChangeSelfGear.OnNext(aGear);

        // Tapping a crew member disables the start button and hides the active scene presenter,
        // preferring the event tower one when it exists.
        m_deck_1.OnClickChara.Subscribe(x => {
            m_btn_start.enabled = false;
            if(EventTowerMapScenePresenter.i)
                EventTowerMapScenePresenter.i.gameObject.SetActive(false);
            else
                QuestSelectScenePresenter.i.gameObject.SetActive(false);
        }).AddTo(m_dispose).AddTo(this);
        m_deck_2.OnClickChara.Subscribe(x => {
            m_btn_start.enabled = false;
            if (EventTowerMapScenePresenter.i)
                EventTowerMapScenePresenter.i.gameObject.SetActive(false);
            else
                QuestSelectScenePresenter.i.gameObject.SetActive(false);
        }).AddTo(m_dispose).AddTo(this);

        int maxGear = Player.Instance.Gears.Count;

        // With one gear or none there is nothing to cycle through, so the arrows are hidden and
        // the swipe handlers are never wired.
        if (maxGear <= 1) {
            m_btn_L_Arrow.gameObject.SetActive(false);
            m_btn_R_Arrow.gameObject.SetActive(false);
            return;
        }

        // Every button in both decks listens for swipe gestures, so a swipe starting on any of
        // them changes the gear.
        List<UnityEngine.UI.Button> children = m_deck_1.GetComponentsInChildren<UnityEngine.UI.Button>().ToList();
        children.AddRange(m_deck_2.GetComponentsInChildren<UnityEngine.UI.Button>().ToList());
        for (int i = 0; i < children.Count; i++) {
            children[i].OnClickAsObservableEx().Subscribe(info => {
                if (info.EventType == ButtonEventType.LeftSwipe && _canSwipeGearChange) {
                    // A left swipe slides decks left by 540 and moves to the next gear, wrapping
                    // around. For example, with 3 gears, index 2 goes to 0. Gear count is re-read
                    // on each swipe in case the list changed.
                    m_moveValue = -540;
                    maxGear = Player.Instance.Gears.Count;
                    int nextIndex = (m_currentIndex + 1) % maxGear;
                    ChangeDeck(nextIndex);
                }
                if (info.EventType == ButtonEventType.RightSwipe && _canSwipeGearChange) {
                    m_moveValue = 540;
                    maxGear = Player.Instance.Gears.Count;
                    // In C#, % keeps the sign, so with 3 gears (0 - 1) % 3 is -1, which is
                    // corrected to the last index, 2.
                    int nextIndex = (m_currentIndex - 1) % maxGear;
                    if (nextIndex < 0) {
                        nextIndex = maxGear - 1;
                    }
                    ChangeDeck(nextIndex);
                }
            });
        }
        // The left arrow behaves like a right swipe: slide right and go to the previous gear with
        // wrap.
        m_btn_L_Arrow.SetOnClickNoTween(_ => {
            if (_canSwipeGearChange) {
                m_moveValue = 540;
                maxGear = Player.Instance.Gears.Count;
                int nextIndex = (m_currentIndex - 1) % maxGear;
                if (nextIndex < 0) {
                    nextIndex = maxGear - 1;
                }
                ChangeDeck(nextIndex);
            }
        }, false);
        // The right arrow behaves like a left swipe: slide left and go to the next gear with wrap.
        m_btn_R_Arrow.SetOnClickNoTween(_ => {
            if (_canSwipeGearChange) {
                m_moveValue = -540;
                maxGear = Player.Instance.Gears.Count;
                int nextIndex = (m_currentIndex + 1) % maxGear;
                ChangeDeck(nextIndex);
            }
        }, false);
    }

    /// <summary>
    /// Ignores requests for the gear already shown, or any request made while a slide is running.
    /// It places the hidden deck one slide away from the visible one, makes it current, fills it
    /// through OnChangeSelfGear, then tweens the container by m_moveValue over 0.3 s. The optional
    /// action runs after the tween ends.
    /// </summary>
    public void ChangeDeck(int n, System.Action action = null) {
        if (Player.Instance.Gears.Count == 1){
            m_btn_L_Arrow.gameObject.SetActive(false);
            m_btn_R_Arrow.gameObject.SetActive(false);
        }
        if (m_currentIndex == n || !m_canSwaip) {
            return;
        }
        m_canSwaip = false;
        if (m_current == 0) {
            // For example, deck 1 at 0 with m_moveValue -540 puts deck 2 at 540. The container
            // then moves -540, bringing deck 2 to where deck 1 was on screen. With m_moveValue
            // still 0, the new deck lands on top of the old one and nothing moves.
            float x = m_deck_1.transform.localPosition.x - m_moveValue;
            m_deck_2.transform.SetLocalPositionX(x);
            // The current deck is switched before OnNext so that the subscription fills the
            // incoming deck rather than the outgoing one.
            m_deck = m_deck_2;
            m_current = 1;
        } else if (m_current == 1) {
            float x = m_deck_2.transform.localPosition.x - m_moveValue;
            m_deck_1.transform.SetLocalPositionX(x);
            m_deck = m_deck_1;
            m_current = 0;
        }
        TGear nextGear = Player.Instance.Gears[n];
        OnChangeSelfGear.OnNext(nextGear);
        // SetRelative makes the tween add m_moveValue to the current x instead of moving to an
        // absolute position.
        m_deckParent.DOLocalMoveX(m_moveValue, 0.3f).SetRelative().
        OnComplete(() => {
            // The slide lock is released only here, so a quick double swipe produces one change.
            m_currentIndex = n;
            m_canSwaip = true;
            if (action != null) {
                action();
            }
        });
    }

    /// <summary>
    /// Linear search of the player's gear list by uid. Returns -1 when the uid is absent.
    /// </summary>
    public int GetGearIndexOfUid(UInt64 uid) {
        for (int i = 0; i < Player.Instance.Gears.Count; i++) {
            if (Player.Instance.Gears[i].uId == uid) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Counts active missions (id &gt; 0) and cleared ones, and shows a row for each active
    /// mission. m_mission_infos needs at least as many entries as the quest has missions.
    /// </summary>
    public void SetMissionAchieved() {
        m_maxMission = 0;
        m_minMission = 0;
        DB.Master.m_quest_mission[] missions = m_qt._missions;
        DB.Master.m_quest_mission mission = null;
        bool result = false;
        bool active = false;
        for (int i = 0; i < missions.Length; i++) {
            active = missions[i].id > 0;
            m_mission_infos[i].gameObject.SetActive(active);
            if (!active) { continue; }
        mission = missions[i];
        result = m_info.GetMissionClearAtIndex(i);
        m_mission_infos[i].Set(i + 1, mission, result);
        m_maxMission += 1;
        // Increments the cleared count only when the mission at this index is cleared.
        m_minMission = result ? ++m_minMission : m_minMission;

        // The first three indices save their description and the running cleared count so far, not
        // a per-mission flag. For example, results true, false, true store 1, 1 and 2.
        switch (i)
        {
            case 0:
                PlayerPrefs.SetString("missons1", missions[i].description);
                PlayerPrefs.SetInt("missons1flg", m_minMission);
                break;
            case 1:
                PlayerPrefs.SetString("missons2", missions[i].description);
                PlayerPrefs.SetInt("missons2flg", m_minMission);
                break;
            case 2:
                PlayerPrefs.SetString("missons3", missions[i].description);
                PlayerPrefs.SetInt("missons3flg", m_minMission);
                break;
        }

        // Saved on each active mission iteration.
        PlayerPrefs.Save();


    }
        // Shows cleared over active, such as 2/3.
        m_txt_stage_achievement.text = "進捗　" + m_minMission + "/" + m_maxMission;
    }

    /// <summary>
    /// Clears every reward label, then fills them ten rewards per label using i / 10. For example,
    /// 13 rewards put 10 lines in label 0 and 3 in label 1. A null name still adds an empty line,
    /// because concatenating null in C# yields an empty string.
    /// </summary>
    public void SetReward() {
        for (int i = 0; i < m_txt_stage_reward.Length; i++) {
            m_txt_stage_reward[i].text = string.Empty;
        }
        for (int i = 0; i < m_rewardList.Count; i++) {
            Text targetText = m_txt_stage_reward[i / 10];
            targetText.text += GetRewardText(m_rewardList[i]) + "\n";
        }
    }

    public void ShowEventLabel() {
        DB.Master.m_reward rew = MasterBase<DB.Master.m_reward>.FindIgnoreNull(x => x.reward_group_id == m_qt.reward_group_id2);
    }

    /// <summary>
    /// Maps a reward to a display name by possession type. Money uses possession_id 0 for one
    /// currency name and any other id for the other. Missing master rows and unlisted types return
    /// null.
    /// </summary>
    public string GetRewardText(DB.Master.m_reward aReward) {
        int id = aReward.possession_id;
        switch ((Def.Enum.PossessionType)aReward.possession_type) {
            case Def.Enum.PossessionType.Money:
                return id == 0 ? "ゴールド" : "神光石";
            case Def.Enum.PossessionType.Item:
                DB.Master.m_item item = MasterBase<DB.Master.m_item>.Find(x => x.id == id);
                return item == null ? null : item.name;
            case Def.Enum.PossessionType.Material:
                DB.Master.m_material material = MasterBase<DB.Master.m_material>.Find(x => x.id == id);
                return material == null ? null : material.name;
            case Def.Enum.PossessionType.GearParts:
                DB.Master.m_gear_parts parts = MasterBase<DB.Master.m_gear_parts>.Find(x => x.id == id);
                return parts == null ? null : parts._fullName2Line;
            case Def.Enum.PossessionType.Character:
                DB.Master.m_character chara = MasterBase<DB.Master.m_character>.Find(x => x.id == id);
                return chara == null ? null : chara.name;
            case Def.Enum.PossessionType.EventPoint:
                DB.Master.m_event_point eventPoint = MasterBase<DB.Master.m_event_point>.Find(x => x.id == id);
                return eventPoint == null ? null : eventPoint.name;
            default:
                break;
        }
        return null;
    }

    /// <summary>
    /// During the expedition tutorial, only guidance bubbles and confirmations are shown, with no
    /// server call. The second dialog's second button flags the tutorial step and opens the
    /// expedition control scene. Otherwise, after IsCanExpedition passes and the player confirms,
    /// the expedition is registered on the server, and on failure the dialog closes.
    /// </summary>
    public void OnClickExpedition() {
        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition)
        {
            if (IsCanExpedition()) {
                // Positions the guidance bubble's finger 120 right and 120 down from its default.
                Only("出撃を押して。", 120, -120,() => {
                        });
                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "このギアを遠征に出撃させますか？", "出撃", _pop => {
                    
                    Only("出撃したね！\n管理局へ行きましょう！", -120, -130, () => {
                    });
                    
                    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "遠征に出撃しました！", "OK", p => {
                    }, "遠征管理局へ", p => 
                    {
                        TutorialMan._expeditionSecondBool = true;
                        PopUpMan.CloseAll();
                        SceneMan.Push("ExpeditionControl");
                    }, false, PopUpMan.ConfirmationPopupSize.SMALL);
                }, "キャンセル", _pop => { }, false, PopUpMan.ConfirmationPopupSize.SMALL);
            }
        }
        else { 
            if (IsCanExpedition()) {
                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "このギアを遠征に出撃させますか？", "出撃", _pop => {
                    GameApi.ExpeditionRegist(m_qt.id, m_tGear.uId, () => {
                        UnityEngine.Debug.Log("===================== 遠征出撃 =====================");
                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "遠征に出撃しました！", "OK", p => {
                            // Needs the quest select presenter, since map points are refreshed
                            // from it. The event tower map hides this button, so that scene never
                            // reaches here.
                            var labels = QuestSelectScenePresenter.i.GetComponentsInChildren<MapPoint>();
                            for (var i = 0; i < labels.Length; i++)
                            {
                                labels[i].SetExpeditionLabel();
                            }

                            //ギアの状態を変更してコールバック
                            var gear = Player.Instance.Gears.Find(x => x.uId == m_tGear.uId);
                            // Re-emits the gear taken fresh from the player's list so the buttons
                            // pick up its new expedition state, then narrows the button to the
                            // running-expedition layout.
                            OnChangeSelfGear.OnNext(gear);
                            PopUpMan.CloseAll();
                            m_btn_expedition.GetComponent<RectTransform>().sizeDelta = new Vector2(315, 120);
                            expedition2.gameObject.SetActive(true);
                        },
                            "遠征管理局へ", p => {
                                PopUpMan.CloseAll();
                                SceneMan.Push("ExpeditionControl");
                            }, false, PopUpMan.ConfirmationPopupSize.SMALL);
                    }, e => {
                        _pop.Close();
                    });
                }, "キャンセル", _pop => {
                    _pop.Close();
                }, false, PopUpMan.ConfirmationPopupSize.SMALL);
            }
        }
    }



    /// <summary>
    /// Confirms, then cancels on the server using m_expeditionInfo, which the gear subscription
    /// fills while the gear is on an expedition. On success, it refreshes map labels, re-emits the
    /// gear and widens the button back to 650.
    /// </summary>
    public void OnClickExpeditionCancel()
    {
        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "この遠征に中断させますか？", "中断", 
            _pop => {
                GameApi.ExpeditionCancel(m_expeditionInfo.uid, () => {
                    UnityEngine.Debug.Log("===================== 遠征中断 =====================");
                    SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "遠征を中断しました", "OK", p => {
                        var labels = QuestSelectScenePresenter.i.GetComponentsInChildren<MapPoint>();
                        for (var i = 0; i < labels.Length; i++)
                        {
                            labels[i].SetExpeditionLabel();
                        }
            
                        //ギアの状態を変更してコールバック
                        var gear = Player.Instance.Gears.Find(x => x.uId == m_tGear.uId);
                        OnChangeSelfGear.OnNext(gear);
                        PopUpMan.CloseAll();
                        m_btn_expedition.GetComponent<RectTransform>().sizeDelta = new Vector2(650, 120);
                        expedition2.gameObject.SetActive(false);
                    }, null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
                }, null);
            }, "キャンセル", _pop => {
                    _pop.Close();
            }, false, PopUpMan.ConfirmationPopupSize.SMALL);
    }

    /// <summary>
    /// Runs the same crew and expedition checks as the start button. It differs in incrementing
    /// m_btlskip instead of resetting it, so later code can tell a skip from a normal start. Only
    /// wired when all active missions are cleared.
    /// </summary>
    public void OnClickBtlSkip()
    {
        if (m_tGear._attachCharaCount == 0)
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("Info", "クルーが搭乗していません。\nクルーを一人以上乗せてください。", "確認", pop => {
                pop.Close();
            }, null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
        }
        else if (m_tGear.is_expedition)
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("Info", "このギアは遠征に出撃しています。\n遠征に出撃しているギアはクエストに出撃できません", "確認", pop => {
                pop.Close();
            }, null, null, false, PopUpMan.ConfirmationPopupSize.SMALL);
        }
        else
        {
            Player.Instance.Battle.BattleGears = new ulong[] { m_tGear.uId, 0, 0 };
            m_btlskip += 1;
            PlayerPrefs.SetInt("m_btlskip", m_btlskip);
            PlayerPrefs.Save();
            SvaeQuestMission();
            SaveSupportUser();
            OnStart.OnNext(1);
        }
    }

    /// <summary>
    /// Returns true only for a non-main gear that is not on an expedition, has crew, and has enough
    /// stamina for the quest. Every false path shows a dialog or acts. A finished expedition is
    /// returned on the server and the result scene is pushed. A running one offers a paid shortcut,
    /// or the store when the player has no stones.
    /// </summary>
    public bool IsCanExpedition() {
        if (m_tGear._isMainGear)
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "メインギアは、遠征任務に出撃させる事ができません！", "編成へ", p => {
                // Opens the garage at this gear's index. Choosing a gear there rebuilds the
                // carousel with it and slides to its index.
                SingletonBehaviour<PopUpMan>.i.GearGaragePop(GetGearIndex(m_tGear))._onChangeGear = gear => {
                    SetGear(gear);
                    ChangeDeck(GetGearIndex(m_tGear));
                };
                p.Close();
            }, "とじる", p => {
                p.Close();
            }, false, PopUpMan.ConfirmationPopupSize.SMALL);
            return false;
        }
        else if (m_tGear.is_expedition)
        {
            if (m_isExpeditionReturn)
            {
                // The server result is tagged as an expedition result and sent with the gear and
                // quest to the result scene. The gear is marked as no longer on expedition.
                GameApi.ExpeditionRetrun(m_expeditionInfo.uid, d => 
                    {
                        UnityEngine.Debug.Log("===================== 遠征完了 =====================");
                        m_expeditionInfo.gear.is_expedition = false;
                        Player.Instance.Battle.SelectedQuestId = m_info.id;
                        Player.Instance.Battle.CurrentExpeditionInfo = m_expeditionInfo;
                        d.resultType = BattleResultData.BattleResultType.expedition;
                        d.gear = m_expeditionInfo.gear;
                        d.quest = m_expeditionInfo.quest;
                        SceneMan.Push("QuestBattleResult", d);
                    });
                return false;
            }

            else if (Player.Instance.Stone.Value > 0) {
                // The shortcut costs one stone and is offered only while the stone count is above
                // 0.
                string text = string.Format("{0}を１個消費して遠征を即時達成させますか？", "神光石");
                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", text, "消費する", p => {
                    p.Close();
                    GameApi.ExpeditionShortcut(m_expeditionInfo.uid, d =>
                    {
                        UnityEngine.Debug.Log("===================== 即時達成 =====================");
                        m_expeditionInfo.gear.is_expedition = false;
                        Player.Instance.Battle.SelectedQuestId = m_info.id;
                        Player.Instance.Battle.CurrentExpeditionInfo = m_expeditionInfo;
                        d.resultType = BattleResultData.BattleResultType.expedition;
                        d.gear = m_expeditionInfo.gear;
                        d.quest = m_expeditionInfo.quest;
                        SceneMan.Push("QuestBattleResult", d);
                    });
                }, "キャンセル", p => {
                    p.Close();
                }, false, PopUpMan.ConfirmationPopupSize.SMALL);
            }
            else {
                string text = string.Format("{0}が足りません！\n{0}購入ページに行きますか？", "神光石");
                SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", text, "はい", p => {
                    SingletonBehaviour<PopUpMan>.i.ShowExchangeStore();
                    p.Close();
                }, "キャンセル", p => {
                    p.Close();
                }, false, PopUpMan.ConfirmationPopupSize.SMALL);
            }
            return false;
        }
        else if (m_tGear._attachCharaCount == 0)
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認", "このギアには、クルーが搭乗していません。", "編成へ", p => {
                SingletonBehaviour<PopUpMan>.i.GearGaragePop(GetGearIndex(m_tGear))._onChangeGear = gear => {
                    SetGear(gear);
                    ChangeDeck(GetGearIndex(m_tGear));
                };
                p.Close();
            }, "とじる", p => {
                p.Close();
            }, false, PopUpMan.ConfirmationPopupSize.SMALL);
            return false;
        }
        else if (Player.Instance.Stamina.Value < m_qt.consume_stamina)
        {
            // Not enough stamina opens the recovery popup instead.
            SingletonBehaviour<PopUpMan>.i.UseRecovery(true, true);
            return false;
        }
        else
        {
            return true;
        }
    }

    /// <summary>
    /// Copies the support user chosen in the visible deck into the battle settings.
    /// </summary>
    public void SaveSupportUser() {
        Player.Instance.Battle.SelectSupportUser = m_deck.supportUser;
    }

    /// <summary>
    /// Stores the current quest info as the selected quest for battle.
    /// </summary>
    public void SvaeQuestMission() {
        Player.Instance.Battle.SelectQuestInfo = m_info;
    }

    /// <summary>
    /// Adds the tutorial mask component to _root on first use and reuses it afterwards. It shows
    /// the given speech text with a downward finger offset by x and y, and runs the callback when
    /// the mask completes.
    /// </summary>
    public void Only(string serif, int x, int y, System.Action callback)
    {
        if (_serifMask == null) _serifMask = _root.gameObject.AddComponent<TutorialButtonMaskSwitch>();
        _serifMask.Set(TutorialFinger.Direction.Down, TutorialFinger.Direction.Down, true, serif);
        _serifMask.m_fingerPosOffset = new Vector2(x, y);
        _serifMask.m_isOverlay = true;
        _serifMask.m_isNextButton = true;
        _serifMask.fukidashiText = serif;
        _serifMask.MaskOn(() => {
            if (callback != null)
                callback();
        }, true);
    }

    TutorialButtonMaskSwitch _serifMask;

    public DB.Master.m_quest GetQuest(){
        return m_qt;
    }

    /// <summary>
    /// Position of this gear object in the player's list, falling back to 0 when the gear is not
    /// found so the garage still opens at a valid index.
    /// </summary>
    private int GetGearIndex(TGear gear){
        var index = Player.Instance.Gears.IndexOf(gear);
        if(index == -1){
            index = 0;
        }
        return index;
    }

    public TGear GetGear()
    {
        return m_tGear;
    }
}
