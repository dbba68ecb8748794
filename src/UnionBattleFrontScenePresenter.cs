/*
 * Drives the union battle front scene. Push stores the starting front and ranking type as scene
 * arguments. LoadPreparation requests ranking terms, ranking details and union state while placing
 * randomly chosen gear models. OnLoaded reads the arguments back, initializes both managers and
 * wires front switching. Switching fronts only means changing currentFrontType: a UniRx value
 * observer closes the previous UI, moves the camera, and opens the new UI once the camera callback
 * fires.
 */
using DB.Master;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>連合バトルTOP座標管理クラス</summary>
public class UnionBattleFrontScenePresenter : SceneBehaviour
{
    #region Field

    #region URL

    private const string RULE_URL = "https://www.game-site.example/app_contributionpoint";

    #endregion

    #region マネージャー


    [Header("各マネージャー")]
    public UnionBattleFront.FrontTopManager        topManager;
    public UnionBattleFront.FrontRankingManager    rankingManager;
    public UnionBattleFront.FrontCameraManager     cameraManager;

    [Header("フッターのボタン")]
    public Button                                   btnAchievement;
    public Button                                   btnRule;

    #endregion

    #region TYPE

    [Header("現在開いているTYPE")]
    public UnionBattleFront.FrontType              currentFrontType;

    #endregion

    [Header("ギアを配置するポジション配列")]
    public Transform[]                              positions;

    [Header("チュートリアル用")]
    public UnionTutorialManager tutorialManager;

    #region 汎用

    private UnionBattleFront.IUnionBattleFront currentUI;

    private UnionBattleFront.IUnionBattleFront topFront;
    private UnionBattleFront.IUnionBattleFront rankingFront;

    #endregion

    #endregion

    #region SceneBehaviourオーバーライド

    public override string _uiName { get { return "連合戦線TOP"; } }
    public override HeaderMode _headerMode { get { return HeaderMode.none; } }
    public override bool _showSideMenu { get { return true; } }
    public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.none; }}
    /// <summary>
    /// From the ranking front, back returns to the top front instead of leaving the scene; from any
    /// other front it pops the scene.
    /// </summary>
    public override Action _onClickBack { get{ return () => {
        if (currentFrontType == UnionBattleFront.FrontType.ranking)
        {
            ChangeFront(UnionBattleFront.FrontType.top);
        }
        else
        {
            SceneMan.Pop();
        }
    }; }}

    #endregion

    #region Push

    /// <summary>
    /// The keys written here are the ones OnLoaded looks up; both parameters have defaults, so a
    /// plain Push opens the top front with personal ranking.
    /// </summary>
    public static void Push(UnionBattleFront.FrontType frontType = UnionBattleFront.FrontType.top, UnionBattleFront.RankingType rankingType = UnionBattleFront.RankingType.personal)
    {
        var nextArg = new KeyValueList<string, object>();
        nextArg["frontType"] = frontType;
        nextArg["rankingType"] = rankingType;
        SceneMan.Push("Union", nextArg);
    }
    #endregion

    #region Initialize

    public override void LoadPreparation(object aArgument)
    {
        base.LoadPreparation(aArgument);

        var rankingMasters = MasterBase<m_ranking>.GetAll();
        
        //連続ランキングのRankingIdリスト
        List<int> idList = rankingMasters.FindAll(x => x.IsSuccessive).Select(x => x.id).ToList();

        rankingManager.dicRankingMaster = new Dictionary<int, List<m_ranking>>();
        rankingManager.dicRankingDetail = new Dictionary<int, Dictionary<int, UnionBattleFront.RankingDetail>>();

        #region ランキングターム取得

        // Each request raises _LoadJob before it starts and raises _LoadJobDone in its callback.
        // The nested requests below are counted before this outer callback marks itself done, so
        // the two counters stay unequal until every request has answered.
        ++_LoadJob;
        GameApi.GetUnionRankingTerm(idList, dicTerm =>
        {
            //ターム数が0の要素をRemoveする
            List<int> removeRankingIds = new List<int>();
            // Ranking ids that came back with no terms are collected first and removed afterwards,
            // because removing entries while enumerating a Dictionary throws. The same ids are
            // then kept out of every category list.
            foreach (var item in dicTerm)
            {
                if (item.Value.Count == 0)
                {
                    removeRankingIds.Add(item.Key);
                }
            }
            for (int i = 0; i < removeRankingIds.Count; ++i)
            {
                dicTerm.Remove(removeRankingIds[i]);
            }

            rankingManager.dicTermList = dicTerm;

            // ReloadTermList runs on the filtered lists before the terms from the detail requests
            // below are inserted at index 0.
            rankingManager.ReloadTermList();

            // Keys 0 to 2 split the masters by ranking_category and IsGuild: key 0 takes category
            // 1 non-guild, key 1 takes category 0 guild, and key 2 takes category 0 non-guild.
            rankingManager.dicRankingMaster.Add(0, rankingMasters.FindAll(x => { return x.ranking_category == 1 && !x.IsGuild && !removeRankingIds.Contains(x.id); })); //個人
            rankingManager.dicRankingMaster.Add(1, rankingMasters.FindAll(x => { return x.ranking_category == 0 && x.IsGuild && !removeRankingIds.Contains(x.id); })); //ギルド
            rankingManager.dicRankingMaster.Add(2, rankingMasters.FindAll(x => { return x.ranking_category == 0 && !x.IsGuild && !removeRankingIds.Contains(x.id); })); //個人

            //当期個人ランキング取得
            ++_LoadJob;
            GameApi.GetUnionRankingDetail(3, 0, 1, 10, dt =>
            {
                rankingManager.SetRankingDetail(dt);

                // The term from the detail response goes to the front of its ranking type's list,
                // or starts a new list when the term request left no entry for that type.
                if (!rankingManager.dicTermList.ContainsKey((int)dt.RankingType))
                {
                    var term = new List<UnionBattleFront.RankingTerm>() { new UnionBattleFront.RankingTerm(dt.term, dt.releasedAt, dt.expiredAt) };
                    rankingManager.dicTermList.Add((int)dt.RankingType, term);
                }
                else
                {
                    rankingManager.dicTermList[(int)dt.RankingType].Insert(0, new UnionBattleFront.RankingTerm(dt.term, dt.releasedAt, dt.expiredAt));
                }

                topManager.SetParsonalData(dt.myRanking);
                topManager.SetTermData(dt.releasedAt, dt.expiredAt);

                ++_LoadJobDone;
            });

            //当期ギルドランキング取得
            ++_LoadJob;
            GameApi.GetUnionRankingDetail(1, 0, 1, 10, dt =>
            {
                rankingManager.SetRankingDetail(dt);

                if (!rankingManager.dicTermList.ContainsKey((int)dt.RankingType))
                {
                    var term = new List<UnionBattleFront.RankingTerm>() { new UnionBattleFront.RankingTerm(dt.term, dt.releasedAt, dt.expiredAt) };
                    rankingManager.dicTermList.Add((int)dt.RankingType, term);
                }
                else
                {
                    rankingManager.dicTermList[(int)dt.RankingType].Insert(0, new UnionBattleFront.RankingTerm(dt.term, dt.releasedAt, dt.expiredAt));
                }

                // A player with guild_uid 0 gets null guild data on the top screen, although the
                // guild ranking detail is still stored.
                if (Player.Instance.guild_uid != 0)
                    topManager.SetGuildData(dt.myRanking);
                else
                    topManager.SetGuildData(null);

                ++_LoadJobDone;
            });

            // The previous-term request is only made for players in a guild, so without a guild
            // its term and detail are never added.
            if (Player.Instance.guild_uid != 0)
            {
                //前期個人ランキング取得
                ++_LoadJob;
                GameApi.GetUnionRankingDetail(5, 0, 1, 10, dt =>
                {
                    rankingManager.SetRankingDetail(dt);

                    if (!rankingManager.dicTermList.ContainsKey((int)dt.RankingType))
                    {
                        var term = new List<UnionBattleFront.RankingTerm>() { new UnionBattleFront.RankingTerm(dt.term, dt.releasedAt, dt.expiredAt) };
                        rankingManager.dicTermList.Add((int)dt.RankingType, term);
                    }
                    else
                    {
                        rankingManager.dicTermList[(int)dt.RankingType].Insert(0, new UnionBattleFront.RankingTerm(dt.term, dt.releasedAt, dt.expiredAt));
                    }

                    ++_LoadJobDone;
                });
            }
            ++_LoadJobDone;
        });

        #endregion

        List<m_gear> unionMemberGears;
        if (Player.Instance.Guild != null)
        {
            // Ordering by a fresh Guid per element shuffles the list, and Take keeps at most one
            // gear per placeholder position. For example, 3 members and 5 positions give 3 main
            // gears.
            unionMemberGears = Player.Instance.Guild.member_list.OrderBy(x => Guid.NewGuid()).Take(positions.Length).Select(x => x.user_detail._mainGear._mGear).ToList();
        }
        else
        {
            //その他の人は自分のギアをランダムで持ってくる
            unionMemberGears = Player.Instance.Gears.OrderBy(x => Guid.NewGuid()).Take(positions.Length).Select(x => x._mGear).ToList();
        }

        for (int i = 0; i < positions.Length; ++i)
        {
            // In the example above, positions 3 and 4 are hidden.
            if (unionMemberGears.Count <= i)
            {
                //参加人数以上の時は非表示にする。取得するメンバーはいないので。
                positions[i].gameObject.SetActive(false);
                continue;
            }

            // Copied into a loop-local variable so each asynchronous load callback keeps its own
            // placeholder.
            Transform trans = positions[i];
            SingletonBehaviour<ResourceMan>.i.GetGearModel(unionMemberGears[i].assetbundle_id, unionMemberGears[i].attribute, readOnlyGo =>
            {
                // Passing true also finds WheelRotate components on inactive children, so every
                // one of them is destroyed before placement.
                var wheelRotates = readOnlyGo.GetComponentsInChildren<WheelRotate>(true);
                foreach (var wheelRotate in wheelRotates)
                {
                    UnityEngine.Object.Destroy(wheelRotate);
                }

                // The model takes the placeholder's parent and copies its world position, rotation
                // and local scale; the placeholder object itself stays active.
                readOnlyGo.transform.SetParent(trans.parent);
                readOnlyGo.transform.position = trans.position;
                readOnlyGo.transform.rotation = trans.rotation;
                readOnlyGo.transform.localScale = trans.localScale;
            });
        }
        ++_LoadJob;
        // The union state callback only counts the job as finished; the state value is not used
        // here.
        topManager.GetUnionState(state =>
        {
			++_LoadJobDone;
        });
    }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        // Without arguments, the scene always opens on the top front with personal ranking. With
        // arguments, a missing frontType key keeps the serialized currentFrontType.
        if(_lstArgument != null)
        {
            if(_lstArgument.ContainsKey("frontType"))
                currentFrontType = (UnionBattleFront.FrontType)_lstArgument["frontType"];

            var rankingType = UnionBattleFront.RankingType.personal;
            if(_lstArgument.ContainsKey("rankingType"))
               rankingType = (UnionBattleFront.RankingType)_lstArgument["rankingType"];

            // Managers are initialized before Initialize wires front switching, and the tutorial
            // starts only after base.OnLoaded.
            topManager.Initialize(aArgument);

           
            rankingManager.Initialize(rankingType);

            Initialize();
        }
        else
        {
            currentFrontType = UnionBattleFront.FrontType.top;

            topManager.Initialize(aArgument);

            rankingManager.Initialize(UnionBattleFront.RankingType.personal);

            Initialize();
        }

        base.OnLoaded(aArgument, aOnFadeInDone);

        tutorialManager.TutorialAction();
    }

    public void Initialize()
    {
        topFront = topManager.GetComponent<UnionBattleFront.IUnionBattleFront>();
        rankingFront = rankingManager.GetComponent<UnionBattleFront.IUnionBattleFront>();

        // currentUI starts on the front opposite to currentFrontType. Every value the observer
        // reports first closes currentUI, so the first report closes the front that is not being
        // opened.
        switch (currentFrontType)
        {
            case UnionBattleFront.FrontType.top:
                currentUI = rankingFront;
                break;
            case UnionBattleFront.FrontType.ranking:
                currentUI = topFront;
                break;
            default:
                currentUI = rankingFront;
                break;
        }


        // ObserveEveryValueChanged checks the field every frame, so a ChangeFront call takes
        // effect on a later frame rather than inside the call. A value other than top or ranking
        // leaves currentUI unchanged. AddTo disposes the subscription together with this object.
        this.ObserveEveryValueChanged(x => x.currentFrontType).Subscribe(x => 
        {
            if(currentUI != null)
                currentUI.OnCloe();

            switch (x)
            {
                case UnionBattleFront.FrontType.top:
                    currentUI = topFront;
                    break;
                case UnionBattleFront.FrontType.ranking:
                    currentUI = rankingFront;
                    break;
            }

            // The new front is opened only when the camera movement reports completion through
            // OnChangedFront.
            cameraManager.MovementCamera(x, t => 
            {
                OnChangedFront(t);
            });
        }).AddTo(this);

        ButtonEvents();
    }

    #endregion

    #region 外部処理

    /// <summary>フロントを変更する</summary>
    public void ChangeFront(UnionBattleFront.FrontType frontType)
    {
        // Only the field changes here; the observer set up in Initialize handles closing the old
        // front, moving the camera and opening the new one.
        if (currentFrontType == frontType)
            return;

        currentFrontType = frontType;
    }

    #endregion

    public void OnChangedFront(UnionBattleFront.FrontType frontType)
    {
        Debug.LogFormat("OnChangeFrontType -> {0}", frontType);
        // Opens whichever currentUI the observer selected; for an unlisted front type this is the
        // previously selected UI.
        currentUI.OnOpen();
    }


    public void ButtonEvents()
    {
        // Only the top screen's ranking button is wired here; returning to the top front goes
        // through the back action.
        topManager.btnRanking.SetOnClick(null, _ =>
        {
            ChangeFront(UnionBattleFront.FrontType.ranking);
        });

        btnAchievement.SetOnClick(null, _ =>
        {
            SingletonBehaviour<PopUpMan>.i.ShowAchievementPopUp(3);
        });

        btnRule.SetOnClick(null, _ => { WebViewManager.Show(RULE_URL); });
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
    }
}
