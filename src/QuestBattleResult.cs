/*
 * Runs the post-battle result screen as a numbered sequence driven by the Phase reactive property:
 * header (0), gear and parts growth (1), battle summary (2), first-clear bonus (3),
 * mission-complete bonus (4), raid result (5) and exit (6). Init must run first; it wires the OK
 * button to advance Phase and subscribes a handler that dispatches each value. A phase with
 * nothing to show sets Phase forward itself, which re-enters the handler at once. ShowGear chains
 * the seven part slots through a second counter, comparing before and after snapshots built by
 * NowPartsInfo. ExitResult offers a friend request for the support user, then picks the next scene
 * from the result type, tutorial state and any newly opened area.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using DB;
using DB.Master;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

/// <summary>
/// クエストリザルト
/// </summary>
public partial class QuestBattleResult : MonoBehaviour {

	#region Field
    #region static
    //演出後の加算ステータスカラー
	private const string AFTER_STATUS_COLORCODE = "00FF0CFF";
    #endregion

    #region public
    //上
    [Header("UIの親")]
	public RectTransform		result;
    [Header("ヘッダー")]
    public GameObject           goClearTimer;
	public RectTransform		rectBattleEnd;
    public Text                 txtHeaderTime;

    [Header("ギア&パーツ")]
    public RectTransform		rectGear;
	public Image				imgGear;
	public Text					gearName;
	public Text[]				gearStatus;
	public ResultParts[]		resultParts;

    [Header("ユーザー&報酬")]
    public ResultLast			resultLast;
	public ResultBonus			resultBonus;

    [Header("レイド")]
    public ResultRaid           resulttRaid;

    [Header("シナリオ表示用カメラ")]
    public Camera m_camera;

    [Header("新記録演出用オブジェクト")]
	public GameObject			objNewRecord_anim;

    [Header("演出スキップ用ボタン")]
    public Button               skipBtn;

    [Header("チュートリアル用")]
	public Image[]				FingerImage;
	public TutorialButtonMaskSwitch[] r_switch;

    [Header("終了ボタン")]
	public Button				btnOK;
	[Header("勝利/敗北プレハブ")]
	public GameObject			winAnimPrefab;
	public GameObject			loseAnimPrefab;

    [Header("ブラースクリプト")]
    public StaticBluredScreen bluredScreen;
    #endregion

    #region private
    /// <summary>
    /// Countdown in seconds for the current tutorial step; shared by TutorialResult,
    /// TutorialExpditionResult and the advance callback they install.
    /// </summary>
    private float               timer;
    /// <summary>
    /// Index of the current tutorial step in the running event list; shared with the same callbacks
    /// as timer.
    /// </summary>
    private int                 r;
    /// <summary>
    /// Set by the skip button and read in ShowGear so that unchanged parts finish their sequences
    /// at once; cleared when all seven parts are done.
    /// </summary>
    private bool                isSkip;
    private Animation           animNewRecord;
    private BattleResultData    resultData;
    private VGQuestTutorial		tutorialEvents;
    /// <summary>
    /// Running per-status totals over the seven parts, one entry per gearStatus label; ShowGear
    /// fills it with the before sums and adds each part's gain as its animation finishes.
    /// </summary>
    private float[]             updateStatus;
	#endregion
	#endregion

	#region Property
	/// <summary>
	/// Current step of the result sequence. Init creates it at -1, which matches no case, so
	/// nothing plays until it is set to 0; each later value is dispatched by the subscription made
	/// in Init.
	/// </summary>
	public ReactiveProperty<int> Phase { get; set; }
	#endregion

	#region Method
	private void OnDestroy()
	{
		// Releases references to scene objects and sprites when the component is destroyed;
		// tutorialEvents is created in Init, so this expects Init to have run.
		Phase = null;
		btnOK = null;
		rectBattleEnd = null;
        txtHeaderTime = null;
        goClearTimer = null;
		rectGear = null;
		resultParts = null;
		if (imgGear) {
			imgGear.sprite = null;
			imgGear = null;
		}
		resultLast = null;
		resultBonus = null;
		gearName = null;
		r_switch = null;
		if (FingerImage != null) {
			for (int i = 0; i < FingerImage.Length; i++) {
				FingerImage [i].sprite = null;
				FingerImage [i] = null;
			}
			FingerImage = null;
		}
		tutorialEvents.Dispose ();
		objNewRecord_anim = null;
		animNewRecord = null;
	}

	/// <summary>
	/// 初期化.
	/// </summary>
	public void Init(BattleResultData data)
	{
        // Kept for the whole sequence; every phase and ExitResult read their data from this
        // object.
        resultData = data;
		result.gameObject.SetActive (false);

		tutorialEvents = new VGQuestTutorial ();
		// A fresh property per Init; the subscription below is tied to this component's lifetime
		// through AddTo(this).
		Phase = new ReactiveProperty<int>(-1);
		animNewRecord = objNewRecord_anim.GetComponent<Animation> ();
		winAnimPrefab.SetActive (false);
		loseAnimPrefab.SetActive (false);
        resultLast.gameObject.SetActive (false);
        resulttRaid.gameObject.SetActive (false);

		//ギアステータス横位置指定
		rectGear.localPosition = new Vector3(rectGear.sizeDelta.x, 0f, 0f);

		//ボタン無効化
        btnOK.gameObject.SetActive (false);
        btnOK.SetOnClick (null, (obj) =>
		{
            // Each OK press advances exactly one phase; after the increment, phases 1 and 2 show
            // the skip button again, while 3 and later leave it hidden.
            Phase.Value++;
            //スキップ表示
            if(Phase.Value < 3){
                skipBtn.gameObject.SetActive (true);
            }
        });

        // Must run before the sequence starts so the skip button is either disabled for the
        // tutorial or has its handler installed.
        SetSkipBtn ();

		//演出
		Phase.Subscribe(_phase =>
		{
			switch(_phase)
			{
			// Phase 0 is never set here, so the sequence starts only when another caller sets
			// Phase to 0.
			case 0:
                //ヘッダー再生
                ShowHeader();
				break;
			case 1:
                //ギア画面
                ShowGear();
				break;
			case 2:
                //かんたん戦闘結果
                rectGear.gameObject.SetActive (false);
                resultLast.gameObject.SetActive (true);
                ShowResultLast ();
				break;
			case 3:
                //初回クリア
                if (resultData.FirstClearStone > 0)
                {
                    resultBonus.gameObject.SetActive (true);
                    resultBonus.SetFirstClear(resultData);
                }
                else
                {
                    // With no first-clear reward, the phase moves on directly; because
                    // ReactiveProperty notifies synchronously, case 4 runs before this assignment
                    // returns.
                    Phase.Value = 4;
                }
				break;
			case 4:
                //ミッションコンプリート
                if (resultData.MissionFullClearStone > 0)
                {
                    // Turning the bonus object off and back on makes Unity raise OnDisable and
                    // OnEnable again, so it re-enters for the full-clear display after showing the
                    // first clear.
                    resultBonus.gameObject.SetActive (false);
                    resultBonus.gameObject.SetActive (true);
                    resultBonus.SetFullClear (resultData);
                }
                else
                {
                    // No mission reward: fall through to the raid check in the same call chain,
                    // e.g. a quest with neither bonus goes 3 → 4 → 5 → 6 in one OK press.
                    Phase.Value = 5;
                }
				break;

            case 5:
                // Only raid results have raidresult set; everything else goes straight to phase 6
                // and leaves the result screen.
                if(resultData.raidresult != null){
                    resultLast.gameObject.SetActive (false);
                    ShowResultRaid ();
                }else{
          		    Phase.Value = 6;
                }
                break;
            case 6:
                resultBonus.gameObject.SetActive (false);
                ExitResult ();
                break;
            }
		}).AddTo(this);
	}

    /// <summary>
    /// 終了.
    /// </summary>
    public void ExitResult()
    {
        //ボタン
        skipBtn.gameObject.SetActive(false);

        //サウンド
        AudioSource audioSource = null;
        // Looks up the result jingle by its enum name; the source is deleted only after the fade
        // finishes, and nothing is done if it is not playing.
        audioSource = SingletonBehaviour<SoundMan>.i.GetAudioSource(SoundMan.SeType.Jingle_QuestResult.ToString());
        if (audioSource != null)
        {
            SingletonBehaviour<SoundMan>.i.FadeOutSe(audioSource, delegate {
                SingletonBehaviour<SoundMan>.i.DeleteAudioSource(audioSource);
            });
        }

        //サポートユーザー確認
        CheckSupportUser(delegate
        {
            // A raid helper may have come from an area the player has not cleared; if no cleared
            // quest belongs to the selected area, selection falls back to area 1.
            if (VGQuestTPSManager.battleType == VGQuestTPSManager.BattleType.raid_helper)
            {
                var clearQuests = from x in MasterBase<m_quest>.GetAll(false) where Player.Instance.ClearQuests.Contains(x.id) select x;
                if (!clearQuests.Any(x => x.area_id == Player.Instance.Battle.SelectedAreaId)) Player.Instance.Battle.SelectedAreaId = 1;
            }

            switch (resultData.resultType)
            {
                //遠征
                case BattleResultData.BattleResultType.expedition:
                    GvGInfo.CheckGvgSrtart(delegate {
                        SceneMan.Pop(true, true, "expedition", false);
                    });
                    break;
                //レイド敗北時
                case BattleResultData.BattleResultType.raid_lose:
                    GvGInfo.CheckGvgSrtart(delegate {
                        // If the raid's time is still later than the server clock, the player
                        // returns to the raid info page; otherwise to the plain quest select.
                        if (resultData.raidresult.raidData.time > GameApiBase.NowServerTimeDateTime) {
                            SceneMan.Push("QuestSelect", "raidinfo", true, true);
                        }else {
                            SceneMan.Push("QuestSelect", null, true, true);
                        }
                    });
                    break;
                default:
                    // Normal and won-raid results first play any scenario set to follow this
                    // quest, then route through the tutorials and the area check.
                    OpeningProduction_TextBox.ShowQuestScenario(resultData.quest.id, OpeningProduction_TextBox.QuestScenarioTiming.After, this.m_camera, () =>
                    {
                        if (TutorialMan.CheckTutorial())
                        {
                            TutorialMan.NextTutorial();
                        }
                        else
                        {
                            //個別チュートリアル
                            TutorialMan.IndividualTutorialAction(() =>
                            {
                                // IsCheckNewArea also records a newly opened area in
                                // NewOpenAreaIds, so it runs even when the quest is an event quest
                                // and the destination does not depend on its answer.
                                if (IsCheckNewArea())
                                {
                                    if (resultData.quest.event_id != 0) {
                                        GvGInfo.CheckGvgSrtart(() => SceneMan.Push("EventTowerMap", resultData.quest.event_id, true, true));
                                    } else {
                                        // A newly opened area sends the player to the quest map so
                                        // it can be seen; otherwise they return to quest select.
                                        GvGInfo.CheckGvgSrtart(() => SceneMan.Push("QuestMap", null, true, true));
                                    }
                                }else{
                                    if (resultData.quest.event_id != 0) {
                                        GvGInfo.CheckGvgSrtart(() => SceneMan.Push("EventTowerMap", resultData.quest.event_id, true, true));
                                    } else {
                                        GvGInfo.CheckGvgSrtart(() => SceneMan.Push("QuestSelect", null, true, true));
                                    }
                                }
                            });
                        }
                    });
                    break;
            }
        });
    }

    /// <summary>
    /// Plays the header and moves the sequence on by result type; every branch sets Phase, so the
    /// header phase never waits for the OK button.
    /// </summary>
    public void ShowHeader()
	{
		result.gameObject.SetActive (true);

		//サウンド
		SingletonBehaviour<SoundMan>.i.PlaySe(SoundMan.SeType.ProductionCommon_PopUpStringHeavy, false);

		//「かんたん戦闘」ならスキップ
		if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition)
		{
            // During the expedition tutorial the clear time is hidden and the header is skipped
            // regardless of result type.
            goClearTimer.SetActive (false);
			Phase.Value = 1;
		}
		else
		{
			//クエストタイプごとに挙動
			switch (resultData.resultType)
			{
            case BattleResultData.BattleResultType.normal: {//クエストクリア 

                goClearTimer.SetActive (true);
                //クリアタイム　gvg対応staticに入ってない 
                var num = Player.Instance.Battle.SelectQuestInfo.current_clear_time;
                // The clear time is in whole seconds and only the minutes and seconds fields are
                // formatted, e.g. 125 gives "02:05".
                var ts = new TimeSpan(0, 0, num);
                txtHeaderTime.text = string.Format ("{0:D2}:{1:D2}", ts.Minutes, ts.Seconds);

                //新記録演出
                if(VGQuestTPSManager.i._newRecord)
                {
                    foreach (AnimationState anim in animNewRecord)
                    {
                        // Starts the entry clip on every state, then after 0.2 seconds switches
                        // the same state to the loop clip by name.
                        anim.name = "QuestResultNewRecord_entry";
                        anim.enabled = true;
                        anim.weight = 10.0f;
                        this.WaitForSeconds(0.2f, () => {
                            anim.name = "QuestResultNewRecord_loop";
                            anim.enabled = true;
                            anim.weight = 10.0f;
                        });
                    }
                }

                Phase.Value = 1;
                break;
            }
            case BattleResultData.BattleResultType.expedition: //遠征
                goClearTimer.SetActive (false);
                Phase.Value = 1;
                break;

            case BattleResultData.BattleResultType.raid_win: //レイド勝利
                goClearTimer.SetActive (false);
                Phase.Value = 1;
                break;

            case BattleResultData.BattleResultType.raid_lose: //レイド敗北
                goClearTimer.SetActive (false);
                // A lost raid skips the gear and summary phases and jumps straight to the raid
                // result.
                Phase.Value = 5; //レイド結果へ
                break;

            }
		}
	}

    /// <summary>
    /// ギアの表示.
    /// </summary>
    public void ShowGear()
	{ 
        // Fills the gear icon and name, sets each slot's before view, sums the before stats, then
        // slides the panel in and animates the slots one by one.
        SingletonBehaviour<ResourceMan>.i.SetGearIcon(resultData.gear._mGear, imgGear);
        gearName.text = resultData.gear._mGear.name;

        //演出前のパーツ情報を取得
        var nowPartsInfo = NowPartsInfo(resultData.gear.uId);

        //演出後のパーツ情報を代入
        if (resultData.update_parts == null)
        {
            // When the server sent no updated parts, the current snapshot is used for both sides,
            // so no slot shows a change.
            resultData.update_parts = nowPartsInfo;
        }

        // Slots are indexed 0..6 by part type, matching resultParts and the keys NowPartsInfo
        // always fills.
        for (int i = 0; i < 7; i++)
        {
            //更新された情報を使用する
            if (resultData.update_parts.ContainsKey(i))
            {
                var upps = resultData.update_parts[i];
                resultParts[i].SetBefore(upps);
            }
            else
            {
                // A slot with no update falls back to the current snapshot; NowPartsInfo puts a
                // blank entry in empty slots so this lookup finds a value.
                resultParts[i].SetBefore(nowPartsInfo[i]);
            }
        }

        //ステータス情報表示
        updateStatus = new float[gearStatus.Length];
        for (int numStatus = 0; numStatus < gearStatus.Length; numStatus++)
        {
            float total = 0;
            for (int numParts = 0; numParts < 7; numParts++)
            {
                // Totals start from the current snapshot's before values; each slot's gain is
                // added later, only when that slot's evaluation changed.
                total += nowPartsInfo[numParts].GetStatusToIndex(numStatus).before;
            }
            updateStatus[numStatus] = total;
            gearStatus[numStatus].text = total.ToString();
        }

		// The part animations begin only after the 0.2 second slide-in completes.
		rectGear.DOLocalMove (new Vector3 (0, 0, 0), 0.2f).OnComplete(() =>
		{
            //選択パーツ
			ReactiveProperty<int> partsType = new ReactiveProperty<int>(-1);

			// The result tutorial is started alongside the part animations, not after them.
			TutorialMan.CheckIndividualTutorial (TutorialMan.IndividualTutorialType.Result, delegate {
                tutorialEvents._R = this;
				List<VGQuestTutorial.TutorialEvent> listResult = tutorialEvents.GetQuestResult();
				TutorialResult(listResult);
            });

            //パーツ演出
            partsType.Subscribe(_partsType =>
			{
				// Subscribing emits the initial -1 at once, which fails both tests and is ignored;
				// real work starts when the value is set to 0 below.
				if(_partsType >= 0 && _partsType < 7)
				{
                    UpPartsInfo upi;
                    if (resultData.update_parts.ContainsKey(_partsType))
	                {
                        upi = resultData.update_parts[_partsType];
	                }else{
                        upi = nowPartsInfo[_partsType];
	                }

                    // An unchanged evaluation is treated as no status gain: the slot still
                    // animates, but the totals are left alone.
                    if (upi.Evaluation.after == upi.Evaluation.before)
                    {
                        //ステータスアップなし
                        resultParts[_partsType].SetAfter(upi, () => partsType.Value = _partsType + 1);

                        //スキップの度にコルーチン完了
                        if (isSkip)
                        {
                            // Finishing the slot's sequences at once while skipping makes its
                            // callback fire and the chain race through the unchanged slots.
                            resultParts[_partsType].CompleteAllSequences();
                        }
                    }
                    else
                    {
                        //ステータスアップあり
                        resultParts[_partsType].SetAfter(upi, () =>
						{
							for(int i = 0; i < gearStatus.Length; i++)
							{
                                // Adds each status's gain to the running total, e.g. a total Hp of
                                // 120 with a slot going from 30 to 45 shows 135 in the highlight
                                // colour; unchanged statuses keep their plain text.
                                float num = upi.GetStatusToIndex(i).after - upi.GetStatusToIndex(i).before;
                                if (num == 0) continue;

                                updateStatus[i] += num;
                                gearStatus[i].text = string.Format("<color=#{0}>{1}</color>", AFTER_STATUS_COLORCODE, updateStatus[i]);
							}

							partsType.Value = _partsType + 1;
						});
                    }
                }

                //パーツ7枚操作終了後
                else if (_partsType == 7)
                {
                    //ボタン
                    btnOK.gameObject.SetActive (true);
                    // After the last slot the player must press OK to go to phase 2, and skipping
                    // is turned off for the next phase.
                    skipBtn.gameObject.SetActive (false);
                    isSkip = false;
				}
			}).AddTo(this);

            //パーツスロット0番目から　再起的に呼ぶ
            partsType.Value = 0;
        });
    }

    /// <summary>
    /// 総評（かんたん戦闘）.
    /// </summary>
    public void ShowResultLast()
	{
        //戦闘終了演出
        GetAnimPrefab().SetActive(true);
		// Plays the win or lose effect; OK stays hidden until resultLast reports that its display
		// has finished.
		btnOK.gameObject.SetActive (false);
		resultLast.gameObject.SetActive (true);
        resultLast.Set(resultData, () =>{
            btnOK.gameObject.SetActive (true);
            skipBtn.gameObject.SetActive (false);
            // Runs the expedition tutorial if it is active, which hides OK again until that
            // tutorial has run.
            TutorialEx();
        });
    }

    /// <summary>
    /// Shows the raid result and makes OK available at once, so the next press goes to phase 6 and
    /// exits.
    /// </summary>
    public void ShowResultRaid()
    {
        Debug.Log("レイド情報の表示");
        resulttRaid.gameObject.SetActive (true);
        resulttRaid.ShowResult (resultData);
        btnOK.gameObject.SetActive (true);
    }

    public GameObject GetAnimPrefab()
	{
        // Only a lost raid uses the lose effect; every other result type, expedition included,
        // uses the win effect.
        if(resultData.resultType == BattleResultData.BattleResultType.raid_lose){
            return loseAnimPrefab;
        }else{
            return winAnimPrefab;
        }
    }

    /// <summary>
    /// チュートリアル（遠征）
    /// </summary>
    void TutorialEx()
    {
        // Only during the second expedition tutorial step; OK is hidden so the tutorial events
        // control progress.
        if (TutorialMan._expeditionSecondBool)
        {
            btnOK.gameObject.SetActive (false);

            tutorialEvents._R = this;

            //吹出を乗せたチュートリアル
            List<VGQuestTutorial.TutorialEvent> listResult = tutorialEvents.GetExpeditionResult();
            TutorialExpditionResult(listResult);
        }
    }

    /// <summary>
    /// Builds a snapshot of the gear's attached parts keyed by part type, with before and after
    /// both set to the current values, so a later update only has to overwrite after.
    /// </summary>
    public Dictionary<int, UpPartsInfo> NowPartsInfo(ulong gearUid)
    {
        Dictionary<int , UpPartsInfo> partsInfosDic = new Dictionary<int , UpPartsInfo>();
        // The gear is looked up by uid among the player's gears; NowPartsInfo expects it to be
        // there.
        var targetGear = Player.Instance.Gears.Where(g => g.uId == gearUid).FirstOrDefault();
        var attachParts = targetGear.AttachPartsEx;
        foreach (var parts in attachParts)
        {
            // The attached part is matched by uid in the player's part list; an empty slot yields
            // null here.
            var tParts = Player.Instance.Parts.Where (x => parts.Value != null && x.uId == parts.Value.uId).FirstOrDefault ();
            // An empty slot gets a blank (all-zero) entry, so ShowGear's lookups of types 0..6 still find one.
            if (tParts == null)
            {
                // A blank entry is added only if that type has no entry yet, so it never replaces
                // a real part already recorded.
                if (!partsInfosDic.ContainsKey(parts.Key)) partsInfosDic[parts.Key] = new UpPartsInfo();
                continue;
            }

            // Keyed by part type; a second attached part of the same type would replace the first.
            int i = (int)tParts._mParts._partsType;
            partsInfosDic[i] = new UpPartsInfo();
            partsInfosDic[i].GearUid = gearUid;
            partsInfosDic[i].PartsUid = tParts.uId;
            partsInfosDic[i].PartsId = tParts._mParts.id;
            partsInfosDic[i].GearId = targetGear._mGear.id;
            partsInfosDic[i].Exp.before = tParts.Exp;
            partsInfosDic[i].Upgrade.before = tParts.Upgrade;
            partsInfosDic[i].MaxUpgrade.before = tParts.MaxUpgrade;
            partsInfosDic[i].Evaluation.before = tParts.Spec;
            partsInfosDic[i].MaxEvaluation.before = tParts.MaxSpec;
            partsInfosDic[i].Hp.before = tParts.HpIncludeHqBonus;
            partsInfosDic[i].Attack.before = tParts.AttackIncludeHqBonus;
            partsInfosDic[i].Def.before = tParts.DefenseIncludeHqBonus;
            partsInfosDic[i].Luck.before = tParts.LuckIncludeHqBonus;
            partsInfosDic[i].Mobility.before = tParts.MobilityIncludeHqBonus;
            partsInfosDic[i].Conversion.before = tParts.ConversionIncludeHqBonus;
            partsInfosDic[i].Exp.after = tParts.Exp;
            partsInfosDic[i].Upgrade.after = tParts.Upgrade;
            partsInfosDic[i].MaxUpgrade.after = tParts.MaxUpgrade;
            partsInfosDic[i].Evaluation.after = tParts.Spec;
            partsInfosDic[i].MaxEvaluation.after = tParts.MaxSpec;
            partsInfosDic[i].Hp.after = tParts.HpIncludeHqBonus;
            partsInfosDic[i].Attack.after = tParts.AttackIncludeHqBonus;
            partsInfosDic[i].Def.after = tParts.DefenseIncludeHqBonus;
            partsInfosDic[i].Luck.after = tParts.LuckIncludeHqBonus;
            partsInfosDic[i].Mobility.after = tParts.MobilityIncludeHqBonus;
            partsInfosDic[i].Conversion.after = tParts.ConversionIncludeHqBonus;
        }

        return partsInfosDic;
    }

    /// <summary>
    /// Decides whether the result opened a new area; on a match it also adds the area to
    /// NewOpenAreaIds as a side effect.
    /// </summary>
    public bool IsCheckNewArea()
    {
        //レイド　開放確認
        if (resultData.raidresult != null)
        {
            // A raid counts only if its id appears both as a raid reward id and as a raid data id
            // among the quests; failing either returns false before the area checks.
            var targetRaids = Player.Instance.QuestsInfos.FindAll(x => x.raid_reward_id != 0 || x.raidData != null);
            if (!targetRaids.Where(x => x.raid_reward_id != 0).Any(x => x.raid_reward_id == resultData.raidresult.raidData.id) ||
            !targetRaids.Where(x => x.raidData != null).Any(x => x.raidData.id == resultData.raidresult.raidData.id))
            {
                //レイド未開放
                return false;
            }
        }

        //クエストクリア時、エリアが開放されているかを確認
		var clearQuestIds = Player.Instance.ClearQuests;
		// Only a quest not yet in the cleared list can unlock something; otherwise the answer is
		// false.
		if (!clearQuestIds.Contains(Player.Instance.Battle.SelectedQuestId))
		{
			var masterQuest = MasterBase<m_quest>.Instance.ById(Player.Instance.Battle.SelectedQuestId);
			int unlockId1 = masterQuest.unlock_quest_id1;
			int unlockId2 = masterQuest.unlock_quest_id2;
			int unlockId3 = masterQuest.unlock_quest_id3;
			int unlockId4 = masterQuest.unlock_quest_id4;
			int unlockId5 = masterQuest.unlock_quest_id5;

			//開放条件クエストをクリアしていない場合
			if (unlockId1 != 0 && !clearQuestIds.Contains(unlockId1))
			{
				// The five unlock ids are checked in order, and the first that is nonzero, not
				// cleared, and whose area is neither open nor currently selected is recorded and
				// decides the result.
				int unlockMasterId = MasterBase<m_quest>.Instance.ById(unlockId1).area_id;
				//かつ、エリアが開放されていない場合
				if (!Player.Instance.OpenArea.Contains(unlockMasterId) && unlockMasterId != Player.Instance.Battle.SelectedAreaId)
				{
					Player.Instance.Battle.NewOpenAreaIds.Add(unlockMasterId);
                    // An area id of 0 is still added to NewOpenAreaIds but returns false.
                    return unlockMasterId != 0;
				}
			}
			//開放条件クエストをクリアしていない場合
			if (unlockId2 != 0 && !clearQuestIds.Contains(unlockId2))
			{
				int unlockMasterId = MasterBase<m_quest>.Instance.ById(unlockId2).area_id;
				//かつ、エリアが開放されていない場合
				if (!Player.Instance.OpenArea.Contains(unlockMasterId) && unlockMasterId != Player.Instance.Battle.SelectedAreaId)
				{
					Player.Instance.Battle.NewOpenAreaIds.Add(unlockMasterId);
                    return unlockMasterId != 0;
				}
			}
			//開放条件クエストをクリアしていない場合
			if (unlockId3 != 0 && !clearQuestIds.Contains(unlockId3))
			{
				int unlockMasterId = MasterBase<m_quest>.Instance.ById(unlockId3).area_id;
				//かつ、エリアが開放されていない場合
				if (!Player.Instance.OpenArea.Contains(unlockMasterId) && unlockMasterId != Player.Instance.Battle.SelectedAreaId)
				{
					Player.Instance.Battle.NewOpenAreaIds.Add(unlockMasterId);
                    return unlockMasterId != 0;
				}
			}
			//開放条件クエストをクリアしていない場合
			if (unlockId4 != 0 && !clearQuestIds.Contains(unlockId4))
			{
				int unlockMasterId = MasterBase<m_quest>.Instance.ById(unlockId4).area_id;
				//かつ、エリアが開放されていない場合
				if (!Player.Instance.OpenArea.Contains(unlockMasterId) && unlockMasterId != Player.Instance.Battle.SelectedAreaId)
				{
					Player.Instance.Battle.NewOpenAreaIds.Add(unlockMasterId);
                    return unlockMasterId != 0;
				}
			}
			//開放条件クエストをクリアしていない場合
			if (unlockId5 != 0 && !clearQuestIds.Contains(unlockId5))
			{
				int unlockMasterId = MasterBase<m_quest>.Instance.ById(unlockId5).area_id;
				//かつ、エリアが開放されていない場合
				if (!Player.Instance.OpenArea.Contains(unlockMasterId) && unlockMasterId != Player.Instance.Battle.SelectedAreaId)
				{
					Player.Instance.Battle.NewOpenAreaIds.Add(unlockMasterId);
                    return unlockMasterId != 0;
				}
			}
		}
        return false;
	}

    //サポートユーザー確認（フレンド確認）
    private void CheckSupportUser(Action ondone = null)
    {
        // Read before the friend list request, so the support user checked is the one chosen for
        // this battle.
        var supporter = Player.Instance.Battle.SelectSupportUser;
        GameApi.GetFriendInfo(()=>
        {
            // The popup appears only for a real support user (uid above 0) who is not already a
            // friend; in every other case ondone runs right after the friend list arrives.
            if ( supporter != null &&
                 supporter.uid > 0 &&
                 !CheckFriend(supporter))
            {
                var pop = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp(true);
                pop.SetTitle("フレンド申請");
                pop.SetBody (string.Empty, true);

                var _ctt = pop.SetContent ("popup/InvitePopupContents", true);
                var invite = _ctt.GetComponent<InvitePopupContents> ();
                invite.Init (supporter);

                //いいえ
                pop.AddButton(PopUpBase.PopUpButtonType.No, () => {
                    pop.Close (0.2f);
                    // Each path out of the popup (No, request sent, request failed) closes it and
                    // calls ondone once.
                    if (ondone != null) ondone();
                }, "いいえ", true);

                //はい
                pop.AddButton(PopUpBase.PopUpButtonType.YesOne, () =>
                    GameApi.FriendSendRequest(supporter.uid, () =>
                    {
                        //申請succeed
                        SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("インフォメーション", "フレンド申請しました。", "とじる", _pop => {
                            // Recorded locally as a pending request once the player closes the
                            // confirmation.
                            Player.Instance.FriendApplying.Add(supporter);
                            _pop.Close(0.2f);
                            pop.Close (0.2f);
                            if (ondone != null) ondone();
                        });
                    }, (error) =>
                    {
                        pop.Close (0.2f);
                        if (ondone != null) ondone();
                    }),
                    "はい", true
                );
            }else if(ondone != null) ondone();
        }, null);
    }

    /// <summary>
    /// Linear search of the friend list by uid; true on the first match.
    /// </summary>
    public bool CheckFriend(TUser user) {
        bool isFriend = false;

        var friends = Player.Instance.FriendPlayer;
        for (int i = 0; i < friends.Count; i++)
        {
            if (friends[i].uid == user.uid)
            {
                isFriend = true;
                break;
            }
        }

        return isFriend;
    }


    public void TutorialResult(List<VGQuestTutorial.TutorialEvent> listResult)
    {
        // Plays the result tutorial as a list of steps: the first runs at once and each later step
        // runs when the timer runs out, the screen is tapped, or a step calls _C; the list must
        // hold at least one step.
        timer = listResult [0]._timer;
        r = 0;
        CompositeDisposable _comp = new CompositeDisposable ();
        // The ranking button is hidden so it cannot be used while the tutorial runs.
        resultLast.btnranking.gameObject.SetActive (false);
        listResult[r]._event ();

        //自発的に次に行けるように
        tutorialEvents._C = () =>
        {
            // Manual advance used by steps themselves; it shares r and timer with the per-frame
            // check below, so whichever acts first moves the index.
            r++;
            if (r == listResult.Count)
            {
                // Disposing the composite ends the per-frame subscription once the last step has
                // run.
                _comp.Dispose ();
            }
            else
            {
                listResult[r]._event();
                timer = listResult[r]._timer;
            }
        };

        //クリックor時間経過で次に行く
        this.UpdateAsObservable ().Subscribe (_ =>
        {
            timer -= Time.deltaTime;
            if (Input.GetMouseButtonDown (0))
            {
                // A tap zeroes the countdown so the step ends this frame, as long as the step
                // allows timed advance.
                timer = 0;
            }

            // A step whose _timer is negative never advances by time or tap; it waits for _C.
            if(timer <= 0 && listResult[r]._timer >= 0)
            {
                r++;
                if (r == listResult.Count)
                {
                    _comp.Dispose ();
                }
                else
                {
                    timer = listResult[r]._timer;
                    listResult[r]._event();
                }
            }
        }).AddTo (_comp);
    }

    /// <summary>
    /// Same step runner as TutorialResult, used for the expedition result tutorial; it shares the
    /// same timer, r and _C, so only one runner should be active at a time.
    /// </summary>
    public void TutorialExpditionResult(List<VGQuestTutorial.TutorialEvent> listResult)
    {
        timer = listResult [0]._timer;
        r = 0;
        CompositeDisposable _comp = new CompositeDisposable ();
        resultLast.btnranking.gameObject.SetActive (false);
        listResult[r]._event ();

        //自発的に次に行けるように
        tutorialEvents._C = () =>
        {
            r++;
            if (r == listResult.Count)
            {
                _comp.Dispose ();
            }
            else
            {
                listResult[r]._event();
                timer = listResult[r]._timer;
            }
        };

        //クリックor時間経過で次に行く
        this.UpdateAsObservable ().Subscribe (_ =>
        {
            timer -= Time.deltaTime;
            if (Input.GetMouseButtonDown (0))
            {
                timer = 0;
            }

            if(timer <= 0 && listResult[r]._timer >= 0)
            {
                r++;
                if (r == listResult.Count)
                {
                    _comp.Dispose ();
                }
                else
                {
                    timer = listResult[r]._timer;
                    listResult[r]._event();
                }
            }
        }).AddTo (_comp);
    }

    public void SetSkipBtn()
    {
        // During the main tutorial the button is made fully transparent and disabled, so no skip
        // handler is installed.
        Color c = Color.red;
        if (TutorialMan.CheckTutorial())
        {
            c.a = 0;
            skipBtn.gameObject.GetComponent<Image>().color = c;
            skipBtn.enabled = false;
        }
        else
        {
            skipBtn.SetOnClickNoTween (null, (obj) =>
            {
                // The flag affects the part chain in ShowGear; in phase 2 the summary sequences
                // are also completed at once.
                isSkip = true;
                var _phase = Phase.Value;

                switch (_phase)
                {
                    case 2:
                        resultLast.CompleteAllSequences ();
                        break;

                }
            });
        }
    }
    #endregion
}
