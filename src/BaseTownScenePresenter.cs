/*
 * Drives the base-town screen, where a grid of facility buttons opens an upgrade panel for the
 * chosen facility. LoadPreparation starts the asset load, the asset download, the facility list
 * request and, for guild members, the guild detail request. Each step raises the shared load-job
 * counters, and its callback fills MyFacility, tGuildDetail and joinGuild. OnLoaded then builds
 * the buttons from that cached data, wires the close, go-to and upgrade buttons, and requests
 * achievement data for the facility badges. Clicking a facility records it in _Selected, and the
 * upgrade and go-to handlers both act on that selection.
 */
using DB;
using DB.Master;
using Def;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;  


public class BaseTownScenePresenter : SceneBehaviour
{
    [SerializeField]
    UnityEngine.UI.Button[] _BtnArr;
    [SerializeField]
    UnityEngine.UI.Button _BtnClose;
    [SerializeField]
    UnityEngine.UI.Button _BtnClose2;
    [SerializeField]
    ButtonInstantiater _BtnUpgrade;
    [SerializeField]
    ButtonInstantiater _BtnGoTo;
    [SerializeField]
    UnityEngine.UI.Text _TxtName;
    [SerializeField]
    UnityEngine.UI.Text _TxtDescription;
    [SerializeField]
    UnityEngine.UI.Text _TxtCurEffct;
    [SerializeField]
    UnityEngine.UI.Text _TxtNextEffct;
    [SerializeField]
    UnityEngine.UI.Text _TxtCurLv;
    [SerializeField]
    UnityEngine.UI.Text _TxtNextLv;
    [SerializeField]
    UnityEngine.UI.Text _TxtRequiredGold;
    [SerializeField]
    UnityEngine.UI.Image _ImgFacility;
    [SerializeField]
    PrefabLoader imgLvUp;
    [SerializeField]
    UnityEngine.UI.Image _ImgRequiredItemType;
    /// <summary>
    /// Facility list from the FacilityInfo response; OnLoaded and the click handlers read it, so it
    /// must be filled before OnLoaded runs.
    /// </summary>
    List<TFacility> MyFacility;

    /// <summary>
    /// Facility whose panel was opened last; stays none until a facility button is clicked, and
    /// OnClickGoto and the upgrade button both act on it.
    /// </summary>
    public Def.Enum.FacilityType _Selected = Def.Enum.FacilityType.none;

    [SerializeField]
    TweenScale _Tween;
    [SerializeField]
    GameObject _UpgradePanel;
    [SerializeField]
    GameObject goNextLv;

    /// <summary>
    /// Guild detail from GuildInfo; requested only when the player has a guild, and its level
    /// replaces the GuildHouse level.
    /// </summary>
    GameApi.TGuildDetail tGuildDetail;
    /// <summary>
    /// Set to true only by the GuildInfo success callback, so it stays false for players without a
    /// guild or when that request has not returned.
    /// </summary>
    bool joinGuild;

    [SerializeField]
    public BaseTownTutorialManager m_tutorial;

    /// <summary>
    /// Invoked after every click on an unlocked facility button.
    /// </summary>
    public Action _OnClickFacilityButton;

    /// <summary>BaseTownController内で生成してセット</summary>
    public static BaseTownScenePresenter Instance;

    /// <summary>
    /// Invoked when the panel-opening tween started by SetFacilityBtn finishes.
    /// </summary>
    public Action _openTweenDoneEvent;

    public override string _uiName { get { return "ドーム"; } }
    public override HeaderMode _headerMode { get { return HeaderMode.none; } }
    public override bool _showSideMenu { get { return true; } }
    public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.map; } }

    /// <summary>
    /// Back leaves this scene for the HomeNew scene.
    /// </summary>
    public override System.Action _onClickBack { get { return () => { SceneMan.Push("HomeNew"); }; } }

    /// <summary>
    /// Level-up animations started and not yet hidden: each upgrade success adds one, and hiding
    /// the animation resets it to 0.
    /// </summary>
    int anmobj;

    [SerializeField] public UnityEngine.Camera m_baseTownCamera;

    //施設Header
    [SerializeField] GameObject objfacilityHeaderCrew;
    [SerializeField] GameObject objfacilityHeaderBazzer;
    [SerializeField] GameObject objfacilityHeaderGuild;
    [SerializeField] GameObject objfacilityHeaderExchangeStore;
    [SerializeField] GameObject objfacilityHeaderQuest;
    [SerializeField] GameObject objfacilityHeaderGacha;
    [SerializeField] GameObject objfacilityHeaderGvg;
    [SerializeField] GameObject objfacilityHeaderFactory;
    [SerializeField] GameObject objfacilityHeaderGarage;
    [SerializeField] GameObject objfacilityHeaderChat;
    [SerializeField] GameObject objfacilityHeaderExpeditionCtrl;
    [SerializeField] GameObject objfacilityHeaderTrainingCenter;

    [SerializeField] Image imgUpgradeAchievement;
    [SerializeField] Image imgGoToAchievement;

    /// <summary>
    /// Header components taken from the objfacilityHeader objects by SetTownFacilityHeader; they
    /// stay null until OnLoaded calls it, and UpdateAchievementBadge writes the badges through
    /// them.
    /// </summary>
    TownFacilityHeader facilityHeaderCrew;
    TownFacilityHeader facilityHeaderBazzer;
    TownFacilityHeader facilityHeaderGuild;
    TownFacilityHeader facilityHeaderExchangeStore;
    TownFacilityHeader facilityHeaderQuest;
    TownFacilityHeader facilityHeaderGacha;
    TownFacilityHeader facilityHeaderGvg;
    TownFacilityHeader facilityHeaderFactory;
    TownFacilityHeader facilityHeaderGarage;
    TownFacilityHeader facilityHeaderChat;
    TownFacilityHeader facilityHeaderExpeditionCtrl;
    TownFacilityHeader facilityHeaderTrainingCenter;

    /// <summary>
    /// Achievement list from AchievementInfo; null until that request returns, so the panel badge
    /// code substitutes an empty list.
    /// </summary>
    List<AchievementInfoData> apiAchievementDatas;

    /// <summary>
    /// Drops references to scene objects, handlers and cached data once the scene is destroyed,
    /// including the static Instance.
    /// </summary>
    protected override void OnDestroy()
    {
        base.OnDestroy();

        _BtnArr = null;
        _BtnClose = null;
        _BtnUpgrade = null;
        _BtnGoTo = null;

        _TxtName = null;
        _TxtDescription = null;
        _TxtCurEffct = null;
        _TxtNextEffct = null;
        _TxtCurLv = null;
        _TxtNextLv = null;
        _TxtRequiredGold = null;
        _ImgFacility = null;
        imgLvUp = null;
        _ImgRequiredItemType = null;
        MyFacility = null;

        _Tween = null;
        _UpgradePanel = null;
        goNextLv = null;
        tGuildDetail = null;

        m_tutorial = null;

        _OnClickFacilityButton = null;

        Instance = null;

        _openTweenDoneEvent = null;

        m_baseTownCamera = null;

        objfacilityHeaderCrew = null;
        objfacilityHeaderBazzer = null;
        objfacilityHeaderGuild = null;
        objfacilityHeaderExchangeStore = null;
        objfacilityHeaderQuest = null;
        objfacilityHeaderGacha = null;
        objfacilityHeaderGvg = null;
        objfacilityHeaderFactory = null;
        objfacilityHeaderGarage = null;
        objfacilityHeaderChat = null;
        objfacilityHeaderExpeditionCtrl = null;
        objfacilityHeaderTrainingCenter = null;

        imgUpgradeAchievement = null;
        imgGoToAchievement = null;

        facilityHeaderCrew = null;
        facilityHeaderBazzer = null;
        facilityHeaderGuild = null;
        facilityHeaderExchangeStore = null;
        facilityHeaderQuest = null;
        facilityHeaderGacha = null;
        facilityHeaderGvg = null;
        facilityHeaderFactory = null;
        facilityHeaderGarage = null;
        facilityHeaderChat = null;
        facilityHeaderExpeditionCtrl = null;
        facilityHeaderTrainingCenter = null;

        apiAchievementDatas = null;
    }

    protected override void Awake()
    {
        base.Awake();

        // Publishes this presenter through the static Instance; OnDestroy clears it again.
        Instance = this;
    }

    // ロード開始時のイベント
    public override void LoadPreparation(object aArgument)
    {
        // Each asynchronous step raises _LoadJob before it starts, and its callback raises
        // _LoadJobDone when it completes.
        _LoadJob++;
        imgLvUp.Load(() =>
        {
            ++_LoadJobDone;
            Debug.Log("1");
        });

        // 拠点施設のアセットをダウンロードキューに登録
        _LoadJob++;
        AssetBundleMan.i.DownloadReqByCategory(Def.Enum.ABCategory.BaseTown);     // ここでキューイングしたデータはアプリ共通のパックされたバンドル
        AssetBundleMan.i.StartDownload(() =>
            {
                _LoadJobDone++;
                Debug.Log("2");
            });

        //✝へ飛んで施設情報を取得する
        _LoadJob++;
        // Fills MyFacility; the failure callback does not raise _LoadJobDone.
        GameApi.FacilityInfo(
            (ret) =>
            {
                // デリゲートに入ったら通信完了
                _LoadJobDone++;
                Debug.Log("4");

                MyFacility = ret;

            }, (msg) =>
            {
                //失敗

            });

        // Guild detail is requested only for players in a guild, so the job count differs by one
        // between guild members and others.
        if (Player.Instance.Guild != null)
        {
            _LoadJob++;
            GameApi.GuildInfo(
                Player.Instance.Guild.uid,
                (x) =>
                {
                    _LoadJobDone++;
                    tGuildDetail = x;
                    joinGuild = true;
                },
                () => { }
            );
        }

        // The upgrade panel starts hidden and appears only through SetFacilityBtn.
        _UpgradePanel.SetActive(false);
    }

    public void PanelClose()
    {
        Debug.Log("_BtnClose");
        // Plays the panel tween in reverse; the panel and back button are hidden only in the
        // completion callback, after the closing animation ends.
        _Tween.Run((go) =>
        {
            _UpgradePanel.SetActive(false);
            // 押下時の処理
            CommonUIMan.i.ShowBackButton(false);
        }, playBack: true);
    }

    // ロード完了時のイベント
    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument);

        SoundMan.i.PlayBgm(SoundMan.BgmType.MyTown);

        _BtnClose.SetOnClickNoTween(null, (_) =>
        {
            PanelClose();
        });

        // Builds each facility button from MyFacility. Index 0 maps to type 1, index 1 to type 2,
        // and so on. Buttons for CustomLabo, Guild and ExchangeStore are skipped here and keep
        // their scene state.
        for (int i = 0; i < _BtnArr.Length; i++)
        {
            //施設を識別
            if ((i + 1) == (int)Def.Enum.FacilityType.CustomLabo)
            {
                continue;
            }
            if (i + 1 == (int)Def.Enum.FacilityType.Guild)
            {
                continue;
            }
            if ((i + 1) == (int)Def.Enum.FacilityType.ExchangeStore)
            {
                continue;
            }

            // First facility entry of type i + 1, or null when the server list has none of that
            // type.
            TFacility f = MyFacility
                .Where(x => x.type == i + 1)
                .FirstOrDefault();

            var param = m_facility.Find(x => x.type == i + 1);
            // The display name falls back to an empty string when the master table has no row for
            // the type.
            var szBtnName = string.Empty;
            if (param != null)
            {
                szBtnName = param.name;
            }
            TownFacilityHeader fh = _BtnArr[i].GetComponentInChildren<TownFacilityHeader>();

            // Facilities missing from the server list are hidden.
            if (f == null)
            {
                _BtnArr[i].gameObject.SetActive(false);
                continue;
            }

            // The user level is below the facility's requirement. The button is shown with the
            // level-0 sprite and a required-level label. No click handler is registered, so the
            // facility cannot be opened.
            if (f != null && !f.isUserLvOK)
            {
                _BtnArr[i].gameObject.SetActive(true);

                UnityEngine.UI.Image img = _BtnArr[i].GetComponent<Image>();
                img.sprite = null;
                ResourceMan.i.GetFacilitySprite((Def.Enum.FacilityType)(i + 1), 0, (spr) =>
                  {
                      img.color = UnityEngine.Color.white;         // スプライト描画時に無効なスプライトだと白くなるため、白色だと見えなくなってしまう。
                      img.sprite = spr;
                      img.SetNativeSize();                            // 画像サイズセット
                  });

                fh.SetNeedLV(szBtnName, f._mFacilityDevelopment.cap_lv);

                continue;
            }

            _BtnArr[i].gameObject.SetActive(true);
            // ボタン名
            _BtnArr[i].GetComponentInChildren<NameScroll>().Init(szBtnName, 10, false, 0.0f);
            // 施設画像
            UnityEngine.UI.Image itemImage = _BtnArr[i].GetComponent<Image>();
            // For a GuildHouse the header shows the guild's level, but only when guild detail has
            // arrived; otherwise it shows the facility's own level.
            if(f.type == (int)Def.Enum.FacilityType.GuildHouse && joinGuild)
            {
                fh.SetLv(tGuildDetail.lv);
            }
            else
            {
                fh.SetLv(f.lv);
            }

            itemImage.sprite = null;
            ResourceMan.i.GetFacilitySprite((Def.Enum.FacilityType)(i + 1), f.lv, (spr) =>
              {
                  itemImage.color = UnityEngine.Color.white;         // スプライト描画時に無効なスプライトだと白くなるため、白色だと見えなくなってしまう。
                  itemImage.sprite = spr;
                  itemImage.SetNativeSize();                            // 画像サイズセット
              });
            // アップグレードボタンへコールバック登録
            _BtnArr[i].SetOnClick(f, (_info) =>
            {
                SetFacilityBtn(((TFacility)_info).type);

                if (_OnClickFacilityButton != null)
                {
                    _OnClickFacilityButton();
                }
            });
        }

        Debug.Log("施設一覧取得完了");

        // The badge image is moved under the go-to button so it follows that button.
        imgGoToAchievement.rectTransform.SetParent(_BtnGoTo._button.transform);
        // Go-to leaves for the selected facility's screen and then hides a level-up animation that
        // is still showing.
        _BtnGoTo._button.SetOnClick(null, (_) =>
        {
            OnClickGoto();

            Animator anm = imgLvUp._GoLoaded.GetComponentInChildren<Animator>(false);
            if(anmobj >= 1)
            {
                anm.gameObject.SetActive(false);
                anmobj = 0;
            }

        });

        // The upgrade badge is moved under the upgrade button in the same way.
        imgUpgradeAchievement.rectTransform.SetParent(_BtnUpgrade._button.transform);
        _BtnUpgrade._button.SetOnClick(null, (_) =>
        {
            UnityEngine.Debug.Log("_BtnUpgrade");
            //施設確定
            int FacilityId = (int)_Selected;
            //施設が機能建屋だったらアップグレードの仕方を変える
            if (FacilityId == (int)Def.Enum.FacilityType.GuildHouse)
            {
                if (Player.Instance._isGuildMaster == false)
                {
                    SingletonBehaviour<SystemNoticeManager>.i.ShowNotice(SystemNoticeManager.PositionType.Center, "この機能は連合長のみが使用できます。", 3.0f);
                    return;
                }

                // On success, the level-up animation is replayed, the header level is set from
                // tGuildDetail, and the panel is refreshed.
                GameApi.GuildInvestment(() =>
                {
                    TFacility target = MyFacility
                    .Where(x => x.type == FacilityId)
                    .FirstOrDefault();

                    // Passing true finds the Animator even when its object is inactive, so it can
                    // be switched on.
                    var anmObj = imgLvUp._GoLoaded.GetComponentInChildren<Animator>(true);
                    anmObj.gameObject.SetActive(true);
                    anmobj++;
                    // The animation callback hides the animator again and clears the counter; the
                    // if guards against a destroyed animator.
                    anmObj.SetCallBack("Base Layer.anim_DomeLUP", 1.0f, () =>
                    {
                        if (anmObj)
                        {
                            anmObj.gameObject.SetActive(false);
                            anmobj = 0;
                        }
                    });

                    _BtnArr[FacilityId - 1].GetComponentInChildren<TownFacilityHeader>().SetLv(tGuildDetail.lv);
                    SetUpgradePanel(target);
                },
                () =>
                {
                    //失敗したお
                });

                return;
            }

            GameApi.FacilityInvestment(
            FacilityId,
            (ret_) =>
            {
                TFacility target = MyFacility
                .Where(x => x.type == ret_.type)
                .FirstOrDefault();
                // The cached entry is updated with the level returned by the server, so the header
                // and panel show the new level without reloading the list.
                target.lv = ret_.lv;

                var anmObj = imgLvUp._GoLoaded.GetComponentInChildren<Animator>(true);
                anmObj.gameObject.SetActive(true);
                anmobj++;
                anmObj.SetCallBack("Base Layer.anim_DomeLUP", 1.0f, () =>
                   {
                       if(anmObj)
                       {
                           anmObj.gameObject.SetActive(false);
                           anmobj = 0;
                       }
                   });

                _BtnArr[FacilityId - 1].GetComponentInChildren<TownFacilityHeader>().SetLv(target.lv);
                // アップグレードパネルを最新情報に更新
                SetUpgradePanel(target);
            },
            (msg) =>
            {
                //失敗したお
            });

        });

        m_tutorial.TutorialAction();

        // Headers are collected before AchievementInfo is requested because its callback writes
        // badges through them.
        SetTownFacilityHeader();

        // 施設アチーブメント情報を取得してバッジ表示
        GameApi.AchievementInfo(ret =>
        {
            this.apiAchievementDatas = ret;
            UpdateAchievementBadge();
            CommonUIMan.i.UpdateSideMenuAchievementState(ret);
        },
        (msg) =>
        {
        });
    }

    /// <summary>
    /// Fills the upgrade panel for one facility. It shows current and next level, both effects, the
    /// price and its currency. The upgrade button is enabled only when an upgrade is possible.
    /// </summary>
    private void SetUpgradePanel(TFacility aTFacility)
    {
        Debug.Log("!!UpGradePanel!!");

        m_facility mFacility = m_facility.Instance.ById(aTFacility.type);

        // For a GuildHouse, the cached level is overwritten with the guild's level when the player
        // is in a guild, so the labels, price check and sprite below use the guild level.
        if (mFacility.type == (int)Def.Enum.FacilityType.GuildHouse && joinGuild)
        {
            aTFacility.lv = tGuildDetail.lv;
        }

        // Master row for the next level; null means the facility is at its highest level.
        m_facility_development mFacilityDevelopmentNextLv = aTFacility._mFacilityDevelopmentNextLv;
        //これからアップグレードする情報
        _TxtCurEffct.text = string.Empty;
        _TxtNextEffct.text = string.Empty;
        _TxtCurEffct.text = aTFacility._mFacilityDevelopment.description;
        _TxtName.text = mFacility.name;
        _TxtDescription.text = mFacility.description;
        _TxtCurLv.text = aTFacility.lv.ToString();
        // Next level is shown as current + 1; level 4 displays 5.
        _TxtNextLv.text = (aTFacility.lv + 1).ToString();

        // Stays false unless every check below passes, which keeps the upgrade button disabled.
        bool Active = false;
        if (mFacilityDevelopmentNextLv != null)
        {
            goNextLv.SetActive(true);
            _TxtNextEffct.text = mFacilityDevelopmentNextLv.description;
            bool red = false;

            // 通貨の種類を判定
            if (mFacilityDevelopmentNextLv.mny_type == (int)Def.Enum.MnyType.Coin)
            {
                _ImgRequiredItemType.sprite = ResourceMan.i.GetCoinSprite();
                if (mFacility.type == (int)Def.Enum.FacilityType.GuildHouse && joinGuild)
                {
                    red = Player.Instance.Guild.coin < (ulong)mFacilityDevelopmentNextLv.price;
                }
                else
                {
                    red = Player.Instance.Coin.Value < (ulong)mFacilityDevelopmentNextLv.price;
                }
            }
            else
            {
                _ImgRequiredItemType.sprite = ResourceMan.i.GetStoneSprite(0);
                red = Player.Instance.Stone.Value < (ulong)mFacilityDevelopmentNextLv.price;
            }

            // 残高が足りないフラグ
            if (red)
            {
                _TxtRequiredGold.text = "<color=red>" + mFacilityDevelopmentNextLv.price.ToString() + "</color>";
            }
            else
            {
                _TxtRequiredGold.text = mFacilityDevelopmentNextLv.price.ToString();

                // Enough currency only enables the button when the next level's own level check
                // passes. For a GuildHouse the player must also be guild master.
                if (aTFacility._mFacilityDevelopmentNextLv._isLvOk)
                {
                    if (aTFacility.type == (int)Def.Enum.FacilityType.GuildHouse)
                    {
                        if (Player.Instance._isGuildMaster == false)
                        {
                            Active = false;
                        }
                        else
                        {
                            Active = true;
                        }
                    }
                    else
                    {
                        Active = true;
                    }

                }
                else
                {
                    // Next level is locked by user level; the next-level block is hidden and the
                    // required user level is shown instead.
                    int reqLv = aTFacility._mFacilityDevelopmentNextLv.cap_lv;
                    goNextLv.SetActive(false);
                    _TxtNextEffct.text = "ユーザーLv " + reqLv + "で解放";
                }
            }
        }
        else
        {
            // Maximum level: no price check, no next-level block, and the button stays disabled.
            goNextLv.SetActive(false);
            _TxtNextEffct.text = "施設Lv.MAX";
        }
        // Both the look and the click response of the button follow the same flag.
        _BtnUpgrade._button.SetActiveColor(Active);
        _BtnUpgrade._button.enabled = Active;



        // Sprite for the current level; for a joined GuildHouse this is the guild level set above.
        ResourceMan.i.GetFacilitySprite((Def.Enum.FacilityType)aTFacility.type, aTFacility.lv, (spr) =>
        {
            _ImgFacility.sprite = spr;
            _ImgFacility.SetNativeSize();                            // 画像サイズセット
        });

        // Runs last, after the sprite request is issued.
        ShowUpgradePanelAchievementBadge(aTFacility);
    }

    /// <summary>施設のボタン押下時の挙動</summary>
    private void SetFacilityBtn(int type)
    {
        Debug.Log("!!type : " + type);
        TFacility target = MyFacility
            .Where(x => x.type == type)
            .FirstOrDefault();

        // Indexes the button array with type - 1, matching the offset used when the buttons were
        // built.
        Vector3 localPos = _BtnArr[target.type - 1].transform.position;
        CommonUIMan.i.HideBackButton(false);
        _UpgradePanel.SetActive(true);
        SetUpgradePanel(target);

        // タップした施設に移動してTween開始
        _Tween.Run((go) =>
        {
            if (_openTweenDoneEvent != null)
            {
                _openTweenDoneEvent();
            }
        });
        // _Selected is set after the tween starts, so the upgrade and go-to buttons act on this
        // facility from then on.
        _Selected = (Def.Enum.FacilityType)target.type;
    }

    /// <summary>
    /// Opens the screen for _Selected. CrewStorage, ChatCafe and Shop first play the panel tween in
    /// reverse and switch screens from its callback. Garage opens a popup instead of a scene. Types
    /// without a case, such as GvgGate, and none and max do nothing.
    /// </summary>
    void OnClickGoto()
    {
        switch (_Selected)
        {
            case Def.Enum.FacilityType.none:
                break;
            case Def.Enum.FacilityType.Garage:
                var mDic = new Dictionary<string, System.Object>();
                mDic.Add("gear", null);
                mDic.Add("from", SceneMan.i._currentSceneName);
                PopUpMan.i.GearGaragePop(0);
                break;
            case Def.Enum.FacilityType.Factory:
                SceneMan.Push("GearFactory");
                break;
            case Def.Enum.FacilityType.CustomLabo:
                SceneMan.Push("GearFactory");
                break;
            case Def.Enum.FacilityType.CrewStorage:
                _Tween.Run((go) =>
                {
                    SceneMan.Push("CharaMerge");
                }, playBack: true);
                break;
            case Def.Enum.FacilityType.TrainingCenter:
                SceneMan.Push("CharaMerge");
                break;
            case Def.Enum.FacilityType.ChatCafe:
                _Tween.Run((go) =>
                {
                    ChatScenePresenter.OpenSceneChat();
                }, playBack: true);
                break;
            case Def.Enum.FacilityType.Shop:
                _Tween.Run((go) =>
                {
                    SceneMan.Push("Shop");
                }, playBack: true);
                break;
            case Def.Enum.FacilityType.Gacha:
                SceneMan.Push("CampaignList", CampaignScenePresenter.TabState.GACHA);
                break;
            case Def.Enum.FacilityType.GuildHouse:
                SceneMan.Push("Guild");
                break;
            case Def.Enum.FacilityType.GearBazaar:
                SceneMan.Push("Bazaar");
                break;
            case Def.Enum.FacilityType.QuestGate:
                SceneMan.Push("QuestMap");
                break;
            case Def.Enum.FacilityType.EventBoard:
                SceneMan.Push("CampaignList");
                break;
            case Def.Enum.FacilityType.DataBase:
                SceneMan.Push("DataBase");
                break;
            case Def.Enum.FacilityType.ExpeditionControlOffice:
                SceneMan.Push("ExpeditionControl");
                break;
            case Def.Enum.FacilityType.max:
                break;
        }
    }

    /// <summary>施設Header初期化</summary>
    void SetTownFacilityHeader()
    {
        facilityHeaderCrew = objfacilityHeaderCrew.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderBazzer = objfacilityHeaderBazzer.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderGuild = objfacilityHeaderGuild.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderExchangeStore = objfacilityHeaderExchangeStore.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderQuest = objfacilityHeaderQuest.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderGacha = objfacilityHeaderGacha.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderGvg = objfacilityHeaderGvg.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderFactory = objfacilityHeaderFactory.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderGarage = objfacilityHeaderGarage.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderChat = objfacilityHeaderChat.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderExpeditionCtrl = objfacilityHeaderExpeditionCtrl.GetComponentInChildren<TownFacilityHeader>();
        facilityHeaderTrainingCenter = objfacilityHeaderTrainingCenter.GetComponentInChildren<TownFacilityHeader>();
    }

    /// <summary>
    /// Marks a facility header when any achievement for its target type is not done. It only ever
    /// turns badges on. It needs apiAchievementDatas filled, which holds because only the
    /// AchievementInfo callback calls it.
    /// </summary>
    void UpdateAchievementBadge()
    {
        // バディ
        var checkList = this.apiAchievementDatas.Where(x => x.Master.badge_target_type == (int)Define.AchievementTargetType.BUDDY && x.is_done == false).ToList();
        if (checkList.Count > 0)
        {
            this.facilityHeaderCrew.ShowAchievementPickUp(true);
        }

        // バザー
        checkList = this.apiAchievementDatas.Where(x =>
        {
            // FirstOrDefault returns 0 when the type is not in the array, so a non-zero result
            // means a match: for an array {3, 5}, type 5 gives 5 and counts, type 4 gives 0 and
            // does not.
            return (Define.ACHEVEMENT_CONDITION_TYPE_BAZZER.FirstOrDefault(xx => xx == x.Master.badge_target_type) != 0) && x.is_done == false;
        }).ToList();
        if (checkList.Count > 0)
        {
            this.facilityHeaderBazzer.ShowAchievementPickUp(true);
        }

        // ガチャ
        checkList = this.apiAchievementDatas.Where(x =>
        {
            return (Define.ACHEVEMENT_CONDITION_TYPE_GACHA.FirstOrDefault(xx => xx == x.Master.badge_target_type) != 0) && x.is_done == false;
        }).ToList();
        if (checkList.Count > 0)
        {
            this.facilityHeaderGacha.ShowAchievementPickUp(true);
        }

        // クエスト
        checkList = this.apiAchievementDatas.Where(x =>
        {
            return (Define.ACHEVEMENT_CONDITION_TYPE_QUEST.FirstOrDefault(xx => xx == x.Master.badge_target_type) != 0) && x.is_done == false;
        }).ToList();
        if (checkList.Count > 0)
        {
            this.facilityHeaderQuest.ShowAchievementPickUp(true);
        }

        // 錬金実験工房
        checkList = this.apiAchievementDatas.Where(x => x.Master.badge_target_type == (int)Define.AchievementTargetType.LABO && x.is_done == false).ToList();
        if (checkList.Count > 0)
        {
            this.facilityHeaderFactory.ShowAchievementPickUp(true);
        }

        // ギアリペアセンター
        checkList = this.apiAchievementDatas.Where(x => x.Master.badge_target_type == (int)Define.AchievementTargetType.GEAR && x.is_done == false).ToList();
        if (checkList.Count > 0)
        {
            this.facilityHeaderGarage.ShowAchievementPickUp(true);
        }

        // ギガギルド
        checkList = this.apiAchievementDatas.Where(x => x.Master.badge_target_type == (int)Define.AchievementTargetType.GVG && x.is_done == false).ToList();
        if (checkList.Count > 0)
        {
            this.facilityHeaderGvg.ShowAchievementPickUp(true);
        }

        // 称号交換所
        checkList = this.apiAchievementDatas.Where(x => x.Master.badge_target_type == (int)Define.AchievementTargetType.ITEM_BUY && x.is_done == false).ToList();
        if (checkList.Count > 0)
        {
            this.facilityHeaderExchangeStore.ShowAchievementPickUp(true);
        }

        // 拠点コマンド立て
        if (HomeNotice.expedition.Value > 0)
        {
            this.facilityHeaderExpeditionCtrl.ShowAchievementPickUp(true);
        }

        // 育成センター
        if (HomeNotice.trainigCenter.Value > 0)
        {
            this.facilityHeaderTrainingCenter.ShowAchievementPickUp(true);
        }

    }

    /// <summary>
    /// Sets the go-to badge on the open panel. Both panel badges are hidden first, then only the
    /// go-to badge may be turned back on. Some facility types count unfinished achievements by
    /// target type; others copy the badge state of their town header.
    /// </summary>
    void ShowUpgradePanelAchievementBadge(TFacility aTFacility)
    {
        Def.Enum.FacilityType facilityType = (Def.Enum.FacilityType)aTFacility.type;
        List<AchievementInfoData> checkList = null;
        int targetBadgeType = 0;

        this.imgGoToAchievement.gameObject.SetActive(false);
        this.imgUpgradeAchievement.gameObject.SetActive(false);

        switch (facilityType)
        {
            case Def.Enum.FacilityType.Factory:
                targetBadgeType = (int)Define.AchievementTargetType.LABO;
                // Falls back to an empty list because the panel can open before AchievementInfo
                // returns; the badge then stays hidden.
                checkList = (this.apiAchievementDatas ?? new List<AchievementInfoData>()).Where(x => x.Master.badge_target_type == targetBadgeType && x.is_done == false).ToList();
                if (checkList.Count > 0)
                {
                    this.imgGoToAchievement.gameObject.SetActive(true);
                }
                break;
            case Def.Enum.FacilityType.Garage:
                targetBadgeType = (int)Define.AchievementTargetType.GEAR;
                checkList = (this.apiAchievementDatas ?? new List<AchievementInfoData>()).Where(x => x.Master.badge_target_type == targetBadgeType && x.is_done == false).ToList();
                if (checkList.Count > 0)
                {
                    this.imgGoToAchievement.gameObject.SetActive(true);
                }
                break;
            case Def.Enum.FacilityType.CustomLabo:
                break;
            case Def.Enum.FacilityType.CrewStorage:
                break;
            case Def.Enum.FacilityType.TrainingCenter:
                targetBadgeType = (int)Define.AchievementTargetType.BUDDY;
                checkList = (this.apiAchievementDatas ?? new List<AchievementInfoData>()).Where(x => x.Master.badge_target_type == targetBadgeType && x.is_done == false).ToList();
                if (checkList.Count > 0)
                {
                    this.imgGoToAchievement.gameObject.SetActive(true);
                }
                break;
            case Def.Enum.FacilityType.ChatCafe:
                // ChatCafe copies the chat header's badge state; UpdateAchievementBadge never sets
                // that header.
                if (this.facilityHeaderChat.IsShowAchievementBadge)
                {
                    this.imgGoToAchievement.gameObject.SetActive(true);
                }
                break;
            case Def.Enum.FacilityType.Shop:
                break;
            case Def.Enum.FacilityType.Gacha:
                if (this.facilityHeaderGacha.IsShowAchievementBadge)
                {
                    this.imgGoToAchievement.gameObject.SetActive(true);
                }
                break;
            case Def.Enum.FacilityType.GearBazaar:
                if (this.facilityHeaderBazzer.IsShowAchievementBadge)
                {
                    this.imgGoToAchievement.gameObject.SetActive(true);
                }
                break;
            case Def.Enum.FacilityType.QuestGate:
                if (this.facilityHeaderQuest.IsShowAchievementBadge)
                {
                    this.imgGoToAchievement.gameObject.SetActive(true);
                }
                break;
            case Def.Enum.FacilityType.GvgGate:
                targetBadgeType = (int)Define.AchievementTargetType.GVG;
                checkList = (this.apiAchievementDatas ?? new List<AchievementInfoData>()).Where(x => x.Master.badge_target_type == targetBadgeType && x.is_done == false).ToList();
                if (checkList.Count > 0)
                {
                    this.imgGoToAchievement.gameObject.SetActive(true);
                }
                break;
            case Def.Enum.FacilityType.EventBoard:
                break;
            case Def.Enum.FacilityType.ExpeditionControlOffice:
                // Uses the same HomeNotice counter as the town header, so both badges agree.
                if (HomeNotice.expedition.Value > 0)
                {
                    this.imgGoToAchievement.gameObject.SetActive(true);
                }
                break;
            default:
                break;
        }


    }
}
