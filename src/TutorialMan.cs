/*
 * Tracks and drives two kinds of tutorial in static state shared by every caller: a linear
 * first-run sequence held as one step value, and per-feature individual tutorials held as
 * finished, queued (flagged) and running state. CheckTutorial decides whether a tutorial should
 * run. TutorialAction sends the current first-run step to a scene, comic or web view. NextTutorial
 * advances one step, saves through GameApi, then calls TutorialAction again. Level-ups queue
 * individual tutorials through CheckIndividualTutorialRelease. IndividualTutorialAction shows the
 * head of the queue as an unlock popup, and EndIndividualTutorial saves it, dequeues it and calls
 * IndividualTutorialAction again, so queued tutorials play one after another.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DB;
using DB.Master;
using Newtonsoft.Json;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using com.adjust.sdk;

public class TutorialMan
{
	public static bool _expeditionBool = false;
	public static bool _expeditionSecondBool = false;
	public static bool _expeditionEnd = false;
	
	public static bool _garageBool = false;
	public static bool _garageLast = false;
	public static bool _garageEnd = false;

	/// <summary>
	/// Order is behaviour here: NextTutorial and the skipped steps move on by adding 1 to the
	/// underlying int, and CheckTutorial tests the range strictly between None and Finish, so
	/// inserting or moving a member changes which step follows which.
	/// </summary>
	public enum FirstTutorialStep // 並び順変更の際は注意！
	{
		None = 0,
		FirstGacha,
		FirstGachaEnd,
		OpeningMovie,
		OpeningProduction,
		Comic1_1,
		FirstQuest,
		Comic_Line9_InputName,
		Comic1_2,
		Comic_Line11_BeforeGacha,
		Gacha1,
		Gacha1_Result,
		Gacha2,
		Gacha2_Result,
		GachaExit,
		TeamEdit,
		Comic_Line12_QuestGate,
		QuestStage1,
		Comic_Line10_BeforeFriendRequest,
		FriendRequest,
		ExplanationHomeQuestButton,
		TrainingCenter_Intro,
		Comic_Line15_TrainingCenter,
		TrainingCenter,
		LastExplanation,
		Comic_Line16,
		Finish,
	}
	/// <summary>
	/// Values are explicit and not in declaration order (BossTypeBuff is 12 but sits between 4 and
	/// 5), so code that walks the members, like EndIndividualTutorialAll, should not rely on the
	/// written order.
	/// </summary>
	public enum IndividualTutorialType
	{
		None = 0,
		All = 1,
		Boss = 2,
		AutoBattle = 3,
		GearChangeButton = 4,
		BossTypeBuff = 12,
		Shop = 5,
		Factory = 7,
		JunkShop = 8,
		Bazzar = 9,
		Guild = 10,
		Garage = 13,
		Result = 14,
		Expedition = 17,
		TrainingCenter = 18
	}
	
	/// <summary>
	/// None means the sequence has not started; CheckTutorial turns it into FirstGacha.
	/// </summary>
	public static FirstTutorialStep _firstTutorialStep = FirstTutorialStep.None;
	
	/// <summary>
	/// Types saved as done; CheckIndividualTutorial treats any type missing from this list as still
	/// pending.
	/// </summary>
	public static List<IndividualTutorialType> _finishedIndividualTutorialList = new List<IndividualTutorialType>();
	/// <summary>
	/// Queue of unlocked tutorials; element 0 runs next, and SetIndividualTutorialFlag keeps it
	/// free of duplicates.
	/// </summary>
	public static List<IndividualTutorialType> _flaggedIndividualTutorialList = new List<IndividualTutorialType>();
	/// <summary>
	/// Any value other than None makes CheckTutorial return true.
	/// </summary>
	public static IndividualTutorialType _runningIndividualTutorialType = IndividualTutorialType.None;

	public static bool _Guild = false;
	public static bool _training = false;
	public static bool _extend = false;

	/// <summary>
	/// Names used to build the unlock popup text; a type with no entry gets an empty message.
	/// </summary>
	public static Dictionary<IndividualTutorialType,string> _individualTutorialToName = new Dictionary<IndividualTutorialType, string>
	{
		{IndividualTutorialType.All, "チュートリアルテスター"},
		{IndividualTutorialType.Boss, "ボス"},
		{IndividualTutorialType.AutoBattle, "オートバトル"},
		{IndividualTutorialType.GearChangeButton, "車体切り替えボタン"},
		{IndividualTutorialType.Shop, "ショップ"},
		{IndividualTutorialType.Factory, "ファクトリー"},
		{IndividualTutorialType.JunkShop, "ジャンクショップ"},
		{IndividualTutorialType.Bazzar, "バザー"},
		{IndividualTutorialType.Guild, "連合"},
		{IndividualTutorialType.BossTypeBuff, "ボスバフ"},
		{IndividualTutorialType.Garage, "ガレージ"},
		{IndividualTutorialType.Result, "リザルト"},
		{IndividualTutorialType.Expedition, "遠征"},
		{IndividualTutorialType.TrainingCenter, "トレーニングセンター"},
	};
	
	#region 開始終了

	/// <summary>
	/// チュートリアルをやるならtrue
	/// </summary>
	public static bool CheckTutorial()
	{
		// Returns true while the first-run step is inside the sequence or an individual tutorial
		// is running. Otherwise it may queue Expedition and return true, e.g. step Finish, nothing
		// running, level 4, two gears, TrainingCenter finished and Expedition not finished.
		int level = Player.Instance.Lv.Value;
		
		//チュートリアルのステップがなかったら
		if (_firstTutorialStep == FirstTutorialStep.None)
		{
			// The first check also starts the sequence, but only in memory; nothing is saved here.
			_firstTutorialStep = FirstTutorialStep.FirstGacha;
		}
		
		if ((_firstTutorialStep > FirstTutorialStep.None && _firstTutorialStep < FirstTutorialStep.Finish) 
		    || _runningIndividualTutorialType != IndividualTutorialType.None)
		{
			Debug.Log("CheckTutorial：チュートリアル中");
			return true;
		}

		if (!_finishedIndividualTutorialList.Contains(IndividualTutorialType.Expedition))
		{
			// Level must equal 4 exactly, so a player who passes level 4 before finishing
			// TrainingCenter never gets Expedition queued by this branch.
			if (Player.Instance.Gears.Count >=2 && level == 4 && _finishedIndividualTutorialList.Contains(IndividualTutorialType.TrainingCenter))
			{
				CheckIndividualTutorialReleaseSub(level, IndividualTutorialType.Expedition);
				Debug.Log("CheckTutorial：チュートリアル中");
				return true;
			}

			return false;
		}
		
		return false;
	}

	/// <summary>
	/// Home-based steps go through ToHomeScene. The two gacha result steps advance at once through
	/// NextTutorial. The other steps push a scene or start a comic.
	/// </summary>
	public static void TutorialAction()
	{
		switch (_firstTutorialStep)
		{
			case FirstTutorialStep.None:
				break;
			case FirstTutorialStep.FirstGacha:
				SceneMan.Push("FirstGacha");
				break;
			case FirstTutorialStep.FirstGachaEnd:
				SceneMan.Push("FirstGacha");
				break;
			case FirstTutorialStep.OpeningMovie:
				SceneMan.Push("Movie");
				break;
			case FirstTutorialStep.OpeningProduction:
				SceneMan.Push("OpeningProduction");
				break;
			case FirstTutorialStep.Comic1_1:
				ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.Opening);
				break;
			// The quest start, header hiding and scene push run in the callback handed to
			// WebViewManager.Show rather than straight away, keeping their own order: start the
			// demo quest, hide the header, then push the scene.
			case FirstTutorialStep.FirstQuest:
				//DemoQuestをそのままのタイミングで読み込むとリンクが無くなるので
				WebViewManager.Show("https://www.game.example/app_questtutorial/", () =>
				{
					VGQuestTPSManager.StartDemoQuest(Def.Define.ID_QUEST_DEMO);
					CommonUIMan.i.ShowHideHomeHeader(false);
					VGQuestTPSManager.PushSceneToQuestTPS();
				});
				break;
			case FirstTutorialStep.Comic_Line9_InputName:
				ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.InputName);
				break;
			case FirstTutorialStep.Comic1_2:
				ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.Opening2);
				break;
			case FirstTutorialStep.Gacha1:
				ToHomeScene();
				break;
			case FirstTutorialStep.Gacha1_Result:
				NextTutorial();
				break;
			case FirstTutorialStep.Gacha2:
				SceneMan.Push("Gacha");
				break;
			case FirstTutorialStep.Gacha2_Result:
				NextTutorial();
				break;
			case FirstTutorialStep.GachaExit:
				SceneMan.Push("Gacha");
				break;
			case FirstTutorialStep.TeamEdit:
				ToHomeScene();
				break;
			case FirstTutorialStep.QuestStage1:
				ToHomeScene();
				break;
			case FirstTutorialStep.Comic_Line10_BeforeFriendRequest:
				ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.AfterQuest);
				break;
			case FirstTutorialStep.FriendRequest:
				ToHomeScene();
				break;
			case FirstTutorialStep.ExplanationHomeQuestButton:
				ToHomeScene();
				break;
			case FirstTutorialStep.TrainingCenter_Intro:
					Debug.Log("TrainingCenter_Introは消えたのでスキップ");
					// These three steps advance in memory and recurse without saving:
					// TrainingCenter_Intro goes to Comic_Line15_TrainingCenter, then
					// TrainingCenter, then LastExplanation, which goes to ToHomeScene. The new
					// step is stored only by a later save.
					_firstTutorialStep = (FirstTutorialStep)((int) _firstTutorialStep + 1);
					TutorialAction();
				break;
			case FirstTutorialStep.Comic_Line15_TrainingCenter:
				Debug.Log("Comic_Line15_TrainingCenterは消えたのでスキップ");
					_firstTutorialStep = (FirstTutorialStep)((int) _firstTutorialStep + 1);
					TutorialAction();
				break;
			case FirstTutorialStep.TrainingCenter:
				Debug.Log("TrainingCenterは消えたのでスキップ");
					_firstTutorialStep = (FirstTutorialStep)((int) _firstTutorialStep + 1);
					TutorialAction();
				break;
			case FirstTutorialStep.Comic_Line11_BeforeGacha:
				ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.BeforGacha);
				break;
			case FirstTutorialStep.Comic_Line12_QuestGate:
				ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.Comic12);
				break;
			case FirstTutorialStep.LastExplanation:
				ToHomeScene();
				break;
			case FirstTutorialStep.Comic_Line16:
				ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.Comic16);
				break;
			case FirstTutorialStep.Finish:
				CommonUIMan.i.AllEnableButton();
				TitleScenePresenter.GoHomeOrLoginBonus();
				break;
			// No declared step lands here; a value past Finish, e.g. from NextTutorial called at
			// Finish, pushes HomeNew.
			default:
				SceneMan.Push("HomeNew");
				break;
		}
	}

	public static void TutorialActionPopUp()
	{
		TutorialAction();
	}

	/// <summary>
	/// There is no upper bound check, and the next step is acted on only inside the save callback,
	/// so the server holds the new step before its scene starts.
	/// </summary>
	public static void NextTutorial()
	{
		_firstTutorialStep = (FirstTutorialStep) ((int) _firstTutorialStep + 1);
		SaveFirstTutorialStep(()=>TutorialAction());
	}

	
	/// <summary>
	/// When HomeNew is already the active scene nothing is reloaded, so the home's own tutorial
	/// handler is called directly; with no Home instance the call is skipped.
	/// </summary>
	private static void ToHomeScene()
	{
		//もともと表示されていたらホームにいるためTutorialAction()は中に入れておく
		if (SceneManager.GetActiveScene().name != "HomeNew")
		{
			SceneMan.Push("HomeNew");
		}
		else
		{
			if (Home.Instance)
			{
				Home.Instance._tutorial.TutorialAction();
			}
		}
	}


	#endregion
	
	#region 個別

	/// <summary>
	/// Fallback run when no individual tutorial is queued. IndividualTutorialAction clears it on
	/// every path before returning, so it is never kept for a later call.
	/// </summary>
	private static Action _nonTutorialAction;
	/// <summary>
	/// チュートリアル用アクションへのエントリポイント
	/// </summary>
	/// <param name="nonTutorialAction">チュートリアルでない時に行われるアクション</param>
	public static void IndividualTutorialAction(Action nonTutorialAction = null)
	{
		// A null argument leaves the stored fallback as it is rather than clearing it.
		if (nonTutorialAction != null)
		{
			_nonTutorialAction = nonTutorialAction;
		}
		
		//チュートリアルの対象が登録されていなかったらnull
		if (_flaggedIndividualTutorialList.Count <= 0)
		{
			if (_nonTutorialAction != null)
			{
				_nonTutorialAction();
				_nonTutorialAction = null;
			}
			return;
		}
		_nonTutorialAction = null;
		
		// The head of the queue becomes the running type but stays queued. Only
		// EndIndividualTutorial removes it, so calling this again before then shows the same popup
		// a second time.
		SetRunningIndividualTutorial(_flaggedIndividualTutorialList[0]);

		string releaseName = string.Empty;
		// The popup text is the display name followed by a fixed unlock message on a new line.
		if (_individualTutorialToName.ContainsKey(_runningIndividualTutorialType))
		{
			releaseName = _individualTutorialToName[_runningIndividualTutorialType] + "\nが解放されました！";
		}

		// All, Boss, AutoBattle and GearChangeButton only set the running type here; nothing in
		// this method ends them, so CheckTutorial keeps returning true for them.
		switch (_runningIndividualTutorialType)
		{
			case IndividualTutorialType.All:
				break;
			case IndividualTutorialType.Boss:
				break;
			case IndividualTutorialType.AutoBattle:
				break;
			case IndividualTutorialType.GearChangeButton:
				break;
			case IndividualTutorialType.Shop:
			case IndividualTutorialType.Factory:
			case IndividualTutorialType.JunkShop:
			case IndividualTutorialType.Bazzar:
			case IndividualTutorialType.Guild:
			case IndividualTutorialType.BossTypeBuff:
			case IndividualTutorialType.Garage:
			case IndividualTutorialType.Result:
			case IndividualTutorialType.Expedition:
			case IndividualTutorialType.TrainingCenter:
				SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(string.Empty, releaseName,"次へ", pop =>
				{
					pop.Close();
						// This reads the static field when the button is pressed, not the value it
						// held when the popup opened. Comic cases leave the tutorial running.
						// Expedition pushes HomeNew and is still running.
						switch (_runningIndividualTutorialType)
						{
							case IndividualTutorialType.All:
								break;
							case IndividualTutorialType.Boss:
								break;
							case IndividualTutorialType.AutoBattle:
								break;
							case IndividualTutorialType.GearChangeButton:
								TutorialMan.EndIndividualTutorial();
								break;
							case IndividualTutorialType.Shop:
								TutorialMan.EndIndividualTutorial();
								break;
							case IndividualTutorialType.Factory:
								ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.Comic13);
								break;
							case IndividualTutorialType.JunkShop:
								TutorialMan.EndIndividualTutorial();
								break;
							case IndividualTutorialType.Bazzar:
								ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.Comic29);
								break;
							case IndividualTutorialType.Guild:
								ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.Comic_ReleaseGuild);
								break;
							case IndividualTutorialType.BossTypeBuff:
								TutorialMan.EndIndividualTutorial();
								break;
							case IndividualTutorialType.Garage:
								ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.Comic_Garage);
								break;
							case IndividualTutorialType.Result:
								break;
							case IndividualTutorialType.Expedition:
								SceneMan.Push("HomeNew");
								break;
							case IndividualTutorialType.TrainingCenter:
								ComicScenePresenter.StartComic(ComicScenePresenter.ComicType.Comic15);
								break;
							default:
								if (nonTutorialAction != null)
								{
									nonTutorialAction();
								}
								break;
						}
					});
				break;
		}
	}
	
	/// <summary>
	/// チュートリアルをやるならtrue
	/// </summary>
	public static bool CheckIndividualTutorial(IndividualTutorialType tutorialType, Action tutorialAction = null, Action nonTutorialAction = null)
	{
		// Any type not in the finished list counts as pending, whether or not it is queued or
		// unlocked. When the delegates are non-null, tutorialAction runs for a pending type and
		// nonTutorialAction for a finished one, never both.
		if (!_finishedIndividualTutorialList.Contains(tutorialType))
		{
			if (tutorialAction != null)
			{
				Debug.Log("個別チュートリアルを開始します。:" + tutorialType);
				tutorialAction();
			}
			return true;
		}

		if (nonTutorialAction != null)
		{
			nonTutorialAction();
		}
		
		return false;
	}

	private static int GetFacilityReleaseLevel(Def.Enum.FacilityType facilityType)
	{
		// The release level is cap_lv of the level 1 development row for that facility type. With
		// no row it returns -1, which any level of 0 or more passes in
		// CheckIndividualTutorialReleaseSub.
		DB.Master.m_facility_development dev = MasterBase<DB.Master.m_facility_development>.Find(x => x.type == (int)facilityType&& x.lv == 1);
		if(dev != null)
		{
			return dev.cap_lv;
		}
		else 
		{
			return -1;
		}
	}

	/// <summary>
	/// 他の機能が解放された時に呼ぶと、対応する個別チュートリアル対象リストに追加してくれる
	/// </summary>
	public static void CheckIndividualTutorialRelease()
	{
		// The calls run in a fixed order, which sets queue order. A player reaching level 4 with
		// Garage and TrainingCenter pending gets Garage queued first, so its popup plays first.
		// Expedition can join only when TrainingCenter is already finished, so it never joins in
		// the same pass.
		int level = Player.Instance.Lv.Value;
		
		//各施設を個別に書くより、まとめて書いて、Lvが上がった時に必ずこれを呼ぶことにした
		CheckIndividualTutorialReleaseSub(level, IndividualTutorialType.Factory);
		CheckIndividualTutorialReleaseSub(level, IndividualTutorialType.Garage);
		CheckIndividualTutorialReleaseSub(level, IndividualTutorialType.Bazzar);
		CheckIndividualTutorialReleaseSub(level, IndividualTutorialType.Guild);
		CheckIndividualTutorialReleaseSub(level, IndividualTutorialType.TrainingCenter);
		if (Player.Instance.Gears.Count >=2 && level == 4 && _finishedIndividualTutorialList.Contains(IndividualTutorialType.TrainingCenter))
		{
			CheckIndividualTutorialReleaseSub(level, IndividualTutorialType.Expedition);
		}

	}

	private static void CheckIndividualTutorialReleaseSub(int level, IndividualTutorialType type)
	{
		// A type with no case in GetIndividualTutorialReleaseLevel gets -1 and so passes the level
		// test at any level of 0 or more; CheckIndividualTutorial then gates on the finished list
		// only.
		int releaseLevel = GetIndividualTutorialReleaseLevel(type);
		if (level >= releaseLevel && CheckIndividualTutorial(type))
		{
			SetIndividualTutorialFlag(type);
			Debug.Log("現在レベルが" + level + "で" + releaseLevel + "以上、かつ当該チュートリアルが未完了のため、" + type + "のチュートリアルを開始");
		}
	}

	/// <summary>
	/// 指定されたチュートリアルが解放されるレベルを取得
	/// </summary>
	public static int GetIndividualTutorialReleaseLevel(IndividualTutorialType type)
	{
		// Guild uses the player's guild level. Garage, TrainingCenter and Expedition use 4, and
		// AutoBattle uses 5. Factory and Bazzar come from the facility master. Every other type
		// stays at -1.
		int releaseLevel = -1;
		Def.Enum.FacilityType facilityType = Def.Enum.FacilityType.none;
		
		switch (type)
		{
			//モードの解放ならその他の施設は条件に含まれない
			case IndividualTutorialType.Guild:
				releaseLevel = Player.Instance.GetGuildEnableLevel();
				break;
			case IndividualTutorialType.Garage:
				releaseLevel = 4; //ガレージ：4
				break;
			case IndividualTutorialType.TrainingCenter:
				releaseLevel = 4;
				break;
			case IndividualTutorialType.Expedition:
				releaseLevel = 4;
				break;
			case IndividualTutorialType.AutoBattle:
				releaseLevel = 5;
				break;

			//施設の解放はこちらでまとめて行う
			case IndividualTutorialType.Factory:
				facilityType = Def.Enum.FacilityType.Factory;
				break;
			case IndividualTutorialType.Bazzar:
				facilityType = Def.Enum.FacilityType.GearBazaar;
				break;
		}

		if (facilityType != Def.Enum.FacilityType.none)
		{
			releaseLevel = GetFacilityReleaseLevel(facilityType);
		}

		return releaseLevel;
	}
	
	/// <summary>
	/// Appends at the tail, so play order follows flag order. The finished list is not checked
	/// here.
	/// </summary>
	public static void SetIndividualTutorialFlag(IndividualTutorialType type)
	{
		if (!_flaggedIndividualTutorialList.Contains(type))
		{
			_flaggedIndividualTutorialList.Add(type);
		}
	}

	public static void SetRunningIndividualTutorial(IndividualTutorialType type)
	{
		_runningIndividualTutorialType = type;
	}
	
	#endregion
	
	#region Save

	/// <summary>
	/// The step is sent as it stands at call time, but the callback reads the field again on
	/// completion. Each save that completes while the step is Finish sends one Adjust event before
	/// onDone runs.
	/// </summary>
	public static void SaveFirstTutorialStep(Action onDone = null)
	{
		GameApi.SaveFirstTutorialStep(_firstTutorialStep, () =>
		{
			if (_firstTutorialStep == FirstTutorialStep.Finish)
			{
				Debug.Log("チュートリアルが完了したためAdjust送信");
				AdjustEvent adjustEvent = new AdjustEvent("YOUR_ADJUST_EVENT_TOKEN");
				Adjust.trackEvent(adjustEvent);
			}
			onDone?.Invoke();
		});
	}

	/// <summary>
	/// Replay starts at OpeningMovie, so the two FirstGacha steps are not replayed. Individual
	/// tutorial lists are left unchanged.
	/// </summary>
	public static void ResetSave()
	{
		_firstTutorialStep = FirstTutorialStep.OpeningMovie;
		SaveFirstTutorialStep();
		Debug.Log("チュートリアル状態をリセット");
	}

	/// <summary>
	/// Only removes the type from the queue. It stays in the finished list, so
	/// CheckIndividualTutorial still reports it done.
	/// </summary>
	public static void ResetIndividualTutorial(IndividualTutorialType type)
	{
		if (_flaggedIndividualTutorialList.Contains(type))
		{
			_flaggedIndividualTutorialList.Remove(type);
		}
	}

	/// <summary>
	/// 遊び方報酬の受取に必要
	/// </summary>
	public static void EndFirstTutorial()
	{
		// Jumps straight to Finish and saves, which sends the completion event, but it does not
		// call TutorialAction.
		_firstTutorialStep = FirstTutorialStep.Finish;
		SaveFirstTutorialStep();
	}
	
	public static void EndIndividualTutorialAll()
	{
		// One save request is sent per type except None. Each successful one also calls
		// IndividualTutorialAction. The queue is cleared after every request has been issued.
		foreach (IndividualTutorialType type in Enum.GetValues(typeof (IndividualTutorialType)))
		{
			//未設定なら何もせず、次のチュートリアル
			if (type == IndividualTutorialType.None)
			{
				continue;
			}
			
			EndIndividualTutorial(type);
		}
		
		_flaggedIndividualTutorialList.Clear();
	}
	
	public static void EndIndividualTutorial(IndividualTutorialType type)
	{
		// On success the type is recorded as finished without duplication, removed from the queue
		// and no longer running. IndividualTutorialAction then starts the next queued type, if
		// any.
		GameApi.SaveFinishedIndividualTutorial(type, () =>
		{
			//終了したものをリストに追加
			if (!_finishedIndividualTutorialList.Contains(type))
			{
			_finishedIndividualTutorialList.Add(type);
			}

			//チュートリアル対象リストに入っていたら削除
			if (_flaggedIndividualTutorialList.Contains(type))
			{
				_flaggedIndividualTutorialList.Remove(type);
				Debug.Log("Remove:" + type);
			}
			
			SetRunningIndividualTutorial(IndividualTutorialType.None);
			IndividualTutorialAction();
		},error =>
		{
			Debug.Log("個別チュートリアルの終了失敗：" + error);
			
			// In the editor or a debug build the same bookkeeping runs despite the failed save, so
			// the chain goes on. In other builds nothing changes: the type stays running and
			// queued, and CheckTutorial keeps returning true.
			if (Application.isEditor || Debug.isDebugBuild)
			{
				//セーブできなくてもリストから取る。
			
				//終了したものをリストに追加
				if (!_finishedIndividualTutorialList.Contains(type))
				{
					_finishedIndividualTutorialList.Add(type);
				}

				//チュートリアル対象リストに入っていたら削除
				if (_flaggedIndividualTutorialList.Contains(type))
				{
					_flaggedIndividualTutorialList.Remove(type);
					Debug.Log("Remove:" + type);
				}

				SetRunningIndividualTutorial(IndividualTutorialType.None);
				IndividualTutorialAction();
			}
			
		});
	}

	public static void EndIndividualTutorial()
	{
		// Ends whichever type is running; the popup callbacks use this overload.
		EndIndividualTutorial(_runningIndividualTutorialType);
	}

	
	//ローカル保存用
	private static string GetFlaggedIndividualTutorialSaveKey(IndividualTutorialType type)
	{
		// The key is the prefix plus the member name, e.g. Guild gives
		// "FlaggedIndividualTutorial_Guild".
		string correctTutorialKeyClass = "FlaggedIndividualTutorial_";
		return correctTutorialKeyClass + type;
	}
	#endregion
	#region Debug

	/// <summary>
	/// ボタンを無効化
	/// </summary>
	/// <typeparam name="PresenterClass">どのボタンを無効に</typeparam>
	/// <param name="enableButton">どのボタンを有効に</param>
	public static List<Button> DisableSceneButton<PresenterClass>(GameObject enableButton = null) where PresenterClass :  Component
	{
		// Searches the first PresenterClass object in the scene and every Button beneath it,
		// inactive ones included. Only buttons that were enabled are switched off and returned, so
		// re-enabling the result does not turn on buttons that were off before. Example: five
		// buttons, one already off, one being enableButton, returns three. If enableButton has no
		// Button, every button is disabled. A missing presenter gives an empty list.
		List<Button> es = new List<Button>();
		
		Button setButton = null;
		if (enableButton != null)
		{
			setButton = enableButton.gameObject.GetComponent<Button>();
		}

		//シーンに存在するPresenterクラスのコンポーネントボタン以下を
		PresenterClass go = (PresenterClass) UnityEngine.Object.FindObjectOfType(typeof(PresenterClass));
		if (go)
		{
			Button[] buttons = go.GetComponentsInChildren<Button>(true);
			foreach (Button component in buttons)
			{
				if (setButton != null)
				{
					//もし指定されたボタンだったらTrue
					if (component != setButton)
					{
						if (component.enabled == true)
						{
							component.enabled = false;
							es.Add(component);
						}
					}
					else
					{
						component.enabled = true;	
					}
				}
				else
				{
					if (component.enabled == true)
					{
						component.enabled = false;
						es.Add(component);
					}	
				}
			}
			Debug.Log(es.Count + "個のボタンを無効にしました");
			return es;
		}
		
		Debug.Log("Presenterクラスが見つかりません:"+typeof(PresenterClass));
		return es;
	}
	#endregion


	/// <summary>
	/// 新チュートリアルまでのデバッグ
	/// </summary>
	/// <param name="message"></param>
	public static void DebugTutorialPopUp(string message)
	{
		// The message is used as both title and body. Confirming closes the popup and advances one
		// first-run step.
		SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(message, message, "はい", pop =>
		{
			pop.Close();
			NextTutorial();
		});
	}
	public static void MessagePopUp(string msg)
	{
		// Closing changes no tutorial state.
		SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(string.Empty, msg, "とじる", pop =>
		{
			pop.Close();
		});
	}
}
