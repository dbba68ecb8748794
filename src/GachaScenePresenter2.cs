/*
 * Presents the gacha scene. LoadPreparation fetches and filters the gacha list, and OnLoaded
 * clones one panel per entry under root, 540 units apart. The 1-based `current` property selects
 * the panel; arrow buttons, swipes, a ticket, the scene argument and GachaTutorialManager all
 * change it. Its subscriber slides root and toggles the arrows. The static Instance and _ticket
 * fields link the scene to the tutorial manager and to OpenGachaScene callers.
 */
using DG.Tweening;
using DB.Master;
using System;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;
using Util;
public class GachaScenePresenter2 : SceneBehaviour
{
    public override string _uiName { get { return "ガチャ"; } }
    public override HeaderMode _headerMode { get { return HeaderMode.none; } }
    public override bool _showSideMenu { get { return true; } }
    public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.gacha; } }
    /// <summary>
    /// The back action picks its target from the scene argument. A GachaSceneContainer or a null
    /// argument goes to the campaign list's gacha tab. A KeyValueList goes to its "backScene" and
    /// "backSceneArgument", with that tab as the fallback. Any other argument pops.
    /// </summary>
    public override Action _onClickBack
    {
        get
        {
            return () =>
            {
                if (_argument != null)
                {
                    if (_argument is GachaSceneContainer)
                    {
                        //クルーを引いたあと
                        SceneMan.Push("CampaignList", CampaignScenePresenter.TabState.GACHA);
                    }
                    else if (_argument is KeyValueList<string, object>)
                    {
                        KeyValueList<string, object> pars = (KeyValueList<string, object>)_argument;
                        object objBackScene;
                        string backScene = null;
                        object backSceneArgument = null;
                        // A "backScene" value is used only when it is a string; otherwise
                        // backScene stays null and the campaign-list fallback applies.
                        if (pars.TryGetValue("backScene", out objBackScene) && objBackScene is string)
                        {
                            backScene = objBackScene.ToString();
                        }
                        pars.TryGetValue("backSceneArgument", out backSceneArgument);
                        if (backScene.IsNullOrEmpty())
                        {
                            SceneMan.Push("CampaignList", CampaignScenePresenter.TabState.GACHA);
                        }
                        else
                        {
                            SceneMan.Push(backScene, backSceneArgument);
                        }
                    }
                    else
                    {
                        SceneMan.Pop();
                    }
                }
                else
                {
                    SceneMan.Push("CampaignList", CampaignScenePresenter.TabState.GACHA);
                }
            };
        } 
    }
    [SerializeField]
    private GameObject goGachaInfoPrefab;
    [SerializeField]
    private GameObject pickUpImageBack;
    [SerializeField]
    private GameObject gachaButtonArea;
    [SerializeField]
    private GameObject gachaHistoryArea;
    [SerializeField]
    private Transform root;
    [SerializeField]
    private Button btnL;
    [SerializeField]
    private Button btnR;
    [SerializeField]
    private GachaTutorialManager m_tutorial;

    /// <summary>
    /// Invoked with the new 1-based index after each slide tween completes; GachaTutorialManager
    /// replaces it.
    /// </summary>
    public Action<int> m_onSlideAnimationDone;

    List<GameObject> goInfos = new List<GameObject>();
    public List<GachaInfo> gachaInfos = new List<GachaInfo>();

    /// <summary>
    /// Panel n sits at x = (n - 1) * 540, so root moves to the negative of that; the valid range is
    /// 1 to goInfos.Count.
    /// </summary>
    public ReactiveProperty<int> current = new ReactiveProperty<int>(1);

    /// <summary>
    /// Assigned in Awake and cleared in OnDestroy; GachaTutorialManager reaches the scene only
    /// through this field.
    /// </summary>
    public static GachaScenePresenter2 Instance;

    private Action scenarioEnd;

    [NonSerialized]
    public List<GameApi.APIGachaInfo> m_gachaInfoList;

    /// <summary>
    /// Stored statically so OnLoaded of the pushed scene can read it. It preselects the panel whose
    /// series_id equals the ticket's effect_value.
    /// </summary>
    public static m_item _ticket = null;
    
    /// <summary>
    /// Set false while a panel's view is open, through the callbacks given to GachaInfo, and by the
    /// tutorial. Only swipes check it; the arrow buttons do not.
    /// </summary>
    public bool m_canSwipe = true;

    protected override void OnDestroy()
    {
        base.OnDestroy();
        goInfos = null;
        gachaInfos = null;
        Instance = null;
    }

    protected override void Awake()
    {
        base.Awake();
        Instance = this;
    }

    /// <summary>
    /// チケットを指定してガチャシーンの起動
    /// </summary>
    /// <param name="ticket">使用するチケット</param>
    public static void OpenGachaScene(m_item ticket)
    {
        _ticket = ticket;
        SceneMan.Push("Gacha");
    }

    public override void LoadPreparation(object aArgument)
    {
        GameApi.GetGachaInfo(
            (gachaInfo) =>
            {
                m_gachaInfoList = gachaInfo;
                // Orders by id descending, so ids 5, 12, 3 become 12, 5, 3. Removing a Find result
                // that is null just returns false.
                m_gachaInfoList.Sort((a, b) => (a.id - b.id) * -1);
                m_gachaInfoList.Remove(m_gachaInfoList.Find(a => a.id == 1000));
                //チュートリアルじゃないときチュートリアルガチャの表示を消す
                if (!TutorialMan.CheckTutorial())
                {
                    m_gachaInfoList.Remove(m_gachaInfoList.Find(a => a.id == 1));
                }
                //期間が切れたガチャを周回対象から外す
                m_gachaInfoList.RemoveAll(a => a.limit_time != 0 && a.limit_time < UnixTime.Now());

            },
            (string error) =>
            {
                Debug.LogError("ガチャの情報取得に失敗しました。:" + error);
            });
    }
    /// <summary>
    /// Only the success callback assigns the list, so after an API error this stays false.
    /// </summary>
    public override bool _isLoadPreparationDone
    {
        get { return m_gachaInfoList != null; }
    }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument);

        // The arrow buttons are looked up by path, replacing the serialized references.
        btnL = transform.Find("Canvas/ArrowImage/imgL/Arrow").GetComponent<Button>();
        btnR = transform.Find("Canvas/ArrowImage/imgR/Arrow").GetComponent<Button>();
        // The template stays inactive; AddGachaPanel activates each clone.
        goGachaInfoPrefab.gameObject.SetActive(false);
        SingletonBehaviour<SoundMan>.i.PlayBgm(SoundMan.BgmType.Home);
        
        foreach (var info in m_gachaInfoList)
        {
            AddGachaPanel(info);
        }
        if(m_gachaInfoList.Count >= 2)
        {
           btnL.gameObject.SetActive(false);
           btnR.gameObject.SetActive(true);
        }

        if (_ticket != null)
        {
            // The matched list index is converted to the 1-based panel number.
            var result = m_gachaInfoList.Where(x => x.series_id == _ticket.effect_value).FirstOrDefault();
            if (result != null)
            {
                int gachaIndex = m_gachaInfoList.IndexOf(result);
                if (gachaIndex != -1)
                {        
                    current.Value = gachaIndex + 1;
                }
            }
            // Cleared so a later opening without a ticket does not reuse it.
            _ticket = null;
        }

        pickUpImageBack.SetActive(false);
        gachaButtonArea.SetActive(false);
        gachaHistoryArea.SetActive(false);

        // TutorialAction may set current.Value. The ReactiveProperty replays its latest value when
        // subscribed below, so that slide still runs unless an argument branch changes current
        // first.
        m_tutorial.TutorialAction();

        // Argument forms are handled as follows. true selects panel 1. An int, a KeyValueList
        // "gachaId" int, or GachaSceneContainer.mGachaNum is treated as a gacha id and passed to
        // SetArgument.
        if(aArgument is bool && (bool)aArgument)
        {
            int value = 1;
            current.Value = value;
        }
        else if(aArgument is int)
        {
            int value = (int)aArgument;
            SetArgument(value);
        }
        else if(aArgument is KeyValueList<string,object>)
        {
            KeyValueList<string, object> pars = (KeyValueList<string, object>)aArgument;
            object gachaId;
            if(pars.TryGetValue("gachaId",out gachaId)&& gachaId is int)
            {
                SetArgument(gachaId.ToInt());
            }
        }
        else if(aArgument is GachaSceneContainer)
        {
            GachaSceneContainer container = (GachaSceneContainer)aArgument;
            SetArgument(container.mGachaNum);
        }


    // Both arrows keep current within 1 to goInfos.Count.
    btnL.SetOnClick(null, _ =>
    {
        if (current.Value > 1)
            current.Value--;
    });
    btnR.SetOnClick(null, _ =>
    {
         if (goInfos.Count > current.Value)
             current.Value++;
     });

    SwipeCommon swipe = new SwipeCommon();
    // A left swipe shows the next panel, but only when its value exceeds mIsMoveNeiva. It is
    // ignored while any popup is open or m_canSwipe is false.
    swipe.OnLeft.Where(x => x > mIsMoveNeiva)
         .Subscribe(_ =>
    {
        if (SingletonBehaviour<PopUpMan>.i._popUpList.Count != 0) return;
        if (m_canSwipe)
        {
            if (goInfos.Count > current.Value)
                current.Value++;
        }
    })
         .AddTo(this);

    swipe.OnRight.Where(x => x > mIsMoveNeiva)
        .Subscribe(_ =>
   {
       if (SingletonBehaviour<PopUpMan>.i._popUpList.Count != 0) return;
       if (m_canSwipe)
       {
           if (current.Value > 1)
               current.Value--;
       }
   })
        .AddTo(this);

    // Runs at once with the current value and then on every change.
    current.Subscribe(i =>
    {
        move = 0.4f;
        // For example, i = 3 gives x = -1080, keeping root's y.
        var pos = new Vector3((i - 1) * 540 * -1, root.transform.localPosition.y, 0);
        var value = i;
        root.transform.DOLocalMove(pos, move).OnComplete(() => {
            if (m_onSlideAnimationDone != null)
                m_onSlideAnimationDone(value);
            // Panel views open only once the first tutorial is past Gacha1; gachaInfos is 0-based,
            // hence i - 1.
            if (TutorialMan._firstTutorialStep > TutorialMan.FirstTutorialStep.Gacha1)
            {
                gachaInfos[(i-1)].OnView(() => m_canSwipe = false, () => m_canSwipe = true);
            }
        });


        // With 3 panels and i = 3, the right arrow hides and the left shows; a single panel hides
        // both.
        if (i < goInfos.Count)
            btnR.gameObject.SetActive(true);
        else
            btnR.gameObject.SetActive(false);

        if (i <= 1)
            btnL.gameObject.SetActive(false);
        else
            btnL.gameObject.SetActive(true);

        if(goInfos.Count == 1)
        {
            btnL.gameObject.SetActive(false);
            btnR.gameObject.SetActive(false);
        }
    })
    .AddTo(this);
        
        // A static flag is cleared here so the storage-full popup appears once per raise. It
        // offers a jump to BaseTown or closing.
        if (GachaDrawButton.charaUpperLimit)
        {
            GachaDrawButton.charaUpperLimit = false;

            SingletonBehaviour<PopUpMan>.i.ShowConfirmationPopup(
                title: "クルー最大所持数を超えました。",
                message:
                    "クルーストレージがいっぱいのため、\n" +
                    "入り切らないクルーは\n" +
                    "プレゼントボックスに送られました。\n" +
                    "ドームで最大所持数を増やすことができます。\n",
                sdwYesText: "ドームへ行く",
                sdwYesClick: (pop)=> {

                    pop.Close();
                    SceneMan.Push("BaseTown");
                },
                sdwNoText: "とじる",
                sdwNoClick: (pop) => {

                    pop.Close();
                },
                false,
                PopUpMan.ConfirmationPopupSize.SMALL
                ); 
        }

     }

    /// <summary>
    /// Clones the template, resets it under root, starts an async banner load and offsets the clone
    /// by 540 per earlier panel. The banner callback checks gi and its image again because either
    /// may be destroyed before the sprite arrives.
    /// </summary>
    private void AddGachaPanel(GameApi.APIGachaInfo info)
    {
        GameObject go = Instantiate(goGachaInfoPrefab);
        go.transform.SetParent(root);
        go.transform.ResetLocalTransform();
        go.SetActive(true);
        if (go != null)
        {
            goInfos.Add(go);
            var gi = go.GetComponent<GachaInfo>();
            gi.Init(info, () => m_canSwipe = false, () => m_canSwipe = true);

            SingletonBehaviour<ResourceMan>.i.GetBannerSpriteAsync(
                info.banner_big_img_id,
                (spr) =>
                {
                    if (gi != null && gi.m_pickUpImage)
                        gi.m_pickUpImage.sprite = spr;
                },
                gameObject: gi.m_pickUpImage
            );
            gachaInfos.Add(gi);
            // gachaInfos already includes this panel, hence Count - 1; the third panel gets x +
            // 1080.
            go.transform.localPosition = new Vector3(go.transform.localPosition.x + ((this.gachaInfos.Count - 1) * 540), 0, 0);
        }
    }

    public float move;
    [SerializeField]
    [Header("隣の台への移動の敷居値")]
    private float mIsMoveNeiva;
    /// <summary>
    /// Maps a gacha id to its 1-based panel; an unknown id keeps the current panel. With ids [30,
    /// 20, 10], id 20 gives panel 2.
    /// </summary>
    private void SetArgument(int val)
    {
        int panel = current.Value;
        for (int i = 0; i < m_gachaInfoList.Count; i++)
        {
            Debug.Log("全部のIDを出力" + m_gachaInfoList[i].id);
            if (val == m_gachaInfoList[i].id)
            {
                panel = i+1;
                Debug.Log(panel);
                break;
            }
        }
        move = 0;
        current.Value = panel;
    }
}
