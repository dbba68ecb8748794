/*
 * Shows one quest as a marker on the quest-select map. Awake builds the base 3D model and caches
 * the icon renderers. Init then reads the quest's stage waves from master data and adds boss,
 * middle-boss, weakness-type and event-coin decorations, the name, the mission clear icons and the
 * expedition icon. Update reads Status to choose which icon renderer is visible, spins the ring
 * and animates the boss models. MoveCamera and GearMove tween the map camera and the shared gear
 * model to this point, and SetRaidIcon adds raid buttons that call the game API.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using DB.Master;
using Def.Enum;
using RM;

public class MapPoint : EditorUpdateBehaviour
{
	public DB.Master.m_quest quest;
	public UnityEngine.UI.Text txtName;
	public GameObject _Model;
	public GameObject _ModelBoss;
	public GameObject _MiddleModelBoss;
	public GameObject _EventModel;
	public GameObject _gearModel { get { return QuestSelectScenePresenter.i.GearModel; } }
	public ExpeditionIcon _expeditionIcon;
	public Image imgCircle;
	public Image imgMissionClearIcon;
	public Button btnObj;
	public AnimationCurve _Curve;
	public Color MissionDisableColor;
	public GameObject GearType;
	public bool is2d;
	/// <summary>クエスト種別</summary>
	public enum SymbolId
	{
		None,
		Boss,
		MiddleBoss,
		Event,
	}

	/// <summary>表示ステータスタイプ</summary>
	PointStatusType _status;
	/// <summary>
	/// Wave records for the quest's stage, in wave_list order; filled by Init.
	/// </summary>
	List<DB.Master.m_quest_wave> _questwave;
	List<DB.Master.m_quest_boss> _questBoss;
	Quest3DMapIcon _Q_icon;
	Text _Text;
	/// <summary>
	/// Shared materials of the icon renderers, copied in Awake; a non-null array is what makes
	/// Update call Set3DIcon.
	/// </summary>
	Material [] _Mat;	//maltial切り替え用
	private Color _ColorSet;
	GameObject goBoss;
	GameObject gomiddleBoss;
	GameObject goBase;
	GameObject goEvent;
	GameObject goType;
	/// <summary>
	/// Seconds of updating; Update takes it modulo 2 so the animation curve loops every two
	/// seconds.
	/// </summary>
	private float _Timer = 0;

	/// <summary>
	/// Runs before Init, so goBase already exists when Init parents the boss and event models to
	/// it.
	/// </summary>
	void Awake()
	{
		gameObject.GetComponentInChildren<Outline>().effectDistance = new Vector2(1,-1);
		_Text 								= gameObject.GetComponentInChildren<Text>();
		_Text.horizontalOverflow 			= HorizontalWrapMode.Overflow;
		_Text.verticalOverflow 				= VerticalWrapMode.Overflow;
		_Text.resizeTextForBestFit			= false;
		_Text.fontSize						= 20;

		goBase = Instantiate(_Model);
		goBase.transform.SetParent(this.transform);
		goBase.transform.ResetLocalTransform();
		goBase.transform.SetLocalScale(Vector3.one * 10f);
		goBase.transform.SetLocalEulerAnglesX(-30f);
		
		_Q_icon = GetComponentInChildren<Quest3DMapIcon>();
		_Mat = new Material[_Q_icon.glasses.Length];
		for(int i = 0;i < _Q_icon.glasses.Length;i++)
		{
			_Mat[i] = _Q_icon.glasses[i].sharedMaterial;
		}
	}
	public void Init(DB.Master.m_quest aQuest,bool is_2d = false)
	{
		quest  = aQuest;
		is2d = is_2d;
		if(quest.id != 0)
		{
			DB.Master.m_quest_stage questStage
				= MasterBase<DB.Master.m_quest_stage>.Find(x => x.id == quest.stage_id);
			_questwave = new List<DB.Master.m_quest_wave>();
			var Wave = MasterBase<DB.Master.m_quest_wave>.GetAll();
			// wave_list holds colon-separated wave ids, e.g. "11:12:13" becomes [11, 12, 13];
			// int.Parse throws on any non-numeric piece.
			var WaveSplitId = questStage.wave_list.Split(':');
			int[] _questWaveID = new int[WaveSplitId.Length];
			for (int i = 0; i < _questWaveID.Length; i++)
			{
				_questWaveID[i] = int.Parse(WaveSplitId[i]);
			}
			
			for(int i = 0; i < _questWaveID.Length;i++)
			{
				_questwave.Add(Wave.Where(x => x.id == _questWaveID[i]).FirstOrDefault());
			}

			// ボス情報をロード
			_questBoss = MasterBase<DB.Master.m_quest_boss>.GetAll();
			// enemy_id_list is colon-separated too; an entry containing "c" names a boss record,
			// e.g. "c5" looks up m_quest_boss id 5.
			for(int i = 0;i < _questwave.Count;i++)
			{
				var waveIdList = _questwave[i].enemy_id_list.Split(':');
				for(var ii = 0;ii < waveIdList.Length;ii++)
				{
					if(waveIdList[ii].Contains("c"))
					{
						var _c_Id = waveIdList[ii].Replace("c",string.Empty);
						var bossData = _questBoss.Where(x => x.id == int.Parse(_c_Id)).FirstOrDefault();
						VGQuestEnemyStatus vgQuestEnemyStatus = new VGQuestEnemyStatus(bossData);
						// symbol_id 2 equals SymbolId.MiddleBoss, so only middle-boss quests get a
						// type icon showing the boss's weakness style and attribute. The
						// template's sprite is set before cloning so that the clone copies it.
						if(quest.symbol_id == 2)
						{
							GearType.GetComponent<Image>().sprite = SingletonBehaviour<ResourceMan>.i.GetAttributeStyleIconSprite((StyleType)bossData.battle_style_weakness,(Def.Enum.Attribute)bossData.attribute);
							goType = Instantiate(GearType);
							goType.transform.SetParent(this.transform);
							goType.transform.SetLocalEulerAnglesX(0f);
							// The 2D layout uses the same 60-degree X tilt as the 2D name label;
							// the 3D layout copies the name's rotation and places the icon left of
							// and above it.
							if(is2d)
							{
								goType.GetComponent<RectTransform>().SetLocalEulerAngles(60,0, 0);
								goType.transform.SetLocalScale(Vector3.one * 1.3f);
								goType.transform.localPosition = new Vector3(0f,170f,50f);
							}
							else
							{
								goType.transform.transform.localRotation = txtName.transform.localRotation;	// 名前とrotation合わせ
								goType.transform.SetLocalScale(Vector3.one * 1.5f);
								goType.transform.localPosition = new Vector3(-45f,105f,0f);	// 名前とrotation合わせ
							}
						}
					}
				}
			}
				
			// クエスト名をセット
			txtName.text = quest.name;
			if(is2d) 
			{
				txtName.rectTransform.SetLocalPosition(new Vector3(0,100,0));
				txtName.rectTransform.SetLocalEulerAngles(60,0,0);
				imgCircle.rectTransform.SetLocalScale(Vector3.one * 1.3f);
				btnObj.rectTransform().SetLocalEulerAnglesX(60);
			}

			// Boss models are children of goBase, so their scale multiplies the base scale of 10.
			if(quest.symbol_id == (int)MapPoint.SymbolId.Boss)
			{
				// ボスエネミー設定
				goBoss = Instantiate(_ModelBoss);
				goBoss.transform.SetParent(goBase.transform);
				goBoss.transform.ResetLocalTransform();
				if(is2d) 
				{
					goBoss.transform.SetLocalScale(Vector3.one * 2f);
					goBoss.transform.SetLocalEulerAnglesX(90);
					goBoss.transform.localPosition = new Vector3(0,10,15);
				}
				else
				{
					goBoss.transform.SetLocalScale(Vector3.one * 3f);
					goBoss.transform.SetLocalEulerAnglesX(0);
					goBoss.transform.localPosition = new Vector3(0,10,0);
				}
				// FirstOrDefault yields 0 when the quest is not in ClearQuests, and this branch
				// runs only for a nonzero id. Example: id 105 is absent, so 0 != 105 and the boss
				// is tinted red.
				int clearQuest = Player.Instance.ClearQuests.Where(x => x == quest.id).FirstOrDefault();
				if(clearQuest != quest.id)
				{
					// Renderer.material gives this renderer its own material instance, so the tint
					// does not affect other objects that share the model's material.
					goBoss.GetComponent<Renderer>().material.SetColor("_Color",Color.red);
				}
			}
				
			if(quest.symbol_id == (int)MapPoint.SymbolId.MiddleBoss)
			{
				gomiddleBoss = Instantiate(_MiddleModelBoss);
				gomiddleBoss.transform.SetParent(goBase.transform);
				gomiddleBoss.transform.ResetLocalTransform();
				if(is2d) 
				{
					gomiddleBoss.transform.SetLocalScale(Vector3.one * 1f);
					gomiddleBoss.transform.SetLocalEulerAnglesX(90);
					gomiddleBoss.transform.localPosition = new Vector3(0,10,17);
				}
				else
				{
					gomiddleBoss.transform.SetLocalScale(Vector3.one * 1f);
					gomiddleBoss.transform.SetLocalEulerAnglesX(0);
					gomiddleBoss.transform.localPosition = new Vector3(0,5,0);
				}
				int clearQuest = Player.Instance.ClearQuests.Where(x => x == quest.id).FirstOrDefault();
				if(clearQuest != quest.id)
				{
					gomiddleBoss.GetComponent<Renderer>().material.SetColor("_Color",Color.red);
				}
			}
			// The coin appears only when the presenter exists, has at least one event master, and
			// reward_group_id2 matches an existing reward record.
			if(QuestSelectScenePresenter.i != null)
			{	
				if(QuestSelectScenePresenter.i.eventMasters.Length >= 1)
				{
					if(quest.reward_group_id2 != 0)
					{
						var rewardData = MasterBase<DB.Master.m_reward>.FindIgnoreNull(x => x.reward_group_id == quest.reward_group_id2);
						if(rewardData != null)
						{
							// イベントアイテム(コイン)
							goEvent = Instantiate(_EventModel);
							goEvent.transform.SetParent(goBase.transform);
							goEvent.transform.ResetLocalTransform();
							goEvent.transform.SetLocalScale(Vector3.one * 2f);
							goEvent.transform.localPosition = new Vector3(0,13,0);
							goEvent.transform.SetLocalEulerAngles(0,150,0);
						}
					}
				}
			}
		
			SetMissionProgress();
			SetExpeditionLabel();
		}
		else
		{
			this.gameObject.SetActive(false);		// クエストが無い場合は非表示
		}
	}

	public void SetExpeditionLabel()
	{
		_expeditionIcon.SetData(quest.id);

		// 遠征情報をログ出力
		var infos = Player.Instance.ExpeditionInfos.FindAll(x => x.quest.id == quest.id);
		if (infos.Count > 0)
		{
			Debug.Log("===================== 遠征情報 =====================");
			for (int i = 0; i < infos.Count; i++)
			{
				Debug.LogFormat("遠征id[{0}] 出撃クエスト[{1}]\n出撃車体[{2}] 帰還時間[{3}]",
					infos[i].uid,
					infos[i].quest.name,
					infos[i].gear._mGear.name,
					infos[i].time.ToString("yyyy/MM/dd HH:mm"));
			}
			Debug.Log("================================================");
		}
	}

	/// <summary>
	/// Adds three clear icons under the name label and dims those past the progress count. The loop
	/// counts down from 3, so with progress 1, icons 3 and 2 get MissionDisableColor and icon 1
	/// keeps its color. The template is hidden only after it has been cloned.
	/// </summary>
	public void SetMissionProgress()
	{
		var questInfo = Player.Instance.QuestsInfos.Find(x => x.id == quest.id);
		int missionProgress = questInfo.GetMissionProgress();

		for (int i = 3; i > 0; i--)
		{
			var missionClearIcon = Instantiate(imgMissionClearIcon.gameObject, txtName.transform);
			if (i <= missionProgress) continue;

			missionClearIcon.GetComponent<Image>().color = MissionDisableColor;
		}
		imgMissionClearIcon.gameObject.SetActive(false);
	}

	/// <summary>
	/// Runs only for raid quests, and adds its icon inside asynchronous callbacks. A nonzero
	/// raid_reward_id shows a clear or failed icon. Otherwise RaidInfo is queried, and a help icon
	/// is added only if it returns data.
	/// </summary>
	public void SetRaidIcon()
	{
		if (quest.is_raid)
		{
			var info = Player.Instance.QuestsInfos.Find(x => x.id == quest.id);
			if (info.raid_reward_id != 0)
			{
				string path = info.raid_is_reward ? "RaidClear" : "RaidFailed";
				SingletonBehaviour<ResourceMan>.i.GetPrefab(path, pre =>
				{
					var icon = Instantiate(pre, txtName.transform.parent).GetComponent<RectTransform>();
					icon.localPosition = new Vector3(45, 70);
					icon.localScale = new Vector3(0.3f, 0.3f, 0);
					icon.localRotation = txtName.transform.localRotation;

					// The click claims the reward, marks the returned result as a raid win or loss
					// from raid_is_reward, and pushes the QuestSelect scene with it.
					icon.GetComponentInChildren<Button>(true).SetOnClick(info, d =>
					{
						GameApi.RaidReward(info.id,
											info.raid_reward_id,
											result => {
												result.resultType = info.raid_is_reward
															? BattleResultData.BattleResultType.raid_win
															: BattleResultData.BattleResultType.raid_lose;
												SceneMan.Push("QuestSelect", result, true, true);
											});
					});
				});
			}
			else
			{
				//レイド報酬をもらっていない場合はヘルプアイコンボタンを表示
				GameApi.RaidInfo(quest.id, "", "", 0, 0, 0, 1, dt =>
				{
					if (dt.datas.Length == 0) { return; }

					SingletonBehaviour<ResourceMan>.i.GetPrefab("RaidHelp", pre =>
					{
						var icon = Instantiate(pre, txtName.transform.parent).GetComponent<RectTransform>();
						icon.localPosition = new Vector3(45, 70);
						icon.localScale = new Vector3(0.3f, 0.3f, 0);
						icon.localRotation = txtName.transform.localRotation;
						// The help icon is always added, but its button opens the raid board only
						// after the BossTypeBuff tutorial is finished.
						if(  TutorialMan._finishedIndividualTutorialList.Contains(TutorialMan.IndividualTutorialType.BossTypeBuff))
						{
							icon.GetComponentInChildren<Button>(true).SetOnClick(info, d =>
							{
								QuestSelectScenePresenter.i.raidBoard.Open();
							});
						}
					});
				});
			}
		}
	}

	/// <summary>
	/// Setting the status makes the name text fully opaque for UnLock and Try and leaves it
	/// unchanged for Done. Update and Set3DIcon read the stored value.
	/// </summary>
	public PointStatusType Status
	{
		get { return _status; }
		set
		{
			switch (value)
			{
				case PointStatusType.Done:
					break;
				case PointStatusType.UnLock:
					_Text.color =  _Text.color.GetAlphaApplied(1);
					break;
				case PointStatusType.Try:
					_Text.color = _Text.color.GetAlphaApplied(1);
					break;
			}
			_status = value;
		}
	}
	/// <summary>カメラを移動させる</summary>
	/// <param name="aOnDone">移動終了時のコールバック</param>
	/// <param name="aTime">移動にかかる時間</param>
	public void MoveCamera(Action aOnDone, float aTime = 0.5f,bool aMoveGear = true , int CurrentQuestID = 0)
	{
		Debug.Log(CurrentQuestID);
		// The map camera is the CanvasMap/Drag child of the presenter. If it is missing, nothing
		// moves and aOnDone is never called. The target is this point offset by +170 on X and -400
		// on Y.
		Transform _camTr = QuestSelectScenePresenter.i.transform.Find("CanvasMap/Drag");
		if(_camTr != null)
		{
			var _move = this.gameObject.transform.position;
			_move = new Vector3(this.gameObject.transform.position.x + 170, this.gameObject.transform.position.y - 400, this.gameObject.transform.position.z);
			// Without gear movement, aOnDone waits for the camera tween. When a gear model exists,
			// aOnDone waits for the gear tween instead, which runs alongside the camera tween for
			// the same duration.
			if(!aMoveGear)
			{
				_camTr.DOMove(_move, aTime).OnComplete(()=> { aOnDone(); });
			}
			else
			{
				var camTween = _camTr.DOMove(_move, aTime);
				//ギヤのオブジェクトがあるだけ（ギヤ１機など　前提のもの)
				if (_gearModel)
				{
					if(aTime == 0)
					{
						GearMove(() =>{ aOnDone(); }, aTime);
					}
					else
					{
						GearMove(() =>{ aOnDone(); }, aTime);
					}
				}
				else
				{
					camTween.OnComplete(()=> { if (aOnDone != null) aOnDone(); });
				}
			}
		}
	}

	/// <summary>
	/// Tweens the shared gear model to 5 units right of and 50 below this point over aTime seconds.
	/// </summary>
	public void GearMove(TweenCallback aOnDone, float aTime = 0.5f)
	{
		_gearModel.transform.DOMove(this.gameObject.transform.position + new Vector3(5f,-50, 0), aTime).OnComplete(aOnDone);
	}
	/// <summary>
	/// goType and goEvent exist only for some quests, so each is checked before toggling.
	/// </summary>
	public void SetIconsActive(bool active)
	{
		txtName.gameObject.SetActive(active);
		if (goType) goType.SetActive(active);
		if (goEvent) goEvent.SetActive(active);
	}

    /// <summary>
    /// While the status is not Done, the ring turns 1 degree per frame. Boss models spin 2 degrees
    /// per frame and, in 3D, also bob along Y.
    /// </summary>
    private	void	Update()
    {
		if (_status != PointStatusType.Done)
		{
			imgCircle.transform.Rotate(new Vector3(0, 0 , -1));
		            _ColorSet = _ColorSet.GetAlphaApplied(_Curve.Evaluate((_Timer%2)/2.0f));
		}
		if ( goBoss != null)
		{
			if(is2d)
			{
				goBoss.transform.Rotate(new Vector3(0, 2,0 ));
			}
			else
			{
				goBoss.transform.Rotate(new Vector3(0, 0, 2));
				// The curve input loops from 0 to 1 every two seconds. For example, _Timer 3.0
				// gives (3.0 % 2) / 2 = 0.5, which sets Y to 10 plus 5 times the curve value at
				// 0.5.
				goBoss.transform.SetLocalPositionY( 10f + _Curve.Evaluate((_Timer%2)/2.0f) * 5f);
			}
		}
		if ( gomiddleBoss != null)
		{
			if(is2d)
			{
				gomiddleBoss.transform.Rotate(new Vector3(0, 2,0 ));
			}
			else
			{
				gomiddleBoss.transform.Rotate(new Vector3(0, 0, 2));
				gomiddleBoss.transform.SetLocalPositionY((5f + _Curve.Evaluate((_Timer%2)/2.0f) * 5f));
			}
		}
		if ( goEvent != null)
		{
			if(is2d)
			{
				goEvent.transform.Rotate(new Vector3(0, 2, 0));
			}
		}

        //maltial切り替え
        if(_Mat != null)
		{
			Set3DIcon();
		}

		_Timer += Time.deltaTime;
    }

    /// <summary>
    /// Turns every icon renderer off, then turns on the one at index (int)_status. glasses must
    /// therefore be ordered by PointStatusType value and have an entry for each status that is
    /// used.
    /// </summary>
    private void Set3DIcon()
    {
		for(int i = 0;i < _Q_icon.glasses.Length;i++)
		{
			_Q_icon.glasses[i].gameObject.SetActive(false);
		}
		_Q_icon.glasses[(int)_status].gameObject.SetActive(true);
		//それぞれの表示オンオフ
	}
}
