/*
 * Presents the gear garage scene. Awake reads from PlayerPrefs where the player came from and
 * which gear to show, opens the garage popup and resets those keys. The player edits the shown
 * gear's crew through OnSelectCharaPos and Apply, and swaps parts through ShowPartsListPopup; both
 * write into _UISysTGearRoot._data. The back handler closes the innermost open popup first.
 * Otherwise it leaves according to the stored origin, often after ApiApply has submitted the
 * gear's assembly.
 */
using UnityEngine;
using UnityEngine.Serialization;
using System.Collections.Generic;
using UnityEngine.UI;
using DG.Tweening;


public class GearGarageScenePresenter : SceneBehaviour
{

    [SerializeField] GameObject _GoFrontPanel;
    [SerializeField] GameObject _GoBackPanel;

    [SerializeField] GameObject _canvas;
    [SerializeField] GameObject _tutorial;


	/// <summary>
	/// Scroll position handed to the gear list popup when OpenGearList shows it.
	/// </summary>
	public float _ScrollPos = 0f;


    public enum Mode{
        chara,
        parts
    }

    /// <summary>
    /// Set in Awake, so it refers to the most recently awakened presenter.
    /// </summary>
    public static GearGarageScenePresenter i = null;


    private PartsCell[] _PartsCellArr;

    [SerializeField, FormerlySerializedAs("_CharaRootArr")] private UISysTCharaRoot[] _UISysTCharaRootArr;

    private Mode _Mode = Mode.chara;

    [SerializeField] Button _BtnBreak;
    [SerializeField] Button _BtnList;
    [SerializeField] Button _BtnSwitchMode;
    [SerializeField] Button  _BtnGearModelDetail;



	Button _BtnLeft;
	Button _BtnRight;

	[SerializeField] GameObject _GoLeft;
	[SerializeField] GameObject _GoRight;


	[SerializeField] ButtonInstantiater _BtnSetMain;
	[SerializeField] ButtonInstantiater _BtnGetOffAll;
	[SerializeField] ButtonInstantiater _BtnPreset;

    [SerializeField] public ButtonInstantiater _BtnCharaEdit;

    [SerializeField] GameObject _GoCharaRoot;

    [SerializeField] GameObject _GoPartsRoot;

    [SerializeField] UISysTCharaRoot _TCharaRoot;

    [SerializeField] Button[] _BtnCharaArr;

	[SerializeField] UISysTGearRoot _UISysTGearRoot;


	TweenPos _TweenPos;


	/// <summary>
	/// Gear models created by GetGears; every call destroys and rebuilds them.
	/// </summary>
	List<UnityEngine.GameObject> goGears = new List<UnityEngine.GameObject> ();
    [SerializeField] GearGarageTutorialManager m_tutorial;

    /// <summary>
    /// Invoked with the edit button once its scale-in animation in OnSelectCharaPos finishes.
    /// </summary>
    public System.Action<Button> _onEditButtonOpenDone;

    public System.Action _onCharaRootAnimationDone;

    /// <summary>
    /// Origin key read from the PlayerPrefs key GearFrom in Awake. The back handler branches on it,
    /// and in the final case uses it as a scene name.
    /// </summary>
    string _From;

    TGear _TGear;

    int _PosNum;

    /// <summary>
    /// Argument passed along with _From when the back handler pushes the origin scene.
    /// </summary>
    object _Arg;

    private SoundMan.BgmType _OriBgm = SoundMan.BgmType.None;

    public override string _uiName { get { return "ギアガレージ"; } }

    /// <summary>
    /// Per-gear lists of spine objects; AddGearSpineReload destroys all of them and replaces the
    /// dictionary.
    /// </summary>
    Dictionary<TGear, List<UnityEngine.GameObject>> goSpines = new Dictionary<TGear, List<UnityEngine.GameObject>>();

    public override HeaderMode _headerMode { get { return HeaderMode.common; } }

    public override bool _showSideMenu {get{return true;}}

    public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.none; } }

    /// <summary>
    /// Checks run in a fixed priority. The character list popup, parts list popup and deck select
    /// close first; then the origin in _From decides; only if nothing else matches does the gear
    /// list open. Every handled case returns, so one back press does exactly one thing.
    /// </summary>
    public override System.Action _onClickBack { get { return () => {

                if(CharaListPopUpContents.i)
                {
                    PopUpMan.CloseLast();
                    return;
                }

                if(PartsListPopupContents.i)
                {
                    PopUpMan.CloseLast();
                    return;
                }

                // While MiniLoading is shown, the press is ignored. Otherwise the deck select
                // closes, the header comes back and the crew view is rebuilt from the character
                // attached at _Selected.
                if (SingletonBehaviour<CharaDeckSelect>.i)
                {
					if (MiniLoading.i) {
						return;
					}
                    PopUpMan.CloseLast();
                    CommonUIMan.i.ShowHideHomeHeader(true);
                    _TCharaRoot._data = _UISysTGearRoot._data.GetAttachedChara(_Selected);
                    var list = _TCharaRoot.gameObject.GetComponentsInChildrenList<TweenBase>(true);
                    for(int i = 0 ; i < list.Count ; i++)
                    {
                        list[i].Run(false);
                    }
                    _UISysTGearRoot.UpdateUI();
                    for(int i = 0 ; i < _UISysTCharaRootArr.Length ; i++ )
                    {
                        _UISysTCharaRootArr[i].UpdateUI();
                    }
                    _TCharaRoot.UpdateUI();
                    return;
                }

                //ギアガレージポップからギア一覧ポップを開いてからの戻る挙動
                if(_From == "home")
                {
                    if (GearListPopupContents.i)
                    {
                        PopUpMan.CloseLast();
                        return;
                    }


                    // A GarageScenePop value of 1 makes back close the last popup and reset the
                    // key to 0 instead of leaving the scene. Awake always stores 0 here.
                    if (PlayerPrefs.GetInt("GarageScenePop") == 1)
                    {
                        PopUpMan.CloseLast();
                        PlayerPrefs.SetInt("GarageScenePop", 0);
                        PlayerPrefs.Save();
                    }
                    else
                    {                        
                        SceneMan.Push("HomeNew", ishome: true, destroyCurrent: true);
                    }

                    return;
                }

                if(_From == "Guild")
                {
                    SceneMan.Pop(backToCommon: true);
                    return;
                }

                if (_From == "deck")
                {
                    if (GearListPopupContents.i)
                    {
                        PopUpMan.CloseLast();
                        return;
                    }


                    if (PlayerPrefs.GetInt("GarageScenePop") == 1)
                    {
                        PopUpMan.CloseLast();
                        PlayerPrefs.SetInt("GarageScenePop", 0);
                        PlayerPrefs.Save();
                    }
                    else
                    {
                        SceneMan.Pop(backToCommon: true);
                        // If the event tower map presenter exists, it is reactivated with the
                        // current gear and its start button is re-enabled. Otherwise
                        // GearQuestInfoPop is stored as 1 and saved.
                        if(EventTowerMapScenePresenter.i)
                        {
                            EventTowerMapScenePresenter.i.gameObject.SetActive(true);
                            EventTowerMapScenePresenter.i.MapViewInitEventTower(_UISysTGearRoot);
                            QuestInfoPopUpContent.i.m_btn_start.enabled = true;
                        }
                        else
                        {
                            PlayerPrefs.SetInt("GearQuestInfoPop", 1);
                            PlayerPrefs.Save();
                        }
                    }

                    SingletonBehaviour<SoundMan>.i.PlayBgm(this._OriBgm);

                    return;
                }

                if (_From == "expedition")
                {
                    if (GearListPopupContents.i)
                    {
                        PopUpMan.CloseLast();
                        return;
                    }


                    // Leaving depends on the assembly call succeeding. On error ApiApply only logs
                    // and the scene stays, and with no gear data nothing happens at all. After
                    // success, the quest point is reopened with the edited gear.
                    ApiApply(_UISysTGearRoot._data, () =>
                    {
                        SceneMan.Pop(backToCommon: true);
                        QuestSelectScenePresenter.i.OnClickQuestPoint(QuestInfoPopUpContent.i.GetQuestInfo().id, _UISysTGearRoot._data);
                        SingletonBehaviour<SoundMan>.i.PlayBgm(this._OriBgm);
                    }
                    );

                    return;
                }

                if (_From == "gvg")
                {
                        SceneMan.Push("GvGLobby", ishome: true, destroyCurrent: true);
                        return;
                }

                if(_From=="Sid")
                {
                    if (PlayerPrefs.GetInt("GarageScenePop") == 1)
                    {
                        PopUpMan.CloseLast();
                        PlayerPrefs.SetInt("GarageScenePop", 0);
                        PlayerPrefs.Save();
                    }
                    else
                    {
                        // Returns to the scene whose name was stored under the key SidGearFrom.
                        SceneMan.Push(PlayerPrefs.GetString("SidGearFrom"), null, true, true);
                    }
                    return;
                }

                // Fallback for any other origin: closing an open gear list also leaves to the
                // _From scene, passing _Arg when it is set.
                if (GearListPopupContents.i)
                {
                    PopUpMan.CloseLast();
                    if(this._Arg != null)
                    {
                        SceneMan.Push(_From, _Arg, true, true);
                    }
                    else
                    {
                        SceneMan.Push(_From, null, true, true);
                    }
                   

                    return;
                }

                // With no gear list open, back first submits the assembly and then opens the list.
                OpenGearList();

        }; } }



    protected override void Awake()
    {
        base.Awake();
        i = this;

        _GoFrontPanel.SetActive(false);
        _canvas.SetActive(false);
        _tutorial.SetActive(false);


        // GearFrom and GearIndex are consumed here. GarageScenePop and GearIndex are then reset to
        // 0, so a later visit starts from 0 unless the caller sets them again.
        _From = PlayerPrefs.GetString("GearFrom");
        var gp = SingletonBehaviour<PopUpMan>.i.GearGaragePop(PlayerPrefs.GetInt("GearIndex"));

		PlayerPrefs.SetInt ("GarageScenePop", 0);
        PlayerPrefs.GetString("GearFrom", "home");
        PlayerPrefs.SetInt("GearIndex", 0);
        PlayerPrefs.Save();


        // Whenever the popup changes gear, all gear models and spine objects are rebuilt.
        gp._onChangeGear = (TGear gear) => { GetGears(); AddGearSpineReload(gear); };
    }

    /// <summary>
    /// Destroys the previous models, then requests one UI model per player gear. _LoadJob counts
    /// each request and _LoadJobDone counts each load callback; only non-null returns are kept in
    /// goGears.
    /// </summary>
    private void GetGears()
    {
        for (int i = 0; i < goGears.Count; i++)
        {
            Destroy(goGears[i]);
        }
        goGears.Clear();

        foreach (var tgear in Player.Instance.Gears)
        {
            _LoadJob++;
            var go = SingletonBehaviour<ResourceMan>.i.GetGearModel(tgear, tgear._partsVariationArr, "UI", (UnityEngine.GameObject loadedGo) =>
            {
                _LoadJobDone++;
            });

            if (go != null)
                goGears.Add(go);
        }
    }

    /// <summary>
    /// Falls back to 0 when the gear is not in the player's list. For example, a gear absent from
    /// Player.Instance.Gears gets IndexOf -1 and therefore index 0.
    /// </summary>
    int GetGearIndex(TGear gear)
    {
        int ind = Player.Instance.Gears.IndexOf(gear);
        if (ind == -1) { ind = 0; }

        return ind;
    }

    /// <summary>
    /// Destroys every spine object and starts a new dictionary. When a gear is given, its position
    /// in the player's gear list is looked up with the same fallback to 0.
    /// </summary>
    void AddGearSpineReload(TGear gear = null)
    {

        foreach (var gearModel in goSpines)
        {
            foreach (var item in gearModel.Value)
            {
                Destroy(item.gameObject);
            }
        }

        goSpines = new Dictionary<TGear, List<UnityEngine.GameObject>>();


        int gearInd = 0;
        if (gear != null)
        {
            gearInd = GetGearIndex(gear);
        }

    }



    void OpenGearList()
    {
        ApiApply(_UISysTGearRoot._data, () => { SingletonBehaviour<PopUpMan>.i.ShowGearList(GearListPopupContents.Mode.garage,_ScrollPos); });
    }

	/// <summary>
	/// The setter stores value.Clone() in both _TGear and the root's _data, while the getter reads
	/// the root's _data. A null value throws on Clone.
	/// </summary>
	public TGear _tGear
	{
		set {
			_TGear = (TGear)value.Clone();
			_UISysTGearRoot._data = _TGear;
		} get {
			return _UISysTGearRoot._data;
		}
	}

    public static TGear currentGear = null;

    /// <summary>
    /// Submits aGear's assembly, and aOnDone runs only on success. A null gear returns at once and
    /// an error is only logged, so in both cases aOnDone is never called.
    /// </summary>
    void ApiApply(TGear aGear, System.Action aOnDone)
    {
        if (aGear == null) return;

        aGear.ApplyAssenble((ul) =>
        {
            Debug.Log("ギアパーツ登録完了");
            if (aOnDone != null) aOnDone();

        }, (err) => { Debug.Log(err); });

    }


    /// <summary>
    /// Index of the selected crew position. -1 means none, so the first OnSelectCharaPos call
    /// always counts as a new selection.
    /// </summary>
    int _Selected = -1;

    /// <summary>
    /// Highlights one of the first five character buttons and dims the rest, so _BtnCharaArr needs
    /// at least five entries. With -1, every button is dimmed.
    /// </summary>
    void TweenButton(int aSelected)
    {
        for(int i = 0 ; i < 5 ;i++)
        {
            if(i == aSelected)
            {
                _BtnCharaArr[i].transform.DOScale(Vector3.one * 1.125f, 0.25f);

                var imageArr = _BtnCharaArr[i].gameObject.GetComponentsInChildrenList<Image>();
                for(int j = 0 ; j < imageArr.Count ; j++)
                {
                    // Fully transparent images are skipped, so hidden decorations stay hidden.
                    if(imageArr[j].color != Color.clear)
                    {
                        imageArr[j].DOFade(1, 0.25f);
                    }
                }

                _BtnCharaArr[i].transform.GetComponent<Image>().DOColor(Color.white, 0.25f);
            }
            else
            {
                // Unselected buttons shrink back faster, in 0.125 s against 0.25 s for the
                // highlight.
                _BtnCharaArr[i].transform.DOScale(Vector3.one * 1f, 0.125f);

                var imageArr = _BtnCharaArr[i].gameObject.GetComponentsInChildrenList<Image>();
                for (int j = 0; j < imageArr.Count; j++)
                {
                    if (imageArr[j].color != Color.clear)
                    {
                        imageArr[j].DOFade(0.75f, 0.25f);
                    }
                }

                // Color.white / 4f * 3f scales all four channels to (0.75, 0.75, 0.75, 0.75), so
                // the tint also lowers alpha.
                _BtnCharaArr[i].transform.GetComponent<Image>().DOColor(Color.white / 4f * 3f, 0.25f);
            }
        }
    }


    /// <summary>
    /// A tap on a new position selects it. A second tap on the already selected position opens that
    /// character's details, unless aDontOpenCharaDetail is set or the seat is empty.
    /// </summary>
    public void OnSelectCharaPos(int aPos, bool aDontOpenCharaDetail = false)
    {

        if(_Selected != aPos)
        {
            _Selected = aPos;
			// Places the edit button 30 units below the chosen button, along the button's own down
			// axis converted to world space.
			_BtnCharaEdit.transform.position = _BtnCharaArr [_Selected].transform.position + _BtnCharaArr [_Selected].transform.TransformVector (Vector3.down * 30f);

            // The edit button stays disabled until its scale tween completes. The callback then
            // re-enables it and reports it through _onEditButtonOpenDone.
            _BtnCharaEdit.enabled = false;

            _BtnCharaEdit.GetComponent<UIScaleTween>().ToScaleOriginal(() => {

                if (_onEditButtonOpenDone != null) _onEditButtonOpenDone(_BtnCharaEdit._button);
                _BtnCharaEdit.enabled = true;
            });


            TweenButton(_Selected);

			_TCharaRoot._data = _UISysTGearRoot._data.GetAttachedChara(_Selected);
			var list = _TCharaRoot.gameObject.GetComponentsInChildrenList<TweenBase>(true);
			for(int i = 0 ; i < list.Count ; i++)
			{
				list[i].Run(false);
			}
			_TCharaRoot.UpdateUI();
            return;
        }


        if (aDontOpenCharaDetail) return;

        // The detail popup reads the UISysTCharaRoot above the selected button rather than
        // _TCharaRoot.
        var uiSysTCharaRoot = _BtnCharaArr[_Selected].GetComponentInParent<UISysTCharaRoot>();
        if (uiSysTCharaRoot._data != null)
        {
            SingletonBehaviour<PopUpMan>.i.ShowCharaDetail(uiSysTCharaRoot._data);
        }


    }

    /// <summary>
    /// Copies the selection flags from the popup's list onto the player's characters. Both lists
    /// are sorted by uId and paired by index, so aList must hold at least as many entries as
    /// Player.Instance.Charas, and the same characters, for the pairs to line up.
    /// </summary>
    public void Apply(List<TChara> aList)
    {
        aList.Sort((a, b) => (int)(a.uId - b.uId));
        Player.Instance.Charas.Sort((a, b) => (int)(a.uId - b.uId));
        bool canClose = true;
        for(int i = 0 ; i < Player.Instance.Charas.Count ; i++)
        {
            Player.Instance.Charas[i].CopySlected(aList[i]);
        }

        // The first selected character becomes the crew member for the selected seat; null means
        // the seat is emptied.
        TChara tchara = Player.Instance.Charas.Find(a => a._isSelected);
        // Refuses to close when the main gear has exactly one crew member, nothing is selected and
        // the popup's left root still holds a character, since that would leave the main gear with
        // no crew. A confirmation popup is shown instead.
        if (this._UISysTGearRoot._data._isMainGear && this._UISysTGearRoot._data._attachCharaCount == 1 && tchara == null 
            && CharaListPopUpContents.i._TCharaRootLeft._data != null)
        {
            canClose = false;
        }

        if(canClose)
        {
            PopUpMan.CloseLast();

            var list = _TCharaRoot.gameObject.GetComponentsInChildrenList<TweenBase>(true);
            for (int i = 0; i < list.Count; i++)
            {
                // Tweens are reset to their start so they can replay after the seat changes.
                list[i].SetNormarizedTime(0);
            }

            // The seat is written only after the popup finishes closing and one more frame has
            // passed. Until then, the gear data still holds the previous character.
            PopUpMan.gOnCloseDoneOnce = () => 
            {
                this.WaitForFrames(1, () =>
                {
                    _UISysTGearRoot._data.SetAttachedChara(_UISysTGearRoot._data.GetRidePosition(_Selected), tchara);

                    _UISysTGearRoot.CheckAndUpdate();

                    TweenButton(_Selected);
                    _TCharaRoot.Clear();
                    _TCharaRoot._data = _UISysTGearRoot._data.GetAttachedChara(_Selected);
                    var tweens = _TCharaRoot.gameObject.GetComponentsInChildrenList<TweenBase>(true);
                    for (int i = 0; i < tweens.Count; i++)
                    {
                        tweens[i].Run(false);
                    }
                });
            };
        }
        else
        {
            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup("確認",
"メインギアのクルーを全て降ろすことはできません。", "確認", (pop) =>
{
    pop.Close(0.2f);
},
size: PopUpMan.ConfirmationPopupSize.SMALL, priority: 0);
        }

        // This refresh runs immediately in both branches, so on close it shows the data from
        // before the deferred seat change.
        _UISysTGearRoot.UpdateUI();
        for (int i = 0; i < _UISysTCharaRootArr.Length; i++)
        {
            _UISysTCharaRootArr[i].UpdateUI();
        }
        _TCharaRoot.UpdateUI();

    }

    /// <summary>
    /// Opens the parts list for one slot. Only parts of the same gear that are unequipped, not on
    /// the bazaar and of the cell's part type are offered, with the current part shown on the left.
    /// </summary>
    void ShowPartsListPopup(PartsCell aPartsCell)
    {
        // 画面中央に選択したパーツ
        // 右に選択可能なパーツ一覧
        // 決定で右を左へ変更
		foreach (var item in Player.Instance.Parts) {
			// _isSelected = -1 marks every part unselected before the popup opens; 1 marks the
			// single chosen part.
			item._isSelected = -1;
		}

        SingletonBehaviour<PopUpMan>.i.ShowPartsList(PartsListPopupContents.Mode.gear_garage, (partsListPopupContents) =>
        {
            // 部分装着してないパーツで探して
            List<TParts> tParts = Player.Instance.Parts.FindAll(a => a._mGear.id == _UISysTGearRoot._data._mGear.id && !a._isEquipped && !a.IsBazaar && a._mParts.gear_parts_type == (int)(aPartsCell._partsType));

            partsListPopupContents.SetList(tParts);
            partsListPopupContents.SetLeftParts(aPartsCell._tParts);
        }, (obj) => { TParts t = ((PartsCell)obj)._tParts ;

            // Tapping an unselected part selects it alone and shows it on the right. Tapping it
            // again clears every selection and empties the right side.
            if(t._isSelected == -1)
            {
                foreach (var item in Player.Instance.Parts)
                {
                    item._isSelected = -1;
                }
                t._isSelected = 1;
                PartsListPopupContents.i.SetRightParts(t);
            }
            else
            {
                foreach (var item in Player.Instance.Parts)
                {
                    item._isSelected = -1;
                }
                PartsListPopupContents.i.SetRightParts(null);
            }

        }, (parts) =>
        {
            // Confirming with no choice keeps the popup open and changes nothing.
            if (parts == null)
                return;

            // The part replaces whatever the gear held under its part type key. The model and
            // every crew view then refresh before the popup closes.
            _UISysTGearRoot._data.AttachPartsEx[parts._mParts.gear_parts_type] = parts;
            this.gameObject.GetComponentInChildren<UISysTGearModel>().ForceUpdate();
            _UISysTGearRoot.UpdateUI();
            for (int i = 0; i < _UISysTCharaRootArr.Length; i++)
            {
                _UISysTCharaRootArr[i].UpdateUI();
            }
            _TCharaRoot.UpdateUI();

            PopUpMan.CloseLast();
            return;
        }
        );
    }


    /// <summary>
    /// Returns the first quest info with this id from the quest select presenter, or null when none
    /// matches.
    /// </summary>
    public QuestInfo GetQuestInfo(int id)
    {
        return QuestSelectScenePresenter.i.questInfos.Find(x => x.id == id);
    }
}
