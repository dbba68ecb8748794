/*
 * Drives the result screen of a gacha draw: for each drawn character a soul particle flies from a
 * marker start point along a curved path and lands where that character's icon then appears and
 * scales up, with extra effects for high rarity. Initialize must run before Animation, because it
 * reads the marker positions, creates one set of particle systems per character and binds each
 * child icon slot to a drawn character. Animation plays the timed sequence in a coroutine, Skip
 * jumps ahead in two stages, and Update turns taps and drags into icon reveals and detail popups.
 * Reveals are counted in mOpenCounter; once enough are open, the bottom buttons are enabled and
 * any bonus items are shown in popups.
 */
using Arithmetic;
using DB;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Production_GachaCharaIconGroup : ProductionBase
{
    #region Variables

    [SerializeField]
    private Camera m_camera;

    [Header("カプセルから飛び出すエフェクト")]
    [SerializeField] GameObject m_soulEffectPrefab;
    [Header("マーカー")]
    [SerializeField] Transform m_soulEffectMarker10;
    [SerializeField] Transform m_soulEffectMarker1;
    /// <summary>
    /// Set by GetMarkerPosition to the one-character or ten-character marker; all the soul
    /// positions below are read from its children.
    /// </summary>
    Transform m_soulEffectMarker;
    Vector3 m_soulStartPos;
    /// <summary>
    /// Per-character waypoints indexed like viewCharaList: path and stop points form each soul's
    /// curved flight, and end points are where the soul lands and the icon is shown.
    /// </summary>
    Vector3[] m_soulPathPos;
    Vector3[] m_soulStopPos;
    Vector3[] m_soulEndPos;

    [Header("エフェクトプレファブ")]
    [SerializeField]
    private GameObject m_iconScaleUpEffectPrefab;
    [SerializeField]
    private GameObject m_iconReverseEffectPrefab;
    [SerializeField]
    private GameObject m_hightestRarityFrontEffectPrefab;
    [SerializeField]
    private GameObject m_hightestRarityBackAuraEffectPrefab;

    /// <summary>
    /// Particle systems that were started after landing or reveal; OnEnable plays them again,
    /// because deactivating the object stops them.
    /// </summary>
    List<ParticleSystem> m_restartIcon = new List<ParticleSystem>();
    DG.Tweening.Sequence[] m_seq;
    ParticleSystem[] m_soul;
    ParticleSystem[] m_iconScaleUpEffect;
    ParticleSystem[] m_iconReverseEffect;
    ParticleSystem[] m_hightestRarityFrontEffect;
    ParticleSystem[] m_hightestRarityBackAura;
    Production_GachaCharaIcon[] m_charaIcon;
    TransformSetter.Value[] m_iconValue;

    /// <summary>
    /// Number of icons revealed by the player; reaching 10, or 1 for a single-character draw,
    /// enables the end buttons and lets Update show the bonus popups.
    /// </summary>
    [SerializeField]
    int mOpenCounter = 0;

    /// <summary>
    /// Cleared while a new character's detail popup is open or queued; the reveal loop in
    /// AnimationCoroutine waits for it to become true again.
    /// </summary>
    bool m_canIconReverse = true;
    bool m_canIconReverseStart = false;
    

    [SerializeField][Header("スキップの段階")]
    public bool m_SkipFirstStep = false;
    [SerializeField][Header("カード設置の完了")]
    public bool m_IsSetChara = false;
    [SerializeField][Header("キャラクター詳細を開けるかのフラグ")]
    public bool m_canIconTap = true;
    [SerializeField][Header("キャラパネルを開けるかのフラグ")]
    public bool m_canIconOpen = true;
    [SerializeField][Header("Newキャラパネル詳細フラグ")]
    public bool[] m_camNewIconDetail;

    [SerializeField][Header("詳細を開いているかのフラグ")]
    public bool mIsOpenDetail = false;
    /// <summary>
    /// Characters whose detail popups are waiting to be shown; Update opens the first entry once no
    /// reveal animation is running, and OpenDetail removes it when its popup closes.
    /// </summary>
    List<TChara> _OpenReq = new List<TChara>();

    /// <summary>
    /// Kept so that Skip can stop the sequence and OnEnable can resume the same enumerator from
    /// where it paused.
    /// </summary>
    IEnumerator m_coroutine;
    GachaPerformanceScenePresenter m_manager;
    List<GameApi.ViewChara> m_viewCharaList;
    bool m_isOpenCharaDetail;

    [SerializeField][Header("Newキャラクターのナンバー")]
    List<int> mNewiconNum;
    GameApi.APIGachaInfo mGachaInfo;

    [SerializeField][Header("ガチャおまけ付与フラグ")]
    bool mIsExtra;
    /// <summary>
    /// True while a bonus popup is open; Update ignores all input until its close button finishes
    /// closing it.
    /// </summary>
    bool mIsExtraOpen;

    [SerializeField][Header("レアキャラ演出の敷居値")]
    int mHighGradeChara = 4;

    [SerializeField][Header("現在オープン中のカードがあるかどうか")]
    List<bool> mNowOpen;
    [SerializeField]
    bool _IsDetailOpen = false;

    #endregion

    #region RunTime Functions

    /// <summary>
    /// Drops references to arrays, lists, prefabs and the presenter when the object is destroyed.
    /// </summary>
    void OnDestroy()
    {
        m_soul = null;
        m_iconScaleUpEffect = null;
        m_iconReverseEffect = null;
        m_hightestRarityFrontEffect = null;
        m_hightestRarityBackAura = null;
        m_restartIcon = null;
        m_seq = null;
        m_charaIcon = null;
        m_iconValue = null;
        mNewiconNum = null;
        mNowOpen = null;
        m_manager = null;
        m_viewCharaList = null;
        mGachaInfo = null;

        m_soulEffectPrefab = null;
        m_soulEffectMarker1 = null;
        m_iconScaleUpEffectPrefab = null;
        m_iconReverseEffectPrefab = null;
        m_hightestRarityFrontEffectPrefab = null;
        m_hightestRarityBackAuraEffectPrefab = null;
    }

    /// <summary>
    /// [Debug]
    /// 初期化が実装されているか
    /// </summary>
    public override void Initialize()
    {
        // Builds a ten-entry debug list only when no icons have been set up yet, and passes along
        // whatever gacha info is already stored.
        if (m_charaIcon == null)
        {
            Initialize(GetDebugViewCharaList(10),mGachaInfo);
        }
    }

    /// <summary>
    /// 敵アイコンを表示に切り替えたときに呼ばれる
    /// </summary>
    public void OnEnable()
    {
        // Restarts stored effects first, then resumes the stored coroutine unless the presenter is
        // in all-skip mode.
        for (int i = 0; i < m_restartIcon.Count; i++)
            m_restartIcon[i].Play();

        if (GachaPerformanceScenePresenter.Instance != null && !GachaPerformanceScenePresenter.Instance.m_allSkip)
        {
            if (m_coroutine != null)
                StartCoroutine(m_coroutine);
        }
    }

    /// <summary>
    /// Resets the flags, stores the list and presenter, and keeps the previous gacha info when null
    /// is passed. It then builds four effect arrays plus the soul array, each sized to the
    /// character count. Icon slots are this object's children, so viewCharaList must not hold more
    /// entries than there are children or ten, the number of offsets below.
    /// </summary>
    public void Initialize(List<GameApi.ViewChara> viewCharaList, GameApi.APIGachaInfo gachainfo)
    {
        mNewiconNum = new List<int>();
        mNowOpen = new List<bool>();

        m_IsSetChara = false;
        m_canIconOpen = true;
        m_canIconTap = true;
        m_SkipFirstStep = false;
        m_manager = GachaPerformanceScenePresenter.Instance;
        m_viewCharaList = viewCharaList;
 
        if (gachainfo != null)
        {
            mGachaInfo = gachainfo;
        }
        

        mIsExtraOpen = false;

        // マーカーポジションの取得
        GetMarkerPosition(viewCharaList);

        //Soul
        m_soul = new ParticleSystem[viewCharaList.Count];
        for (int i = 0; i < m_soul.Length; i++)
        {
            // Each soul starts hidden at the marker's start position, and AnimationCoroutine
            // activates it.
            m_soul[i] = Instantiate(m_soulEffectPrefab).GetComponent<ParticleSystem>();
            m_soul[i].transform.localPosition = m_soulStartPos;
            m_soul[i].gameObject.SetActive(false);
            SingletonBehaviour<ResourceMan>.i.ReloadShader(m_soul[i].gameObject);
        }
        //IconSetting
        Transform t = GetComponentInChildren<Transform>();
        m_charaIcon = new Production_GachaCharaIcon[t.childCount];
        m_iconValue = new TransformSetter.Value[t.childCount];

        // 取得したキャラの設定
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            m_charaIcon[i] = t.GetChild(i).gameObject.GetComponent<Production_GachaCharaIcon>();
            // Find returns null when the player does not own the drawn character; the setting loop
            // below builds a fallback TChara for that case.
            m_charaIcon[i]._TChara = Arithmetic.Player.Instance.Charas.Find(a => a.uId == viewCharaList[i].Uid);
            m_charaIcon[i].mNumber = i;
            m_iconValue[i] = t.GetChild(i).gameObject.GetComponent<TransformSetter>().m_value;
        }

        //取得できなかったキャラは非表示に
        for (int i = viewCharaList.Count; i < m_charaIcon.Length; i++)
        {
            t.GetChild(i).gameObject.SetActive(false);
        }

        //Position
        if (viewCharaList.Count == 1)
        {
            m_charaIcon[0].transform.position = m_soulEndPos[0];
        }

        // Vertical offsets for each slot index, used to place the icon-level effects over icons 0
        // to 9.
        float[] zIconUp = { -0.06f, -0.06f, -0.03f, -0.03f, -0.03f, 0, 0, 0, 0, 0 };
        //IconSacleUpEffect
        m_iconScaleUpEffect = new ParticleSystem[viewCharaList.Count];
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            GameObject eo = Instantiate(m_iconScaleUpEffectPrefab);
            m_iconScaleUpEffect[i] = eo.GetComponent<ParticleSystem>();
            m_iconScaleUpEffect[i].transform.position = m_charaIcon[i].transform.position + new Vector3(0, zIconUp[i], -0.1f);

            SingletonBehaviour<ResourceMan>.i.ReloadShader(eo);
        }

        //IconReverseEffect
        m_iconReverseEffect = new ParticleSystem[viewCharaList.Count];
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            GameObject go = Instantiate<GameObject>(m_iconReverseEffectPrefab);
            m_iconReverseEffect[i] = go.GetComponent<ParticleSystem>();
            m_iconReverseEffect[i].transform.position = m_charaIcon[i].transform.position + new Vector3(0, zIconUp[i], -0.1f);

            SingletonBehaviour<ResourceMan>.i.ReloadShader(go);
        }

        m_hightestRarityFrontEffect = new ParticleSystem[viewCharaList.Count];
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            GameObject go = Instantiate<GameObject>(m_hightestRarityFrontEffectPrefab);
            m_hightestRarityFrontEffect[i] = go.GetComponent<ParticleSystem>();
            m_hightestRarityFrontEffect[i].transform.position = m_charaIcon[i].transform.position + new Vector3(0, zIconUp[i], -0.1f);

            SingletonBehaviour<ResourceMan>.i.ReloadShader(go);
        }

        m_hightestRarityBackAura = new ParticleSystem[viewCharaList.Count];
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            GameObject go = Instantiate<GameObject>(m_hightestRarityBackAuraEffectPrefab);
            m_hightestRarityBackAura[i] = go.GetComponent<ParticleSystem>();
            // The back aura sits slightly behind the icon on z, while the other effects sit 0.1 in
            // front of it.
            m_hightestRarityBackAura[i].transform.position = m_charaIcon[i].transform.position + new Vector3(0, 0, 0.01f);

            SingletonBehaviour<ResourceMan>.i.ReloadShader(go);
        }

        //Setting
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            // Rarity 1 keeps the first back sprite; for example, rarity 3 picks
            // m_backImageSprites[2] if the array has at least three entries, and rarities beyond
            // the array also stay on the first sprite.
            int rarity = 1;
            Sprite sprite = m_manager.m_backImageSprites[0];
            ulong charauId = viewCharaList[i].Uid;

            TChara findName = Player.Instance.Charas.Find(a => a.uId == charauId);
            if (findName == null)
            {
                // An unowned character gets a temporary level 1 TChara, so the icon can still be
                // set up from its id.
                findName = new TChara(null) { uId = charauId, Id = viewCharaList[i].Id, Lv = 1 };
            }

            if (findName != null)
            {

                rarity = findName._mChara.rarity;
                if (rarity > 1 && rarity <= m_manager.m_backImageSprites.Length)
                {
                    sprite = m_manager.m_backImageSprites[rarity - 1];

                    // Rarity 5 and up also marks the icon as rainbow.
                    if (rarity >= 5)
                        m_charaIcon[i].m_isRainbow = true;
                }
            }

            bool hoge = false;

            // New characters get the New text type, which later triggers their detail popup; all
            // others use ItemGet.
            if (viewCharaList[i].IsNew && hoge == false) {
                m_charaIcon[i].Initialize(Production_GachaCharaIcon.IconTextType.New, findName, sprite);
            }
            else {
                m_charaIcon[i].Initialize(Production_GachaCharaIcon.IconTextType.ItemGet, findName, sprite);
            }

            //Init
            m_charaIcon[i].transform.localScale = new Vector3(0, 0, 0);
            m_charaIcon[i].gameObject.SetActive(false);
        }
    }

    public override void Animation(System.Action action = null)
    {
        base.Animation();

        // Stored before starting, so Skip and OnEnable can reach the running sequence.
        m_coroutine = AnimationCoroutine();
        StartCoroutine(m_coroutine);
    }

    /// <summary>
    /// Runs in three phases: souls launch 0.1 s apart along a 1 s curve; they move to their landing
    /// points 0.2 s apart, where the icons appear; then the icons are revealed one by one. During
    /// the reveals, each new character's detail popup blocks further reveals until it closes.
    /// </summary>
    IEnumerator AnimationCoroutine()
    {
        GachaPerformanceScenePresenter.Instance.SetButtonState(false, false, false);
        m_seq = new Sequence[m_charaIcon.Length];

        // Soul Path
        for (int i = 0; i < m_viewCharaList.Count; i++)
        {
            Vector3[] path = new Vector3[] { m_soulStartPos, m_soulPathPos[i], m_soulStopPos[i] };
            m_soul[i].gameObject.SetActive(true);
            m_soul[i].Play();

            // Each curve runs from the shared start point through this character's path point to
            // its stop point.
            m_seq[i].Append(m_soul[i].transform.DOPath(path, 1, PathType.CatmullRom));
            GachaPerformanceScenePresenter.PlayGachaSe(GachaPerformanceScenePresenter.GachaSeType.PopupCharaIcon);
            yield return new WaitForSeconds(0.1f);
        }

        // Extra pause before landing: 1.5 s for a single character, 0.5 s for ten, and none for
        // other counts.
        if (m_viewCharaList.Count == 1)
        {
            yield return new WaitForSeconds(1.5f);
        }
        else if (m_viewCharaList.Count == 10)
        {
            yield return new WaitForSeconds(0.5f);
        }

        // Icon Path
        for (int i = 0; i < m_viewCharaList.Count; i++)
        {
            // Copies the loop index, because the completion callback runs later, after the loop
            // has moved on.
            int num = i;
            m_soul[i].transform.DOMove(m_soulEndPos[num], 0.5f)
            .OnComplete(() =>
            {
                m_charaIcon[num].gameObject.SetActive(true);
                // Ends the soul's flight sequence before the icon's scale-up tween is appended.
                m_seq[num].Kill();
                GachaPerformanceScenePresenter.PlayGachaSe(GachaPerformanceScenePresenter.GachaSeType.LandingCharaIcon);

                m_seq[num].Append
                (
                    m_charaIcon[num].transform.DOScale(m_iconValue[num].m_scale, 0.2f)
                    .OnComplete(() =>
                    {
                        // The icon's TChara comes from the player's list in Initialize, so a
                        // character that has not been added there leaves it null here.
                        if (m_charaIcon[num]._TChara._mChara.rarity >= mHighGradeChara)
                        {
                            m_hightestRarityFrontEffect[num].Play();
                            m_restartIcon.Add(m_hightestRarityFrontEffect[num]);

                            m_hightestRarityBackAura[num].Play();
                            m_restartIcon.Add(m_hightestRarityBackAura[num]);
                        }
                    }
                    )
                );

                m_soul[num].Stop();
                m_iconScaleUpEffect[num].Play();
                //一枚ガチャならスキップをしてすぐに表示できるように
                if (i >= 10)
                {
                    m_IsSetChara = true;
                    m_SkipFirstStep = true;
                }
                if(m_viewCharaList.Count == 1&&i >= 1)
                {
                    m_SkipFirstStep = true;
                    m_IsSetChara = true;
                    
                }

            }
            );

            yield return new WaitForSeconds(0.2f);
        }

        // 全員分の召喚エフェクトが終わってから
        yield return new WaitForSeconds(1f);
        //全てのガチャ進行が終わってから触れられる様に
        while (!m_canIconReverseStart)
        {
            yield return null;
        }


        // Open上から順
        for (int i = 0; i < m_viewCharaList.Count; i++)
        {
            // 音の処理
            DB.Master.m_character charaInfo = MasterBase<DB.Master.m_character>.Find(x => x.id == m_viewCharaList[i].Id);
            if (charaInfo != null)
            {
                if (charaInfo.rarity >= 4)
                {
                    GachaPerformanceScenePresenter.PlayGachaSe(GachaPerformanceScenePresenter.GachaSeType.ReverseCharaIcon_Rare);
                }
                else
                {
                    GachaPerformanceScenePresenter.PlayGachaSe(GachaPerformanceScenePresenter.GachaSeType.ReverseCharaIcon_Normal);
                }
            }

            m_iconReverseEffect[i].Play();
            // The two waits add up to 0.9 s between the reveal effect starting and the
            // new-character check.
            yield return new WaitForSeconds(0.5f);
            
            yield return new WaitForSeconds(0.4f);
            
            if (m_charaIcon[i].m_iconTextType == Production_GachaCharaIcon.IconTextType.New)
            {
                m_canIconReverse = false;
                GachaPerformanceScenePresenter.Instance.SetAllSkipButton(false);
                // Disables the all-skip button while the detail popup is shown; the close callback
                // enables it again and releases the wait loop below.
                SingletonBehaviour<PopUpMan>.i.ShowCharaDetail(m_charaIcon[i]._TChara, () =>
                {
                        m_canIconReverse = true;
                    GachaPerformanceScenePresenter.Instance.SetAllSkipButton(true);
                }
                    ,true);
            }
            
            while (m_canIconReverse == false)
            {
                yield return null;
            }
        }

        // After every icon has been revealed, skipping is turned off and tapping and opening icons
        // are allowed.
        m_manager.SetAllSkipButton(false);
        m_canIconTap = true;
        m_canIconOpen = true;

        yield return null;
    }

    public override void ResetValue()
    {
        base.ResetValue();

        // Shrinks every bound icon to zero at once (a zero-duration tween) and resets its own
        // state; null slots are the unused children.
        for (int i = 0; i < m_charaIcon.Length; i++)
        {
            if (m_charaIcon[i] == null)
                continue;
            m_charaIcon[i].transform.DOScale(new Vector3(0, 0, 0), 0);
            m_charaIcon[i].ResetValue();
        }
    }
    #endregion


    #region User Functions
    /// <summary>
    /// Works in two stages. The first call, while m_SkipFirstStep is false, only ends the flight,
    /// places every icon at full size and enables input. A call after that stage also reveals every
    /// icon, marks new characters, plays their effects and finishes with the end buttons.
    /// </summary>
    public override void Skip()
    {
        Debug.Log("Skip!!!!!!");
        base.Skip();

        #region Animation Skip
        if (m_coroutine != null)
            StopCoroutine(m_coroutine);

        if (m_seq != null)
        {
            for (int i = 0; i < m_seq.Length; i++)
                m_seq[i].Kill();
        }

        // Hides every soul and kills any flight sequence, so that nothing lands again after the
        // icons are set in place.
        for (int i = 0; i < m_soul.Length; i++)
        {
            m_soul[i].gameObject.SetActive(false);
        }

        for (int i = 0; i < m_viewCharaList.Count; i++)
        {
            m_charaIcon[i].gameObject.SetActive(true);
            // A zero duration applies the target scale at once.
            m_charaIcon[i].transform.DOScale(m_iconValue[i].m_scale, 0);
        }
        #endregion
        
        #region Effect Skip
        for (int i = 0; i < m_viewCharaList.Count; i++)
        {   
            // This step uses a fixed rarity of 5, unlike mHighGradeChara used for the full reveal
            // below.
            if (m_charaIcon[i]._TChara._mChara.rarity >= 5)
            {
                m_hightestRarityFrontEffect[i].Play();
            }
        }
        #endregion

        GachaPerformanceScenePresenter.Instance.SetButtonState(false, false, false);
        if(m_SkipFirstStep)
        {
                m_canIconTap = true;
            #region Icon Skip

            // NewIconCheck
            for (int i = 0; i < m_viewCharaList.Count; i++)
            {
                if (m_charaIcon[i].m_iconTextType == Production_GachaCharaIcon.IconTextType.New)
                {
                    Production_GachaCharaIcon info = m_charaIcon[i].gameObject.GetComponent<Production_GachaCharaIcon>();
                    TChara infoState = info._TChara;

                    // Each new character id is recorded only once, so a character drawn twice
                    // changes its icon text on the first slot only.
                    if (!mNewiconNum.Contains(infoState.Id))
                    {
                        mNewiconNum.Add(infoState.Id);
                        if (mNewiconNum.Count == 0)
                            return;

                        m_charaIcon[i].ChangeIconText(true);
                    }
                }
                m_iconScaleUpEffect[i].Play();
                m_charaIcon[i].Animation();
                m_iconReverseEffect[i].Play();
                // Marks the icon as revealed, so that taps now open its details instead of
                // revealing it again.
                m_charaIcon[i].mIsOpen = true;
                
                if (m_charaIcon[i]._TChara._mChara.rarity >= mHighGradeChara)
                {
                    m_hightestRarityFrontEffect[i].Play();
                    m_restartIcon.Add(m_hightestRarityFrontEffect[i]);

                    m_hightestRarityBackAura[i].Play();
                    m_restartIcon.Add(m_hightestRarityBackAura[i]);
                }
            }
            #endregion

            #region PopUp
            // Sets the counter past the reveal thresholds, so that Update can go on to the bonus
            // popups; a single-character draw is set to 1 instead.
            mOpenCounter = 10;

            if(m_viewCharaList.Count == 1)
            {
                mOpenCounter = 1;
                FinPop();
            }
            else
            {
                FinPop();
            }
                
            #endregion
            
        }
        else
        {
            // First-stage skip: allows revealing by hand and marks setup done, so the next Skip
            // takes the full path.
            m_canIconOpen = true;
            m_SkipFirstStep = true;
            m_IsSetChara = true;
        }
        m_canIconTap = true;
    }

    /// <summary>
    /// [デバッグチュートリアル用] チュートリアル用のアクション
    /// </summary>
    void TutorialAction()
    {
        // In the first-tutorial gacha result step, the end and repeat buttons are shown with a
        // false third argument and the tutorial mask is turned on; otherwise it is true. The
        // repeat button is set only when CheckTutorial returns false.
        if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.Gacha1_Result)
        {
            m_manager.SetBottomButton(m_manager.m_sceneEndButton._button, true, false);

            if (!TutorialMan.CheckTutorial())
            {
                m_manager.SetBottomButton(m_manager.m_repeatButton._button, true, false);
            }

            GachaPerformanceScenePresenter.Instance.TutorialMask_On();
        }
        else
        {
            m_manager.SetBottomButton(m_manager.m_sceneEndButton._button, true, true);

            if (!TutorialMan.CheckTutorial())
            {
                m_manager.SetBottomButton(m_manager.m_repeatButton._button, true, true);
            }
        }
    }


    /// <summary>
    /// Runs nothing until the icons have landed and while a bonus popup is open. A short tap may
    /// show details or reveal an icon, and a drag reveals every icon it passes over. After that,
    /// the first queued detail request is served, and once ten icons are open with no queue left,
    /// the bonus popups are shown once.
    /// </summary>
    void Update()
    {
        if (!m_IsSetChara)
            return;

        if (mIsExtraOpen)
        {
            return;
        }

        if (ARInputMan.InputState.short_tap == SingletonBehaviour<ARInputMan>.i.GetInputInfo(0)._InputState)
        {
            var screenInput = SingletonBehaviour<ARInputMan>.i.GetInputInfo(0)._V2ScreenInputStart;

            Ray ray = new Ray();
            RaycastHit hit = new RaycastHit();
            ray = m_camera.ScreenPointToRay(screenInput);

            if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity))
            {
                // Icon colliders sit on a child object, so the icon component is read from the hit
                // collider's parent.
                Production_GachaCharaIcon item = hit.collider.transform.parent.GetComponent<Production_GachaCharaIcon>();

                // IconDetail runs before IconOpen and only acts on icons that are already open, so
                // a tap that reveals an icon does not also open its details in the same frame.
                if (m_canIconTap && _OpenReq.Count == 0 && !mIsOpenDetail)
                {
                    IconDetail(item);
                }

                if (m_canIconOpen)
                {
                    IconOpen(item);
                }

            }
        }

        if (ARInputMan.InputState.drag == SingletonBehaviour<ARInputMan>.i.GetInputInfo(0)._InputState)
        {
            var screenInput = SingletonBehaviour<ARInputMan>.i.GetInputInfo(0)._V2ScreenInputCur;

            Ray ray = new Ray();
            RaycastHit hit = new RaycastHit();
            ray = m_camera.ScreenPointToRay(screenInput);

            if (Physics.Raycast(ray.origin, ray.direction, out hit, Mathf.Infinity))
            {
                Production_GachaCharaIcon item = hit.collider.transform.parent.GetComponent<Production_GachaCharaIcon>();

                if (m_canIconOpen)
                {
                    Debug.Log("open");
                    IconOpen(item);
                }

            }
        }

        // Queued details wait until no reveal animation is running; OpenDetail ignores the call
        // while a popup from the queue is already open.
        if(_OpenReq.Count != 0 && !mNowOpen.Contains(true))
        {
            OpenDetail(_OpenReq[0]);
        }

        if (mOpenCounter < 10)
        {
           return;
        }

        if (_OpenReq.Count != 0)
        {
            return;
        }

        if (mGachaInfo == null)
        {
            return;
        }
        if(mGachaInfo.extra.Count == 0)
        {
            return;
        }

        if (mIsExtra)
        {
            return;
        }
        
        // Both flags are set before the popups open: mIsExtra keeps them from being shown again,
        // and mIsExtraOpen blocks input until one is closed.
        mIsExtra = true;
        mIsExtraOpen = true;
        if (mGachaInfo != null && mGachaInfo.extra != null)
        {
            // Opens one small popup for each bonus entry, showing its item id and its quantity as
            // text.
            foreach (var item in mGachaInfo.extra)
            {
                CommonPopUp cp = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp(true);
                cp.SetTitle("10連ガチャおまけ");
                cp.SetBody(string.Empty, true);

                GachaExtraItem panel = cp.SetContent("ItemShop/ExtraGachaItemNote", true).GetComponent<GachaExtraItem>();
                panel.SetItem(item.extra_id, string.Empty + item.extra_quantity);
                Button b = null;
                b = cp.AddButton(PopUpBase.PopUpButtonType.Close, () =>
                {
                    // Input is unblocked only after the close animation reports it is done, not
                    // when the button is pressed.
                    cp.Close()._OnCloseDone = () =>
                    {
                        mIsExtraOpen = false;
                    };
                }, "閉じる");
            }
        }

    }

    /// <summary>
    /// Shows one queued character's detail popup at a time. Closing it removes that character from
    /// the queue, so Update serves the next one, and sets m_canIconReverse so the reveal loop can
    /// go on.
    /// </summary>
    void OpenDetail(TChara aTChara)
    {
        if (_IsDetailOpen)
            return;

        _IsDetailOpen = true;

        SingletonBehaviour<PopUpMan>.i.ShowCharaDetail(aTChara, () =>
        {
            _OpenReq.Remove(aTChara);
            _IsDetailOpen = false;
            m_canIconReverse = true;
        }, true);
    }

    /// <summary>
    /// 詳細画面の再生
    /// </summary>
    /// <param name="icon"></param>
    void IconDetail(Production_GachaCharaIcon icon)
    {
        // Details are not shown while any reveal animation is still playing.
        if (mNowOpen.Contains(true))
        {
            return;
        }

        if (icon)
        {
            // Only revealed icons open details; the bottom buttons are turned off while the popup
            // is open.
            if (icon.mIsOpen)
            {
                mIsOpenDetail = true;
                m_manager.SetBottomButton(m_manager.m_sceneEndButton._button, false, true);
                m_manager.SetBottomButton(m_manager.m_repeatButton._button, false, true);
                SingletonBehaviour<PopUpMan>.i.ShowCharaDetail(icon._TChara, () =>
                {

                    Debug.Log("削除");
                    mNowOpen.RemoveAll(s => s = true);
                    mIsOpenDetail = false;

                        // Closing the popup shows the end buttons again if enough icons are
                        // revealed: 10 in general, or 1 for a single-character draw.
                        if (mOpenCounter >= 10)
                    {
                        FinPop();
                    }

                    if(m_viewCharaList.Count == 1 && mOpenCounter >= 1)
                    {
                        FinPop();
                    }

                    m_canIconTap = true;
                }
                , true);

                GachaPerformanceScenePresenter.Instance.TutorialMask_Off();
            }

        }
    }

    /// <summary>
    /// Queues the character's detail popup, changes its icon text and holds the reveal loop until
    /// the popup is closed.
    /// </summary>
    void ShowDetailReq(int num)
    {
        m_canIconReverse = false;
        _OpenReq.Add(m_charaIcon[num]._TChara);
        m_charaIcon[num].ChangeIconText(true);
    }



    /// <summary>
    /// Iconをおす
    /// </summary>
    /// <param name="icon"></param>
    void IconOpen(Production_GachaCharaIcon icon)
    {
        // Ignores taps that missed an icon, or hit one that is already revealed; mIsOpen is set at
        // once so a drag cannot reveal the same icon twice.
        if (!icon)
        {
            return;
        }

        if (icon.mIsOpen)
        {
            return;
        }
        Debug.Log("t");

        int num = icon.mNumber;
        icon.mIsOpen = true;

        
        // Same rarity sound choice as the timed reveal: 4 and up plays the rare sound.
        DB.Master.m_character charaInfo = MasterBase<DB.Master.m_character>.Find(x => x.id == m_viewCharaList[num].Id);
        if (charaInfo != null)
        {
            if (charaInfo.rarity >= 4)
            {
                GachaPerformanceScenePresenter.PlayGachaSe(GachaPerformanceScenePresenter.GachaSeType.ReverseCharaIcon_Rare);
            }
            else
            {
                GachaPerformanceScenePresenter.PlayGachaSe(GachaPerformanceScenePresenter.GachaSeType.ReverseCharaIcon_Normal);
            }
        }

        // Marks a running reveal; the callback below removes one entry when the scale-up effect
        // has finished.
        mNowOpen.Add(true);

        m_iconReverseEffect[num].Play();

        m_charaIcon[num].Animation(() =>
        {//Wait for animation end
        });
        m_iconScaleUpEffect[num].Play();

        // Polls until the scale-up particle system is no longer alive, then queues the detail
        // popup for a new character not seen before.
        CoroutineMngr.WaitUntil(() =>
        {
            Debug.Log(num);
            return !m_iconScaleUpEffect[num].IsAlive();
        }, () =>
        {
            Debug.Log("openlistremove");
            mNowOpen.RemoveAt(0);
            if (m_charaIcon[num].m_iconTextType == Production_GachaCharaIcon.IconTextType.New && !mNewiconNum.Contains(icon._TChara.Id))
            {
                mNewiconNum.Add(icon._TChara.Id);

                if (mNewiconNum.Count == 0)
                    return;

                ShowDetailReq(num);
            }
        });

        // Counts this reveal; for example, the tenth reveal of a ten-character draw, or the first
        // of a single draw, enables the end buttons.
        mOpenCounter++;
        if (mOpenCounter >= 10)
        {
            FinPop();
        }
        if(m_viewCharaList.Count == 1 && mOpenCounter >= 1)
        {
            FinPop();
        }
    }

    /// <summary>
    /// Shows the end button, and the repeat button too unless a tutorial is active, then hides the
    /// all-skip button.
    /// </summary>
    void FinPop()
    {
        m_manager.SetBottomButton(m_manager.m_sceneEndButton._button, true, true);
        if (!TutorialMan.CheckTutorial())
        {
            m_manager.SetBottomButton(m_manager.m_repeatButton._button, true, true);
        }
         m_manager.SetAllSkipButton(false);
    }

    #endregion

    #region User Functions

    /// <summary>
    /// Picks the one- or ten-character marker by count (any other count keeps the marker chosen
    /// earlier) and copies the local positions of its StartPos child and of the children of
    /// PathPos, StopPos and EndPos. Child order decides which character each point belongs to.
    /// </summary>
    void GetMarkerPosition(List<GameApi.ViewChara> viewCharaList)
    {
        if (viewCharaList.Count == 1)
        {
            m_soulEffectMarker = m_soulEffectMarker1;
        }
        else if (viewCharaList.Count == 10)
        {
            m_soulEffectMarker = m_soulEffectMarker10;
        }

        m_soulStartPos = m_soulEffectMarker.Find("StartPos").localPosition;

        // GetComponentInChildren<Transform> returns the found object's own transform, so its
        // children are the per-character points.
        Transform soulPathPos = m_soulEffectMarker.Find("PathPos").gameObject.GetComponentInChildren<Transform>();
        m_soulPathPos = new Vector3[soulPathPos.childCount];
        for (int i = 0; i < m_soulPathPos.Length; i++)
        {
            m_soulPathPos[i] = soulPathPos.GetChild(i).localPosition;
        }


        Transform soulStopPos = m_soulEffectMarker.Find("StopPos").gameObject.GetComponentInChildren<Transform>();
        m_soulStopPos = new Vector3[soulStopPos.childCount];
        for (int i = 0; i < m_soulStopPos.Length; i++)
        {
            m_soulStopPos[i] = soulStopPos.GetChild(i).localPosition;
        }

        Transform soulEndPos = m_soulEffectMarker.Find("EndPos").gameObject.GetComponentInChildren<Transform>();
        m_soulEndPos = new Vector3[soulEndPos.childCount];
        for (int i = 0; i < m_soulEndPos.Length; i++)
        {
            m_soulEndPos[i] = soulEndPos.GetChild(i).localPosition;
        }
    }
    /// <summary>
    /// [Debug]
    /// ガチャ結果のサーバがないので、デバッグ用のキャラリストを返す。
    /// </summary>
    /// <param name="amount"></param>
    /// <returns></returns>
    List<GameApi.ViewChara> GetDebugViewCharaList(int amount)
    {
        // Every entry has Id 1 and is not new, and Uid is left at its default.
        List<GameApi.ViewChara> v = new List<GameApi.ViewChara>();
        for (int i = 0; i < amount; i++)
        {
            GameApi.ViewChara c = new GameApi.ViewChara()
            {
                Id = 1,
                IsNew = false
            };
            v.Add(c);
        }
        return v;
    }

    #endregion
}
