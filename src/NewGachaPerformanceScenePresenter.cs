/*
 * Runs the gacha result presentation scene. It reads the drawn characters and the repeat-draw
 * button data from the static m_argument dictionary, weights a random pick of a production type by
 * the drawn rarities, and passes that choice to NewGachaProductionFunction and the icon group.
 * Awake hides the scene. LoadPreparation queues the asset and master downloads and freezes the
 * production Animator at speed 0. OnLoaded wires the buttons, chooses and applies the production
 * type, then waits for mProduction.mIsPushIcon before starting the icon animation. The start
 * button unfreezes the Animator, all-skip jumps the Animator ahead and skips the icons, and the
 * scene-end button routes by tutorial step.
 */
using System.Collections.Generic;
using UnityEngine;
using Enum = Def.Enum;
using UnityEngine.UI;
using System;
using DB;
using DG.Tweening;

public class NewGachaPerformanceScenePresenter : SceneBehaviour
{
    [Header("キャラクターアイコン用スクリプト")]
    [SerializeField]
    private NewProduction_GachaCharaIconGroup m_iconGroup;

    [Header("演出")]
    [SerializeField]
    private NewGachaProductionFunction mProduction;
    /// <summary>
    /// Fetched from mProduction in LoadPreparation and held at speed 0 until the start button sets
    /// it to 1; the all-skip handler also reads its layer-0 clip and state.
    /// </summary>
    private Animator mProductionAnim;
    private AnimatorStateInfo mInfo;
    private UnityEngine.Animation mAnimClip;

    [Header("UI")]
    [SerializeField]
    public ButtonInstantiater m_sceneEndButton;
    [SerializeField]
    public Button m_startButton;
    [SerializeField]
    public Button m_continueButton;
    [SerializeField]
    public Button m_skipButton;
    [SerializeField]
    public Button m_allSkipButton;
    [SerializeField]
    public ButtonInstantiater m_repeatButton;

    [Header("スタートボタン関係")]
    public Image m_tapTextBackImage;
    public Image m_tapTextImage;
    [Header("アイコン関係")]
    public Sprite[] m_backImageSprites;
    public Sprite[] m_rainbowSprites;

    [Header("デバッグ用")]
    [SerializeField]
    private GachaProductionType m_debugProductionType;
    /// <summary>
    /// Assigned in OnLoaded only after the reload check passes, and set back to null in OnDestroy,
    /// so it is null before loading and after teardown.
    /// </summary>
    public static NewGachaPerformanceScenePresenter Instance;

    /// <summary>
    /// Written by SetProductionType and read by StartProduction, which maps it to an effect type
    /// and, for the IA values, also hands over mIAText.
    /// </summary>
    private GachaProductionType m_productionType;

    /// <summary>
    /// Filled only from a reload argument in LoadPreparation or OnLoaded. It is passed to the icon
    /// group and read by SceneEnd; otherwise it stays null.
    /// </summary>
    GameApi.APIGachaInfo mGachaInfo = null;
    /// <summary>
    /// The draw-button settings received through m_argument under DRAW_BUTTON_KEY. They are only
    /// read, to seed m_gachaDrawButton below, which is the component added to the repeat button at
    /// load. OnDestroy disposes both.
    /// </summary>
    private GachaDrawButton m_gachaDrawButtonData = null;
    private GachaDrawButton m_gachaDrawButton = null;

    [Header("演出")]
    [SerializeField]
    NewGachaProductionFunction.EffectType mEffect;

    [Header("IAテキスト")]
    [SerializeField]
    NewGachaProductionFunction.IATextType mIAText;

    [SerializeField, Header("デバッグ用音源")]
    AudioSource mDebAudioClip = null;

    [SerializeField]
    private GachaPerformanceTutorialManager m_tutorial;

    // スキップ演出かどうか
    public bool m_allSkip = false;
    // 生成済のキャラクターの配列
    private List<GameApi.ViewChara> m_viewCharaList = new List<GameApi.ViewChara>();

    public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.none; } }
    public override Action _onClickBack { get { return null; } }
    public override HeaderMode _headerMode { get { return HeaderMode.none; } }
    public override bool _showSideMenu { get { return false; } }

    /// <summary>
    /// These keys index the static m_argument dictionary, which is filled before this scene loads;
    /// this class reads it but never removes entries.
    /// </summary>
    public const string IS_EVALUATION_KEY = "isEvaluation";
    public const string VIEW_CHARA_KEY = "viewCharaKey";
    public const string DRAW_BUTTON_KEY = "GachasDrawButton";
    /// <summary>
    /// Because the field is static, entries written by one scene are still visible here after a
    /// scene change, and they remain until some code clears them.
    /// </summary>
    public static Dictionary<string, System.Object> m_argument = new Dictionary<string, System.Object>();

        /// <summary>
        /// Disposes both draw-button objects and drops references after the base teardown. Clearing
        /// Instance means the static no longer points at this destroyed object.
        /// </summary>
        protected override void OnDestroy()
    {
        base.OnDestroy();

        m_iconGroup = null;
        mProduction = null;
        mProductionAnim = null;
        mAnimClip = null;
        m_sceneEndButton = null;
        m_repeatButton = null;
        m_backImageSprites = null;
        m_rainbowSprites = null;
        Instance = null;
        m_viewCharaList = null;
        mGachaInfo = null;
        if (m_gachaDrawButtonData != null)
        {
            m_gachaDrawButtonData.Dispose();
            m_gachaDrawButtonData = null;
        }
        if (m_gachaDrawButton != null)
        {
            m_gachaDrawButton.Dispose();
            m_gachaDrawButton = null;
        }
        m_tutorial = null;
    }

    /// <summary>
    /// Sound cues for the presentation. None means play nothing; every other value must have an
    /// entry in _gachaSeTypeToSeType.
    /// </summary>
    public enum GachaSeType
    {
        None,
        RisingCapsule,              //カプセルが出てくる
        PopupCharaIcon,             //アイコンがポップする
        LandingCharaIcon,           //アイコンが着地する
        ReverseCharaIcon_Normal,    //アイコンがひっくり返る。
        ReverseCharaIcon_Rare,      //アイコンがひっくり返る(レア)。
        Tornado,                    //竜巻演出。
        Explosion,                  //バーン演出。
        Lightning,                  //稲妻演出。
        ShootingStar,               //光の玉演出。
        Ripple,                     //波紋演出。
        OpenCharaDetailPopUp_Normal,    //ノーマル当てたとき。
        OpenCharaDetailPopUp_Rare,      //レアアイコンの当たり表示、
        StartGachaProduction,           //演出開始ボタンタップ
    }

    /// <summary>
    /// All 13 non-None GachaSeType values have an entry here. A value added to the enum without an
    /// entry would make the dictionary lookup in PlayGachaSe throw KeyNotFoundException.
    /// </summary>
    public static Dictionary<GachaSeType, SoundMan.SeType> _gachaSeTypeToSeType = new Dictionary<GachaSeType, SoundMan.SeType>()
    {
        { GachaSeType.RisingCapsule, SoundMan.SeType.Gacha_RisingCapsule },
        { GachaSeType.PopupCharaIcon, SoundMan.SeType.Gacha_PopupCharaIcon },
        { GachaSeType.LandingCharaIcon, SoundMan.SeType.Gacha_LandingCharaIcon },
        { GachaSeType.ReverseCharaIcon_Normal, SoundMan.SeType.Gacha_ReverseCharaIcon_Normal },
        { GachaSeType.ReverseCharaIcon_Rare, SoundMan.SeType.Gacha_ReverseCharaIcon_Rare },
        { GachaSeType.Tornado, SoundMan.SeType.Gacha_Tornado },
        { GachaSeType.Explosion, SoundMan.SeType.Gacha_Explosion },
        { GachaSeType.Lightning, SoundMan.SeType.Gacha_Lightning },
        { GachaSeType.ShootingStar, SoundMan.SeType.Gacha_ShootingStar },
        { GachaSeType.Ripple, SoundMan.SeType.Gacha_Ripple },
        { GachaSeType.OpenCharaDetailPopUp_Normal, SoundMan.SeType.Gacha_OpenCharaDetailPopUp_Normal },
        { GachaSeType.OpenCharaDetailPopUp_Rare, SoundMan.SeType.Gacha_OpenCharaDetailPopUp_Rare },
        { GachaSeType.StartGachaProduction, SoundMan.SeType.Gacha_StartGachaProduction },
    };
    /// <summary>
    /// Static, so animation code can trigger a cue without holding the presenter. None returns
    /// before the dictionary lookup.
    /// </summary>
    public static void PlayGachaSe(GachaSeType type)
    {
        if(type==GachaSeType.None)
        {
            return;
        }
        SoundMan.i.PlaySe(_gachaSeTypeToSeType[type]);
    }

    protected override void Awake()
    {
        base.Awake();

        // The whole object stays inactive until OnLoaded reactivates it, so nothing shows during
        // loading.
        m_startButton.gameObject.SetActive(false);
        m_iconGroup.gameObject.SetActive(false);
        m_skipButton.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// If an argument is given, it must be a GachaSceneAgumentContainer, or the cast throws. A
    /// non-reload argument returns at once, so no downloads are queued and mProductionAnim is never
    /// fetched. A null argument goes through the full preparation.
    /// </summary>
    public override void LoadPreparation(object aArgument)
    {
        // シーンの再ロード
        if (aArgument != null)
        {
            GachaSceneAgumentContainer agument = (GachaSceneAgumentContainer)aArgument;
            if (agument.mIsSceneReLoad == false) return;

            if (agument.mGachaInfo != null)
            {
                mGachaInfo = agument.mGachaInfo;
            }
        }

        Dictionary<Def.Enum.ABCategory, List<string>> abGacha = new Dictionary<Def.Enum.ABCategory, List<string>>
        {
            // スピン演出音
            { Def.Enum.ABCategory.Bgm, new List<string>{ "BGM_Gacha" } },
        };

        // Each async job raises _LoadJob before it starts and raises _LoadJobDone in its
        // completion callback, so the two counters match only when every queued download has
        // finished.
        SingletonBehaviour<AssetBundleMan>.i.DownloadReqByIndividualList(abGacha);
        this._LoadJob++;
        SingletonBehaviour<AssetBundleMan>.i.StartDownload(() =>
        {
            this._LoadJobDone++;
        });

        // The master database is downloaded only when no character list was handed over; with a
        // list, it is treated as already available.
        if (!m_argument.ContainsKey(VIEW_CHARA_KEY))
        {
            this._LoadJob++;
            MasterMan.i.DownLoadMasterSqlite(() =>
             {
                 this._LoadJobDone++;
             });
        }

        mProductionAnim = mProduction.GetComponent<Animator>();
        // Speed 0 holds the production on its first frame until the start button sets speed to 1.
        mProductionAnim.speed = 0;
    }

    /// <summary>
    /// Activates the scene and shows the start button and icon group before the reload check. A
    /// non-reload argument therefore returns with those visible but with no button handlers,
    /// production type or icon setup.
    /// </summary>
    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument);
        this.gameObject.SetActive(true);
        m_startButton.gameObject.SetActive(true);
        m_iconGroup.gameObject.SetActive(true);

        // シーンの再ロード
        if (aArgument != null)
        {
            GachaSceneAgumentContainer agument = (GachaSceneAgumentContainer)aArgument;
            if (agument.mIsSceneReLoad == false) return;

            if (agument.mGachaInfo != null)
            {
                mGachaInfo = agument.mGachaInfo;
            }
        }

        Instance = this;
        if (SingletonBehaviour<SoundMan>.i != null) SingletonBehaviour<SoundMan>.i.PlayBgm(SoundMan.BgmType.Gacha);

        // Every bottom button starts hidden and disabled. The repeat button's close tween runs
        // only when TutorialMan.CheckTutorial returns false.
        m_allSkipButton.enabled = false;
        m_allSkipButton.gameObject.SetActive(false);
        m_sceneEndButton._button.enabled = false;
        m_sceneEndButton.gameObject.SetActive(false);
        m_repeatButton._button.enabled = false;
        m_repeatButton.gameObject.SetActive(false);
        SetBottomButton(m_sceneEndButton._button, false);
        if (!TutorialMan.CheckTutorial())
        {
            SetBottomButton(m_repeatButton._button, false);
        }

        //ガチャ結果の情報をもらう
        if (m_argument.ContainsKey(VIEW_CHARA_KEY))
        {
            // 生成済ガチャキャラ受け取り
            m_viewCharaList = (System.Collections.Generic.List<GameApi.ViewChara>)m_argument[VIEW_CHARA_KEY];
            if (m_argument.ContainsKey(DRAW_BUTTON_KEY))
            {
                m_gachaDrawButtonData = (GachaDrawButton)m_argument[DRAW_BUTTON_KEY];
            }
        }
        else
        {
            // メインへ遷移
            UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
        }
        // LoadScene above does not stop this method. Without VIEW_CHARA_KEY, m_viewCharaList keeps
        // its initial empty list, and the rest still runs: SetProductionType counts nothing and
        // then swaps in the debug type.
        Debug.Log ("base.Argument:" + _argument);
        if ( m_viewCharaList != null )
        {
            foreach(GameApi.ViewChara v in m_viewCharaList)
            {
                Debug.Log ("gacha:" + v.Id);
            }
            // mGachaInfo is null here unless a reload argument supplied it.
            m_iconGroup.Initialize(m_viewCharaList, mGachaInfo);
        }

        // Tutorial step FirstGachaEnd replaces the scene with FirstGacha. Gacha1_Result and
        // Gacha2_Result disable all common UI buttons and hand the exit to the tutorial manager.
        // Any other step pushes the Gacha scene through SceneEnd.
        m_sceneEndButton._button.SetOnClick(null, _ =>
        {
            if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.FirstGachaEnd)
            {
                SceneMan.Replace("FirstGacha");
            }
            else if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.Gacha1_Result||
                TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.Gacha2_Result)
            {
                CommonUIMan.i.AllDisableButton();
                m_tutorial.SceneEnd();
            }
            else
            {
                SceneEnd();
            }
        });
        // The component is always added, but it gets data, callbacks and Init only when
        // draw-button data was passed in.
        m_gachaDrawButton = m_repeatButton.gameObject.AddComponent<GachaDrawButton>();
        if (m_argument.ContainsKey(DRAW_BUTTON_KEY))
        {
            m_gachaDrawButton.SetData(m_gachaDrawButtonData.m_costItemType, m_gachaDrawButtonData.m_gachaInfo, m_gachaDrawButtonData.m_drawType, m_gachaDrawButtonData.m_cost, m_gachaDrawButtonData.m_isToll, m_gachaDrawButtonData.m_item);
            // CheckCostItem edits the draw type, cost, cost item type and item that SetData
            // received, so it must run after SetData and before Init.
            CheckCostItem();

            // m_onOpen blocks icon taps while the draw dialog is open. m_onClose turns them back
            // on through CoroutineMngr one frame later rather than at once.
            m_gachaDrawButton.m_onOpen = () =>
            {
                //ずっとアイコンタップされている時があったのでちょっと明示的に
                m_iconGroup.m_canIconTap = false;
            };
            m_gachaDrawButton.m_onClose = () =>
            {
                CoroutineMngr.WaitForFrames(1, () =>
                {
                    m_iconGroup.m_canIconTap = true;
                });
            };
            m_gachaDrawButton.Init();
        }

        // IAとか。演出の種類を決める。
        SetProductionType(m_viewCharaList);

        if (m_startButton != null)
        {
            // The start tap shows the all-skip button, plays the start cue, hides the start,
            // continue and skip buttons, and lets the frozen Animator run.
            m_startButton.SetOnClickNoTweenAndNoSound(null, (obj) =>
            {
                SetAllSkipButton(true);
                NewGachaPerformanceScenePresenter.PlayGachaSe(GachaSeType.StartGachaProduction);
                SetButtonState(false, false, false);
                mProductionAnim.speed = 1;
                if(mDebAudioClip!=null)
                {
                    mDebAudioClip.volume = SoundMan.i._seVol;
                    mDebAudioClip.Play();
                }
            }, false);
        }
        if (m_continueButton != null) m_continueButton.SetOnClickNoTweenAndNoSound(null, (obj) =>
        {
        }, false);
        // Needs a clip playing on Animator layer 0, because clip[0] is read without a length
        // check.
        m_allSkipButton.SetOnClickNoTweenAndNoSound(null, (obj) =>
        {
            m_allSkip = true;
            SetButtonState(false, false, false);

            AnimatorClipInfo[] clip = mProductionAnim.GetCurrentAnimatorClipInfo(0);
            AnimationClip anim = clip[0].clip;
            float animTime = anim.length;

            AnimatorStateInfo animState = mProductionAnim.GetCurrentAnimatorStateInfo(0);
            int id = animState.shortNameHash;

            // Replays the current layer-0 state, passing the clip's length in seconds as
            // Animator.Play's normalized-time argument, so the state is entered at that offset
            // instead of from its start.
            mProductionAnim.Play(id, 0, animTime);
            // The icon group, the debug audio, the IA display and the effect are each skipped or
            // hidden alongside the Animator jump.
            m_iconGroup.Skip();

            if (mDebAudioClip != null)
            {
                mDebAudioClip.Stop();
            }
            mProduction.SkipIaHide();
            mProduction.HideEffect();
        }, false);

        // Runs after SetProductionType so that m_productionType and mIAText are final, and after
        // the handlers are wired so the start button it shows is usable.
        StartProduction();
        // The icon animation waits until the production flags mIsPushIcon, which links the icon
        // timing to the production animation.
        CoroutineMngr.WaitUntil(
            () => mProduction.mIsPushIcon,
            () =>
            {
                m_iconGroup.AnimationStart();
            }
        );

        ScreenAspectSetting.ChageCanvasScaleExpand(false);
    }

    /// <summary>
    /// Applies only to ticket draws (ItemDrawOne and ItemDrawTen). With no matching ticket left,
    /// the repeat button becomes the paid draw of the same size, but only if that draw is listed in
    /// m_canDrawTypeList. Returns false when no fallback is allowed, which leaves the ticket
    /// settings from SetData in place.
    /// </summary>
    private bool CheckCostItem()   //ガチャ表示ボタン（ガチャの枚数、Aチケ、持ってる枚数等）消すかとかの判定
    {
        if (m_gachaDrawButtonData.m_drawType == Def.Enum.GachaDrawType.ItemDrawOne ||
    m_gachaDrawButtonData.m_drawType == Def.Enum.GachaDrawType.ItemDrawTen)
        {
            //Aチケがあるか確認
            int ticketNum = 0;
            Def.Enum.ItemEffectType type = Def.Enum.ItemEffectType.None;
            if (m_gachaDrawButtonData.m_drawType == Def.Enum.GachaDrawType.ItemDrawOne)
            {
                type = Def.Enum.ItemEffectType.GachaOneShot;
            }
            else if (m_gachaDrawButtonData.m_drawType == Def.Enum.GachaDrawType.ItemDrawTen)
            {
                type = Def.Enum.ItemEffectType.GachaTenShot;
            }
            //確認用に該当のチケットを取得している

            DB.Master.m_item item = GachaInfo.GetGachaTicketInfo(m_gachaDrawButtonData.m_gachaInfo.series_id, type, out ticketNum);
            // Example: ItemDrawTen with zero tickets and MoneyDrawTen allowed becomes
            // MoneyDrawTen, with cost price_ten, a currency chosen by moneyType, and m_item
            // cleared.
            if (ticketNum <= 0) //ガチャチケットがない場合。
            {
                if (m_gachaDrawButtonData.m_drawType == Def.Enum.GachaDrawType.ItemDrawOne)
                {//ガチャチケットがなくても単発、10連がないなら、呼ばず戻る。
                    if (!m_gachaDrawButtonData.m_canDrawTypeList.Contains(Def.Enum.GachaDrawType.MoneyDrawOne))
                    {
                        return false;
                    }
                }
                if (m_gachaDrawButtonData.m_drawType == Def.Enum.GachaDrawType.ItemDrawTen)
                {
                    if (!m_gachaDrawButtonData.m_canDrawTypeList.Contains(Def.Enum.GachaDrawType.MoneyDrawTen))
                    {
                        return false;
                    }
                }

                if (m_gachaDrawButtonData.m_drawType == Def.Enum.GachaDrawType.ItemDrawOne)
                {//ガチャチケットがなくても単発がOKなら、切り替えて料金計算させる。
                    m_gachaDrawButton.m_drawType = Def.Enum.GachaDrawType.MoneyDrawOne;
                    m_gachaDrawButton.m_cost = m_gachaDrawButtonData.m_gachaInfo.price_single;
                }
                else if (m_gachaDrawButtonData.m_drawType == Def.Enum.GachaDrawType.ItemDrawTen)
                {//同じく
                    m_gachaDrawButton.m_drawType = Def.Enum.GachaDrawType.MoneyDrawTen;
                    m_gachaDrawButton.m_cost = m_gachaDrawButtonData.m_gachaInfo.price_ten;
                }
                // moneyType 0 selects Coin and 1 selects Stone. Any other value leaves
                // m_costItemType as SetData set it.
                if (m_gachaDrawButtonData.m_gachaInfo.moneyType == 0)//通貨、
                {
                    m_gachaDrawButton.m_costItemType = GachaDrawButton.CostItemType.Coin;
                }
                else if (m_gachaDrawButtonData.m_gachaInfo.moneyType == 1)
                {
                    m_gachaDrawButton.m_costItemType = GachaDrawButton.CostItemType.Stone;
                }

                m_gachaDrawButton.m_item = null;
            }
        }
        // Non-ticket draws, and ticket draws with at least one ticket, reach this point with the
        // button unchanged.
        return true;
    }

    /// <summary>
    /// 獲得キャラからどの図柄の演出を表示するかを決める。
    /// IAあり、なしとかもここで。
    /// </summary>
    private void SetProductionType(List<GameApi.ViewChara> viewCharaList)
    {
        //デバッグの場合、どちらの演出を流すか指定されているのを使う。
        if (viewCharaList == null)
        {
            // A null list means no draw result, so the inspector's debug type is used with no
            // random roll.
            m_productionType = m_debugProductionType;
            ChangeTapButtonSprite(m_productionType);
            return;
        }

        //3以下
        int normalNum = 0;
        //4
        int goldNum = 0;
        //5
        int rainbowNum = 0;

        string nn = "レアリティー:";

        for (int i = 0; i < viewCharaList.Count; i++)
        {

            // Each drawn id is looked up in the master character table. Ids with no match are
            // counted in no bucket and do not affect the roll.
            DB.Master.m_character chara  = MasterBase<DB.Master.m_character>.Find((x) => { return x.id == viewCharaList[i].Id; });
            if (chara != null)
            {

                int rarity = chara.rarity;
                // Buckets by rarity: 3 or less is normal, 4 is gold, 5 is rainbow. Any rarity
                // above 5 falls in no bucket.
                if (rarity <= 3)
                {
                    normalNum++;
                }
                if (rarity == 4)
                {
                    goldNum++;
                }
                if (rarity == 5)
                {
                    rainbowNum++;
                }

                nn = nn + rarity +",";

            }
        }

        Debug.Log(nn);

        int iaProUp = UnityEngine.Random.Range(1, 2);
        int pro = -1;
        
        Debug.Log("ここから演出確率計算に入る");

        // The branches are tested in priority order: two or more ☆5, one ☆5, two or more ☆4, one
        // ☆4, then Normal. For example, one ☆5 with three ☆4 takes the one-☆5 branch.
        if (rainbowNum >= 2) //5が2枚以上いたら
        {
            Debug.Log("☆5が2枚以上のため、IAレインボーが40、レインボーが40、ノーマルが20");
            pro = RandomSelectGachaProductionType(40, 40, 20);
            switch (pro)
            {
                case 0:
                    m_productionType = GachaProductionType.IARainbow;
                    mIAText = NewGachaProductionFunction.IATextType.Text2;
                    break;
                case 1:
                    m_productionType = GachaProductionType.Rainbow;
                    break;
                case 2:
                    m_productionType = GachaProductionType.IAGoald;
                    if (iaProUp == 1)
                    {
                        mIAText = NewGachaProductionFunction.IATextType.Text1;
                    }
                    else
                    {
                        mIAText = NewGachaProductionFunction.IATextType.Text3;
                    }
                    break;
                // Also catches -1, which RandomSelectGachaProductionType returns when the rates
                // total less than 100.
                default:
                    m_productionType = GachaProductionType.Nomal;
                    break;
            }
        }
        else if (rainbowNum == 1) //5が一枚いたら、上乗せ演出に関する設定
        {
            Debug.Log("☆5が1枚のため、ノーマル5、レインボー45、IAゴールド35、IAゴールド15");
            // Example: a roll of 60 against cumulative sums 5, 50, 85 and 100 first fits under 85,
            // giving index 2, which is IAGoald with Text3.
            pro = RandomSelectGachaProductionType(5, 45, 35, 15);
            switch (pro)
            {
                case 0:
                    m_productionType = GachaProductionType.Nomal;
                    break;
                case 1:
                    m_productionType = GachaProductionType.Rainbow;
                    break;
                case 2:
                    m_productionType = GachaProductionType.IAGoald;
                    mIAText = NewGachaProductionFunction.IATextType.Text3;
                    break;
                case 3:
                    m_productionType = GachaProductionType.IAGoald;
                    mIAText = NewGachaProductionFunction.IATextType.Text1;
                    break;
                default:
                    m_productionType = GachaProductionType.Nomal;
                    break;
            }
        }
        else if (goldNum >= 2) //4が2枚以上いたら
        {
            Debug.Log("☆4が2枚以上のため、ノーマル5、ゴールド45、IAゴールド30、IAゴールド20");
            // Example: a roll of 3 fits under the first cumulative sum of 5, giving index 0, which
            // is Normal.
            pro = RandomSelectGachaProductionType(5, 45, 30, 20);
            switch (pro)
            {
                case 0:
                    m_productionType = GachaProductionType.Nomal;
                    break;
                case 1:
                    m_productionType = GachaProductionType.Gold;
                    break;
                case 2:
                    m_productionType = GachaProductionType.IAGoald;
                    mIAText = NewGachaProductionFunction.IATextType.Text1;
                    break;
                case 3:
                    m_productionType = GachaProductionType.IANormal;
                    mIAText = NewGachaProductionFunction.IATextType.Text1;
                    break;
                default:
                    m_productionType = GachaProductionType.Nomal;
                    break;
            }

        }
        else if (goldNum == 1)
        {
            Debug.Log("☆4が1枚のため、ノーマル10、ゴールド40、IAゴールド30、IAノーマル20");
            pro = RandomSelectGachaProductionType(10, 40, 30, 20);
            switch (pro)
            {
                case 0:
                    m_productionType = GachaProductionType.Nomal;
                    break;
                case 1:
                    m_productionType = GachaProductionType.Gold;
                    break;
                case 2:
                    m_productionType = GachaProductionType.IAGoald;
                    mIAText = NewGachaProductionFunction.IATextType.Text1;
                    break;
                case 3:
                    m_productionType = GachaProductionType.IANormal;
                    mIAText = NewGachaProductionFunction.IATextType.Text1;
                    break;
                default:
                    m_productionType = GachaProductionType.Nomal;
                    break;
            }

        }
        else
        {//☆4以上なしは、ノーマルのみ。
            Debug.Log("☆4以上が1枚もないため、ノーマル100");
            m_productionType = GachaProductionType.Nomal;
        }

        Debug.Log("確率計算終了");

        // Even after a roll, the debug type replaces the result when no character list came
        // through m_argument.
        if (!m_argument.ContainsKey(NewGachaPerformanceScenePresenter.VIEW_CHARA_KEY))
        {
            m_productionType = m_debugProductionType;
        }
        //デバック表示か実演出か。
        ChangeTapButtonSprite(m_productionType);
    }
  
    [Button("RandomTest")]
    public int randomTest;
    [SerializeField]
    private int[] randomTestValue;
    /// <summary>
    /// Runs the selector with rates set in the inspector. The index is discarded, so the log output
    /// is the only result.
    /// </summary>
    public void RandomTest()
    {
        RandomSelectGachaProductionType(randomTestValue);
    }

    /// <summary>
    /// ガチャ演出をランダム抽選する
    /// </summary>
    /// <param name="rate">抽選変数。合計が100である必要がある。</param>
    /// <returns>抽選結果のインデックス。失敗時は-1。</returns>
    private int RandomSelectGachaProductionType(params int[] rate)
    {
        // The rates are weights out of 100. A total below 100 logs an error and returns -1. A
        // total above 100 is accepted, but any part of the cumulative sum past 100 can never be
        // rolled.
        int check = 0;
        for (int i = 0; i < rate.Length; i++)
        {
            check += rate[i];
            Debug.Log(rate[i]);
        }

        if (check < 100)
        {
            Debug.LogError("確率の合計が100に満たないため処理を終了します。");
            return -1;
        }

        // UnityEngine.Random.Range's integer overload excludes the upper bound, so ret is 1 to 100
        // inclusive.
        int ret = UnityEngine.Random.Range(1, 100 + 1); //1～100までのランダム
        check = 0;
        for (int i = 0; i < rate.Length; i++)
        {

            // z is the sum of the rates before i, so check is the cumulative sum through i. With
            // rates 10, 40, 30, 20 and ret 57, the checks are 10, 50 and 80, so it returns 2. A
            // zero rate adds nothing to the running sum, so it never wins.
            int z = 0;
            for (int j = 0; j < i; j++)
            {
                z += rate[j];
            }
            check = rate[i] + z;
            if (ret <= check)   //ランダムが今回の項目の数。
            {
                Debug.Log(ret + " <= " + check + "のため結果は" + i);
                return i;
            }
        }
        // Unreachable once the total check passes, because the last cumulative sum is at least 100
        // and ret is at most 100.
        return -1;
    }

    /// <summary>
    /// 演出開始
    /// </summary>
    private void StartProduction()
    {
        // Each IA value uses the same effect as its base value and adds mIAText. A value with no
        // case sets no effect. Afterwards only the start button is shown.
        switch (m_productionType)
        {
            case GachaProductionType.Nomal:
                Debug.Log("ノーマル演出を開始します。");
                mProduction.SetEffectType(NewGachaProductionFunction.EffectType.Normal);
                break;
            case GachaProductionType.Gold:
                Debug.Log("ゴールド演出を開始します。");
                mProduction.SetEffectType(NewGachaProductionFunction.EffectType.Gold);
                break;
            case GachaProductionType.Rainbow:
                Debug.Log("レインボー演出を開始します。");
                mProduction.SetEffectType(NewGachaProductionFunction.EffectType.Rainbow);
                break;
            case GachaProductionType.IANormal:
                Debug.Log("ノーマル＋IA演出。");
                mProduction.SetEffectType(NewGachaProductionFunction.EffectType.Normal);
                mProduction.SetIAText(mIAText);
                break;
            case GachaProductionType.IAGoald:
                Debug.Log("ゴールド＋IA演出");
                mProduction.SetEffectType(NewGachaProductionFunction.EffectType.Gold);
                mProduction.SetIAText(mIAText);
                break;
            case GachaProductionType.IARainbow:
                Debug.Log("レインボー＋IA演出");
                mProduction.SetEffectType(NewGachaProductionFunction.EffectType.Rainbow);
                mProduction.SetIAText(mIAText);
                break;
        }
        SetButtonState(true, false, false);
    }

    /// <summary>
    /// ガチャ起動時のアイコンのタップ背景の図柄を切り替える。
    /// </summary>
    private void ChangeTapButtonSprite(GachaProductionType type)
    {
        int bgSpriteNu = 1;
        switch (type)
        {
            case GachaProductionType.Nomal:
                bgSpriteNu = 0;
                break;
            case GachaProductionType.Gold:
                bgSpriteNu = 1;
                break;
            case GachaProductionType.Rainbow:
                bgSpriteNu = 2;
                break;
            case GachaProductionType.IANormal:
                bgSpriteNu = 0;
                break;
            case GachaProductionType.IAGoald:
                bgSpriteNu = 1;
                break;
            case GachaProductionType.IARainbow:
                bgSpriteNu = 1;
                break;
        }
    
        //アイコンの演出と連動させる
        SetTapButtonRing(type);
    }

    /// <summary>
    /// The implicit Unity bool check skips any button left unassigned, so each of the three buttons
    /// is optional.
    /// </summary>
    public void SetButtonState(bool startButton, bool continueButton, bool skipButton)
    {
        if (m_startButton) m_startButton.gameObject.SetActive(startButton);
        if (m_continueButton) m_continueButton.gameObject.SetActive(continueButton);
        if (m_skipButton) m_skipButton.gameObject.SetActive(skipButton);
    }

    /// <summary>
    /// ガチャシーン終了
    /// </summary>
    private void SceneEnd()
    {
        // The container names this scene as its origin, and SceneMan.Push opens the Gacha scene.
        GachaSceneContainer gachaAgument = new GachaSceneContainer();
        // mGachaInfo is assigned only from a reload argument. Without it the default gacha number is kept.
        if (mGachaInfo != null) gachaAgument.mGachaNum = mGachaInfo.id;
        gachaAgument.mFromSceneName = "GachaPerformance";
        SceneMan.Push("Gacha", gachaAgument);
    }

    /// <summary>
    /// Opening resets the scale to 0, shows the parent and grows the button to full size over 0.2
    /// seconds. Closing disables the button at once, shrinks it, and hides the parent once the
    /// shrink finishes.
    /// </summary>
    public void SetBottomButton(Button button, bool isOpen, bool isButtonEnable = true)
    {
        if (isOpen)
        {
            button.transform.localScale = new Vector3(0, 0, 0);
            button.transform.parent.gameObject.SetActive(true);
            // The button is enabled only after the grow finishes, so taps during the 0.2-second
            // tween are ignored. With isButtonEnable false it stays disabled for the caller to
            // enable later.
            button.transform.DOScale(1.0f, 0.2f).OnComplete(() =>
            {
                if (isButtonEnable) button.enabled = true;
            });
        }
        else
        {
            button.enabled = false;
            button.transform.DOScale(0.0f, 0.2f).OnComplete(() =>
            {
                button.transform.parent.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// Same scale tween as SetBottomButton, but it toggles the all-skip button's own object rather
    /// than a parent.
    /// </summary>
    public void SetAllSkipButton(bool isOpen)
    {
        if (isOpen)
        {
            m_allSkipButton.gameObject.transform.localScale = new Vector3(0, 0, 0);
            m_allSkipButton.gameObject.SetActive(true);
            m_allSkipButton.gameObject.transform.DOScale(1.0f, 0.2f).OnComplete(() =>
            {
                m_allSkipButton.enabled = true;
            });
        }
        else
        {
            m_allSkipButton.enabled = false;
            m_allSkipButton.gameObject.transform.DOScale(0.0f, 0.2f).OnComplete(() =>
            {
                // Closing also passes the character list to GachaCharaName.CharaName, but only
                // after the shrink tween completes.
                GachaCharaName.CharaName (m_viewCharaList);
                m_allSkipButton.gameObject.SetActive(false);
            });
        }
    }

    /// <summary>
    /// 演出開始時に光る円のギミック。
    /// </summary>
    public void SetTapButtonRing(GachaProductionType type)
    {
        int ringNum = 1;
        switch (type)
        {
            case GachaProductionType.Nomal:
                ringNum = 0;
                break;
            case GachaProductionType.Gold:
                ringNum = 1;
                break;
            case GachaProductionType.Rainbow:
                ringNum = 2;
                break;
            case GachaProductionType.IANormal:
                ringNum = 0;
                break;
            case GachaProductionType.IAGoald:
                ringNum = 1;
                break;
            case GachaProductionType.IARainbow:
                ringNum = 1;
                break;
        }
    }

    /// <summary>
    /// 演出タイプまとめ。
    /// </summary>
    public enum GachaProductionType
    {
        /// <summary>
        /// Every value is mapped by StartProduction and by both tap-ring helpers; the names are
        /// used here as they stand.
        /// </summary>
        Nomal,
        Gold,
        Rainbow,
        IANormal,
        IAGoald,
        IARainbow,
    }
}
