/*
 * Drives a pop-up that shows one character's details, with a Spine model, skill, description and
 * voice panels, evolution toggles, a lock toggle and scenario buttons. OnEnable wires the buttons
 * and tweens once the object becomes active, and Init then binds a character and sets which
 * evolution stages, voice buttons and scenarios are unlocked by level. The pop-up switches between
 * an info view and an enlarged character view, and separately among the skill, description and
 * voice panels. Evolution changes fade the skeleton's slots out, swap the evolution level and fade
 * them back in. A shared counter decides whether the OK button may reappear.
 */
using System;
using System.Collections.Generic;
using UniRx;
using Spine.Unity;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Spine;

public class CharacterDetailPopUpNew : CommonPopUp, ICommmonUIState
{

	/// <summary>
	/// Last enabled instance, assigned in OnEnable.
	/// </summary>
	public static CharacterDetailPopUpNew i;

	/// <summary>
	/// Scale given to the parent of the selected tab button (skill, description or voice);
	/// unselected tabs go back to 1.0.
	/// </summary>
	[SerializeField]
	float _BtnSize;

	TChara _TChara;

	[SerializeField]
	Button _BtnSkillPanel;

	[SerializeField]
	Toggle _TglEvo1;
	[SerializeField]
	Toggle _TglEvo2;
	[SerializeField]
	Toggle _TglEvo3;
	[SerializeField]
	Button _Scenario1;
	[SerializeField]
	Button _Scenario2;
	[SerializeField]
	Button _Scenario3;
	[SerializeField]
	Button _BtnLoope;
	[SerializeField]
	Button _BtnHiddneLoope;
	[SerializeField]
	Button _BtnSkill;
	[SerializeField]
	Button _BtnDesc;
	[SerializeField]
	Button _BtnVoice;
	[SerializeField]
	Button _BtnLock;
	[SerializeField]
	Button _BtnOk;
	/// <summary>
	/// Raised by Init when the pop-up is pushed as a common UI and lowered by the back action;
	/// ToInfoMode shows the OK button only while this is below 1.
	/// </summary>
	public int btnoks;
	[SerializeField]
	Button _GoSkills;
	[SerializeField]
	Button _GoSpSkills;
	[SerializeField]
	TweenPos _TweenCharaSpine;
	[SerializeField]
	TweenPos _TweenSkill;
	[SerializeField]
	TweenPos _TweenInfo;
	[SerializeField]
	TweenPos _TweenDesc;
	[SerializeField]
	TweenPos _TweenVoice;
	[SerializeField]
	TweenPos _TweenBtn;
	[SerializeField]
	CharacterScaleUp _CharacterScaleUp;
	[SerializeField]
	GameObject _GoSkill;
	[SerializeField]
	GameObject _GoSpSkill;
	[SerializeField]
	GameObject _GoSpSkillVoice;
	[SerializeField]
	GameObject _GoLock;
	[SerializeField]
	GameObject _TglEvo0;
	[SerializeField]
	GameObject _GoSkillss;
	[SerializeField]
	GameObject _GoSpSkillss;
	[SerializeField]
	GameObject _GoSkillTex;
	[SerializeField]
	GameObject _GoSpSkillTex;
	[SerializeField]
	GameObject _TxtCv;

	[SerializeField]
	public CommonUIMan _CommonUIMan;

	/// <summary>
	/// Every Button under the voice panel, in hierarchy order; each index picks the clip that
	/// plays, as mapped in OnEnable.
	/// </summary>
	Button[] _BtnVoiceArr;
	/// <summary>
	/// Voice buttons for the second variant of each voice type, locked in Init below Lv10.
	/// </summary>
	List<Button> _BtnEvo2VoiceList = new List<Button>();
	/// <summary>
	/// Voice buttons for the third variant of each voice type, locked in Init unless Lv is exactly
	/// 50.
	/// </summary>
	List<Button> _BtnEvo3VoiceList = new List<Button>();
	/// <summary>
	/// Resting position and scale of the Spine tween target, captured when its opening tween ends
	/// and restored by ToInfoMode.
	/// </summary>
	Vector3 _DefPos;
	Vector3 _DefScale;
	/// <summary>
	/// Source of the clip started by a voice button, stopped before the next one plays.
	/// </summary>
	AudioSource _AudioSource;

	ExposedList<Slot> _SlotList;
	/// <summary>
	/// Caches the slots of the first child SkeletonAnimation on first access; stays null, and is
	/// looked up again, while no such child exists.
	/// </summary>
	public ExposedList<Slot> _slotList
	{
		get
		{
			if (_SlotList == null)
			{
				var lSkeletonAnimation = GetComponentInChildren<SkeletonAnimation>();
				if (lSkeletonAnimation != null)
				{
					var lSkeleton = lSkeletonAnimation.skeleton;
					_SlotList = lSkeleton.slots;
				}
			}
			return _SlotList;
		}
	}
	CharaEvLv _CharaEvLv;
	/// <summary>
	/// Cached lookup of the child CharaEvLv that holds and switches the shown evolution level.
	/// </summary>
	public CharaEvLv _charaEvLv
	{
		get
		{
			if (!_CharaEvLv)
			{
				_CharaEvLv = GetComponentInChildren<CharaEvLv>();
			}
			return _CharaEvLv;
		}
	}

	enum InfoMode
	{
		none,
		skill,
		desc,
		voice,
	}
	InfoMode _InfoMode;

	enum CharaMode
	{
		info,
		chara,
	}
	CharaMode _CharaMode;
	/// <summary>
	/// Static so that Init on any instance can stop the standby voice an earlier pop-up started.
	/// </summary>
	static AudioSource gAudioSource;
	/// <summary>
	/// Enabled state of the skeleton animation before an evolution fade, restored when the fade
	/// ends.
	/// </summary>
	bool _OriActive = false;
	/// <summary>
	/// True while an evolution fade runs, so further toggle events can't start a second one.
	/// </summary>
	bool _Changing = false;

	public virtual string _uiName { get { return string.Empty; } }
	public HeaderMode _headerMode { get { return HeaderMode.none; } }
	public bool _showSideMenu { get { return false; } }
	public SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.none; } }
	/// <summary>
	/// Lowers the counter, closes the top pop-up and runs _OnExit; in the CharaMerge scene, for
	/// rarity 3 or lower, it also moves the list's mask to a fixed position and sets ALChara to 1.
	/// </summary>
	public Action _onClickBack { get { return delegate ()
		{
			btnoks -= 1;
			PopUpMan.CloseLast();

			if (_OnExit != null)
			{
				_OnExit();
			}

			if (SceneManager.GetActiveScene().name == "CharaMerge" && _TChara._mChara.rarity <= 3)
			{
				NewCharaListPopUpContents.i._CharaMask.transform.position = new Vector3(2, 26, 100);
				NewCharaListPopUpContents.i.ALChara = 1;
			}
		}; } }

	/// <summary>
	/// Call after the object is active, since OnEnable fills the voice lists this method locks.
	/// With aOkButtonFlag false the OK button is hidden and the pop-up is pushed onto CommonUIMan.
	/// </summary>
	public void Init(TChara aTChara, bool aOkButtonFlag = false)
	{
		Debug.Log("<color=blue>キャラクターの詳細情報を見せる</color>");

		_TChara = aTChara;
		_InfoMode = InfoMode.none;
		_CharaMode = CharaMode.info;
		GetComponent<UISysTCharaRoot>()._data = aTChara;
		if (gAudioSource && gAudioSource.isPlaying)
		{
			gAudioSource.Stop();
		}
		if (!aOkButtonFlag)
		{
			_BtnOk.gameObject.SetActive(false);
			CommonUIMan.i.PushCommonUI(this);
			btnoks++;
		}

		GetComponentInChildren<UISysTCharaSpine>()._OnLoadDone = delegate ()
		{
			// Standby variant by level: below 10 plays variant 1; any other level except 50 picks
			// 1 or 2, because Random.Range with ints excludes the max; exactly 50 picks 1 to 3.
			if (_TChara.Lv < 10)
				gAudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.standby, 1);
			else if (_TChara.Lv != 50)
				gAudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.standby, UnityEngine.Random.Range(1, 3));
			else
				gAudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.standby, UnityEngine.Random.Range(1, 4));
		};

		// Rarity 3 or lower hides all three evolution toggles; the toggle below is still set on,
		// so the shown evolution level follows the same rule either way.
		if (_TChara._mChara.rarity <= 3)
		{
			_TglEvo1.gameObject.SetActive(false);
			_TglEvo2.gameObject.SetActive(false);
			_TglEvo3.gameObject.SetActive(false);
		}
		if (_TChara.Lv < 10)
			_TglEvo1.isOn = true;
		else if (_TChara.Lv != 50)
			_TglEvo2.isOn = true;
		else
			_TglEvo3.isOn = true;

		// uId 0 hides the lock button. Otherwise the images are white while locked and gray while
		// unlocked.
		if (_TChara.uId != 0)
		{
			if (_TChara._isLocked)
			{
				Image[] lImage = _BtnLock.GetComponentsInChildren<Image>();
				for (int i = 0; i < lImage.Length; i++)
				{
					lImage[i].color = Color.white;
				}
			}
			else
			{
				Image[] lImage = _BtnLock.GetComponentsInChildren<Image>();
				for (int i = 0; i < lImage.Length; i++)
				{
					lImage[i].color = Color.gray;
				}
			}

			// Flips the lock flag, recolors the button and refreshes the lock icons of whichever
			// character list pop-up is open.
			_BtnLock.SetOnClick(null, delegate
			{
				_TChara._isLocked = !_TChara._isLocked;

				if (_TChara._isLocked)
				{
					Image[] lImage = _BtnLock.GetComponentsInChildren<Image>();
					for (int i = 0; i < lImage.Length; i++)
					{
						lImage[i].color = Color.white;
					}
				}
				else
				{
					Image[] lImage = _BtnLock.GetComponentsInChildren<Image>();
					for (int i = 0; i < lImage.Length; i++)
					{
						lImage[i].color = Color.gray;
					}
				}

				if (CharaListPopUpContents.i)
				{
					CharaListPopUpContents.i._Scroller.RefreshActiveCellViews();
					CharaListPopUpContents.i.UpdateLockIcon();
				}
				if (NewCharaListPopUpContents.i)
				{
					NewCharaListPopUpContents.i._Scroller.RefreshActiveCellViews();
					NewCharaListPopUpContents.i.UpdateLockIcon();
				}
			});
		}
		else
		{
			_BtnLock.gameObject.SetActive(false);
		}

		GameObject lInst;
		// The label lives in the _GoLock template, so setting its text before each Instantiate
		// makes the clone carry that text.
		Text lText = _GoLock.GetComponentInChildren<Text>(true);

		// Below Lv10 the second toggle and every second-variant voice button get a lock overlay;
		// for example Lv 5 also fails the Lv 50 check below and locks both stages.
		if (_TChara.Lv < 10)
		{
			_TglEvo2.targetGraphic.color = Color.gray;
			_TglEvo2.enabled = false;
			lText.text = "Lv10で開放";

			lInst = Instantiate(_GoLock);
			lInst.transform.SetParent(_TglEvo2.transform);
			lInst.transform.ResetLocalTransform();
			lInst.SetActive(true);

			foreach (Button wBtn in _BtnEvo2VoiceList)
			{
				wBtn.enabled = false;
				wBtn.SetActiveColor(false);
				lText.text = "Lv10で開放";

				lInst = Instantiate(_GoLock);
				lInst.transform.SetParent(wBtn.transform);
				lInst.transform.ResetLocalTransform();
				lInst.SetActive(true);
			}
		}
		// Any level other than 50 locks the third stage and its voice buttons.
		if (_TChara.Lv != 50)
		{
			_TglEvo3.targetGraphic.color = Color.gray;
			_TglEvo3.enabled = false;
			lText.text = "Lv50で解放";

			lInst = Instantiate(_GoLock);
			lInst.transform.SetParent(_TglEvo3.transform);
			lInst.transform.ResetLocalTransform();
			lInst.SetActive(true);

			foreach (Button wBtn in _BtnEvo3VoiceList)
			{
				wBtn.enabled = false;
				wBtn.SetActiveColor(false);
				lText.text = "Lv50で解放";

				lInst = Instantiate(_GoLock);
				lInst.transform.SetParent(wBtn.transform);
				lInst.transform.ResetLocalTransform();
				lInst.SetActive(true);
			}
		}

		if (_TChara._mChara._mSpecialSkill == null)
		{
			_GoSpSkillVoice.SetActive(false);
		}

		// Scenarios 1 to 3 map to the three buttons; CheckScenarioLevel sets each one's level
		// gate.
		SetScenarioButton(_Scenario1, 1);
		SetScenarioButton(_Scenario2, 2);
		SetScenarioButton(_Scenario3, 3);
	}

	void OnEnable()
	{
		i = this;
		// Hides the template itself; Init shows only the clones.
		_GoLock.SetActive(false);

		// Records the model's resting position and scale once its opening tween ends and shares
		// them with _CharacterScaleUp, which works from the same values.
		_TweenCharaSpine.Run(delegate (GameObject go)
		{
			_DefPos = _TweenCharaSpine.transform.localPosition;
			_DefScale = _TweenCharaSpine.transform.localScale;
			_CharacterScaleUp._DefPos = _DefPos;
			_CharacterScaleUp._DefScale = _DefScale;
		}, false);

		// One shared event serves all three toggles, so a change on any of them calls OnToggleEvo,
		// which then reads the isOn state of all three.
		Toggle.ToggleEvent lTglEvent = new Toggle.ToggleEvent();
		lTglEvent.AddListener(OnToggleEvo);
		_TglEvo1.onValueChanged = lTglEvent;
		_TglEvo2.onValueChanged = lTglEvent;
		_TglEvo3.onValueChanged = lTglEvent;
		_TglEvo1.isOn = false;
		_TglEvo2.isOn = false;
		_TglEvo3.isOn = false;
		_TweenDesc.gameObject.SetActive(false);
		_TweenVoice.gameObject.SetActive(false);

		ToSkillMode();
		_BtnSkill.SetOnClick(null, delegate
		{
			ToSkillMode();
		});
		_BtnDesc.SetOnClick(null, delegate
		{
			ToDescriptionMode();
		});

		_BtnVoice.SetOnClick(null, delegate
		{
			ToVoiceMode();
		});
		// The _GoSkills button shows the special-skill list and brightens its tab, graying the
		// normal tab; _GoSpSkills does the reverse.
		_GoSkills.SetOnClick(null, delegate
		{
			_GoSpSkillss.gameObject.SetActive(true);
			_GoSkillss.gameObject.SetActive(false);
			_GoSpSkill.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
			_GoSkill.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
			_GoSpSkillTex.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
			_GoSkillTex.GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
		});
		_GoSpSkills.SetOnClick(null, delegate
		{
			_GoSpSkillss.gameObject.SetActive(false);
			_GoSkillss.gameObject.SetActive(true);
			_GoSpSkill.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
			_GoSkill.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
			_GoSpSkillTex.GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
			_GoSkillTex.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
		});
		// The hidden button only enters the character view and does nothing when already there;
		// _BtnLoope toggles both ways.
		_BtnHiddneLoope.SetOnClick(null, delegate
		{
			switch (_CharaMode)
			{
				case CharaMode.info:
					ToCharaMode();
					break;
				case CharaMode.chara:
					break;
			}
		});

		_BtnLoope.SetOnClick(null, delegate
		{
			switch (_CharaMode)
			{
				case CharaMode.info:
					ToCharaMode();
					break;
				case CharaMode.chara:
					ToInfoMode();
					break;
			}
		});
		_BtnOk.SetOnClick(null, delegate
		{
			_onClickBack();
		});

		// The fixed indices need at least 23 buttons. Indices 1,5,9,12,15,18,21 are the second
		// variant of each voice type, and 2,6,10,13,16,19,22 the third.
		_BtnVoiceArr = _TweenVoice.GetComponentsInChildren<Button>();
		_BtnEvo2VoiceList.Add(_BtnVoiceArr[1]);
		_BtnEvo2VoiceList.Add(_BtnVoiceArr[5]);
		_BtnEvo2VoiceList.Add(_BtnVoiceArr[9]);
		_BtnEvo2VoiceList.Add(_BtnVoiceArr[12]);
		_BtnEvo2VoiceList.Add(_BtnVoiceArr[15]);
		_BtnEvo2VoiceList.Add(_BtnVoiceArr[18]);
		_BtnEvo2VoiceList.Add(_BtnVoiceArr[21]);
		_BtnEvo3VoiceList.Add(_BtnVoiceArr[2]);
		_BtnEvo3VoiceList.Add(_BtnVoiceArr[6]);
		_BtnEvo3VoiceList.Add(_BtnVoiceArr[10]);
		_BtnEvo3VoiceList.Add(_BtnVoiceArr[13]);
		_BtnEvo3VoiceList.Add(_BtnVoiceArr[16]);
		_BtnEvo3VoiceList.Add(_BtnVoiceArr[19]);
		_BtnEvo3VoiceList.Add(_BtnVoiceArr[22]);

		for (int i = 0; i < _BtnVoiceArr.Length; i++)
		{
			// Each button passes its own index. The chain increments lIndex after every
			// comparison, so index n matches the n-th if: 0–2 standby 1–3, 3 skill name, 4–6 skill
			// 1–3, 7 ultimate name, 8–10 ultimate 1–3, 11–13 win, 14–16 lose, 17–19 level up,
			// 20–22 hit. Higher indices play nothing.
			_BtnVoiceArr[i].SetOnClickNoSound(i, delegate (object a)
			{
				int lType = (int)a;
				int lIndex = 0;

				if (_AudioSource && _AudioSource.isPlaying)
				{
					_AudioSource.Stop();
				}

				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.standby, 1);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.standby, 2);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.standby, 3);

				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.skillname, 0);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.skill, 1);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.skill, 2);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.skill, 3);

				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.ultimateskillname, 0);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.ultimateskill, 1);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.ultimateskill, 2);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.ultimateskill, 3);

				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.win, 1);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.win, 2);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.win, 3);

				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.lose, 1);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.lose, 2);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.lose, 3);

				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.levelup, 1);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.levelup, 2);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.levelup, 3);

				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.hit, 1);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.hit, 2);
				if (lType == lIndex++)
					_AudioSource = SoundMan.i.PlayVoice(_TChara._mChara.id, Def.Enum.VoiceType.hit, 3);

			});
		}

		_CharacterScaleUp._TweenCharaSpine = _TweenCharaSpine;
	}

	/// <summary>
	/// Removes the pop-up from the common UI stack so it isn't left there after destruction.
	/// </summary>
	void OnDestroy()
	{
		CommonUIMan.RemoveCommonUI(this);
	}

	/// <summary>
	/// Works only when a stage differs from the model's current _EvLv (toggle 1 maps to 0, 2 to 1,
	/// 3 to 2) and no fade is running.
	/// </summary>
	void OnToggleEvo(bool aOn)
	{
		if (!_charaEvLv)
		{
			return;
		}
		float lAlpha = 1.0f;

		bool lChange = false;
		if (_TglEvo1.isOn && _charaEvLv._EvLv != 0)
			lChange = true;
		if (_TglEvo2.isOn && _charaEvLv._EvLv != 1)
			lChange = true;
		if (_TglEvo3.isOn && _charaEvLv._EvLv != 2)
			lChange = true;

		if (lChange && !_Changing)
		{
			_Changing = true;
			// The skeleton is frozen with timeScale 0 and forced enabled for the fade; both are
			// restored in the final callback.
			_OriActive = _charaEvLv._skeletonAnimation.enabled;

			_charaEvLv._skeletonAnimation.timeScale = 0.0f;
			_charaEvLv._skeletonAnimation.enabled = true;
			_TglEvo1.enabled = false;
			_TglEvo2.enabled = false;
			_TglEvo3.enabled = false;

			// Fades the alpha of every slot from 1 to 0 over 0.25 s. lAlpha is captured by both
			// the getter and setter, so the second tween starts from the 0 the first one left.
			DOTween.To(
				delegate ()
				{
					return lAlpha;
				},
				delegate (float n)
				{
					lAlpha = n;
					_slotList.ForEach(delegate (Slot a)
					{
						a.a = lAlpha;
					});
				},
				0f,
				0.25f
			)
			.OnComplete(delegate ()
			{
				// The level is switched while the model is invisible, then faded back to 1 over
				// another 0.25 s.
				if (_TglEvo1.isOn && _charaEvLv._EvLv != 0)
					_charaEvLv.SetEvLv(0);
				if (_TglEvo2.isOn && _charaEvLv._EvLv != 1)
					_charaEvLv.SetEvLv(1);
				if (_TglEvo3.isOn && _charaEvLv._EvLv != 2)
					_charaEvLv.SetEvLv(2);

				DOTween.To(
					delegate ()
					{
						return lAlpha;
					},
					delegate (float n)
					{
						lAlpha = n;
						_slotList.ForEach(delegate (Slot a)
						{
							a.a = lAlpha;
						});
					},
					1f,
					0.25f
				)
				.OnComplete(delegate ()
				{
					// Re-enables toggles from the character's own evolution level: stage 2 needs
					// _evLv above 0, stage 3 above 1.
					_TglEvo1.enabled = true;
					_TglEvo2.enabled = _TChara._evLv > 0;
					_TglEvo3.enabled = _TChara._evLv > 1;

					_Changing = false;
					_charaEvLv._skeletonAnimation.timeScale = 1.0f;
					_charaEvLv._skeletonAnimation.enabled = _OriActive;
				});
			});
		}
	}
	/// <summary>
	/// Enters the character view: shrinks the mode button, enables tapping on the model, hides the
	/// common UI and OK button, and slides out whichever panel the current info mode shows. Each
	/// tween runs with the argument ShowHide* uses for hiding.
	/// </summary>
	void ToCharaMode()
	{
		_CharaMode = CharaMode.chara;

		_BtnLoope.transform.parent.DOScale(0.75f, 0.25f);
		_BtnLoope.transform.Translate(0, 24, 0);
		_BtnLoope.GetComponent<Image>().color = new Color(1f, 1f, 1f, 0.38f);

		_CharacterScaleUp.m_canTap = true;
		_TglEvo0.gameObject.SetActive(false);
		_TxtCv.SetActive(false);

		CommonUIMan.i.gameObject.SetActive(false);
		_BtnOk.gameObject.SetActive(false);

		_TweenBtn.Run(false);
		switch (_InfoMode)
		{
			case InfoMode.none:
				_TweenInfo.Run(true);
				_TweenSkill.Run(true);
				break;
			case InfoMode.skill:
				_TweenInfo.Run(true);
				_TweenSkill.Run(true);
				break;
			case InfoMode.desc:
				_TweenDesc.Run(true);
				break;
			case InfoMode.voice:
				_TweenVoice.Run(true);
				break;
		}
	}

	/// <summary>
	/// Reverses ToCharaMode, then tweens the model back to the resting position and scale saved in
	/// OnEnable. The OK button returns after 130 ms, and only when the counter is below 1.
	/// </summary>
	void ToInfoMode(bool aOkButtonFlag = false)
	{
		_CharaMode = CharaMode.info;

		_BtnLoope.transform.parent.DOScale(1.0f, 0.25f);
		_BtnLoope.transform.Translate(0, -18, 0);
		_BtnLoope.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);

		_CharacterScaleUp.m_canTap = false;
		if (btnoks < 1)
			UniRx.Observable.Timer(TimeSpan.FromMilliseconds(130))
			.Subscribe(_ =>
			{
				_BtnOk.gameObject.SetActive(true);
			});
		_TweenBtn.Run(true);
		_TglEvo0.gameObject.SetActive(true);
		CommonUIMan.i.gameObject.SetActive(true);

		switch (_InfoMode)
		{
			case InfoMode.none:
				_TweenInfo.Run(false);
				_TweenSkill.Run(false);
				break;
			case InfoMode.skill:
				_TweenInfo.Run(false);
				_TweenSkill.Run(false);
				break;
			case InfoMode.desc:
				_TweenDesc.Run(false);
				break;
			case InfoMode.voice:
				_TweenVoice.Run(false);
				break;
		}

		_TweenCharaSpine.transform.DOLocalMove(_DefPos, 0.25f);
		_TweenCharaSpine.transform.DOScale(_DefScale, 0.25f);
	}

	/// <summary>
	/// Returns early if already in this mode so the tab tweens don't rerun. It also resets the
	/// skill area to the normal list with the special tab grayed.
	/// </summary>
	void ToSkillMode()
	{
		if (_InfoMode == InfoMode.skill)
		{
			return;
		}
		ShowHideSkill(true);
		ShowHideDesc(false);
		ShowHideVoice(false);
		_InfoMode = InfoMode.skill;

		_GoSpSkillss.gameObject.SetActive(false);
		_GoSkillss.gameObject.SetActive(true);
		_GoSpSkill.GetComponent<Image>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
		_GoSpSkillTex.GetComponent<Text>().color = new Color(0.5f, 0.5f, 0.5f, 1f);
	}

	void ToDescriptionMode()
	{
		if (_InfoMode == InfoMode.desc)
		{
			return;
		}
		ShowHideSkill(false);
		ShowHideDesc(true);
		ShowHideVoice(false);
		_InfoMode = InfoMode.desc;
	}

	void ToVoiceMode()
	{
		if (_InfoMode == InfoMode.voice)
		{
			return;
		}
		ShowHideSkill(false);
		ShowHideDesc(false);
		ShowHideVoice(true);
		_InfoMode = InfoMode.voice;
	}

	/// <summary>
	/// Activates the panels before tweening so the show is visible; when hiding, the completion
	/// callback deactivates them.
	/// </summary>
	void ShowHideSkill(bool aShow)
	{
		if (aShow)
		{
			_BtnSkill.transform.parent.DOScale(_BtnSize, 0.25f);
		}
		else
		{
			_BtnSkill.transform.parent.DOScale(1.0f, 0.25f);
		}

		if (aShow)
		{
			_TweenSkill.gameObject.SetActive(true);
			_TweenInfo.gameObject.SetActive(true);
		}

		_TweenSkill.Run(delegate (GameObject go)
		{
			if (!aShow)
			{
				go.SetActive(false);
			}
		}, !aShow);

		_TweenInfo.Run(delegate (GameObject go)
		{
			if (!aShow)
			{
				go.SetActive(false);
			}
		}, !aShow);
	}

	void ShowHideDesc(bool aShow)
	{
		if (aShow)
		{
			_BtnDesc.transform.parent.DOScale(_BtnSize, 0.25f);
		}
		else
		{
			_BtnDesc.transform.parent.DOScale(1.0f, 0.25f);
		}

		if (aShow)
		{
			_TweenDesc.gameObject.SetActive(true);
		}

		_TweenDesc.Run(delegate (GameObject go)
		{
			if (!aShow)
			{
				go.SetActive(false);
			}
		}, !aShow);
		// Restores the normal-skill tab to full white each time the description panel is shown or
		// hidden.
		_GoSkill.GetComponent<Image>().color = new Color(1f, 1f, 1f, 1f);
		_GoSkillTex.GetComponent<Text>().color = new Color(1f, 1f, 1f, 1f);
	}

	void ShowHideVoice(bool aShow)
	{
		if (aShow)
		{
			_BtnVoice.transform.parent.DOScale(_BtnSize, 0.25f);
		}
		else
		{
			_BtnVoice.transform.parent.DOScale(1.0f, 0.25f);
		}

		if (aShow)
		{
			_TweenVoice.gameObject.SetActive(true);
		}

		_TweenVoice.Run(delegate (GameObject go)
		{
			if (!aShow)
			{
				go.SetActive(false);
			}
		}, !aShow);
	}

	/// <summary>
	/// A null list from CheckCharaScenario means the scenario doesn't exist, and the button is
	/// locked with an unreleased label. A level shortfall locks it with the required level, e.g.
	/// scenario 2 at Lv 9 gives "Lv10で開放".
	/// </summary>
	void SetScenarioButton(Button button, int scenarioId)
	{
		var scenarioList = OpeningProduction_TextBox.CheckCharaScenario(_TChara._mChara.id, scenarioId);
		if (scenarioList != null)
		{
			var requiredLevel = 0;
			if (CheckScenarioLevel(scenarioId, out requiredLevel))
			{
				button.SetActiveColor(true);
				button.SetOnClick(null, delegate
				{
					// After the fade-out, it creates a depth-only camera for the scenario and
					// hides this pop-up. When the scenario ends, it destroys the camera and shows
					// the pop-up again.
					SingletonBehaviour<FadeMan>.i.StartFadeOut(delegate
					{
						var cameraObj = new GameObject();
						var camera = cameraObj.AddComponent<Camera>();
						camera.clearFlags = CameraClearFlags.Depth;

						gameObject.SetActive(false);

						OpeningProduction_TextBox.ShowCharaScenario(scenarioList, camera, delegate
						{
							GameObject.Destroy(camera.gameObject);
							gameObject.SetActive(true);
						});
					});
				});
			}
			else
			{
				button.SetActiveColor(false);
				SetLockPrefab(button, "Lv" + requiredLevel + "で開放");
			}
		}
		else
		{
			button.SetActiveColor(false);
			SetLockPrefab(button, "未公開");
		}
	}

	/// <summary>
	/// Loads the lock prefab from Resources on every call and parents it to the button; the message
	/// is set only if the prefab has a Text child.
	/// </summary>
	void SetLockPrefab(Button button, string msg)
	{
		var lockInst = GameObject.Instantiate(Resources.Load<GameObject>("Prefab/Lock"));
		lockInst.transform.SetParent(button.transform);
		lockInst.transform.ResetLocalTransform();

		var text = lockInst.GetComponentInChildren<Text>(true);
		if (text)
		{
			text.text = msg;
		}
	}

	/// <summary>
	/// Scenario 1 is always open, scenario 2 needs Lv 10 and scenario 3 needs Lv 50; any other id
	/// returns false with a required level of 0.
	/// </summary>
	bool CheckScenarioLevel(int scenarioId, out int requiredLevel)
	{
		if (scenarioId == 1) { requiredLevel = 0; return true; }
		if (scenarioId == 2) { requiredLevel = 10; if (_TChara.Lv >= 10) { return true; } else { return false; } }
		if (scenarioId == 3) { requiredLevel = 50; if (_TChara.Lv >= 50) { return true; } else { return false; } }
		requiredLevel = 0;
		return false;
	}
}
