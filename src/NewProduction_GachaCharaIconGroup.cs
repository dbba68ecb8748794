/*
 * Plays the character reveal for a one- or ten-character gacha draw. Initialize reads marker
 * positions, spawns one orb and four particle effects per character, and leaves each icon hidden
 * at zero scale. Animation flies the orbs along the marker paths and grows the icons in place,
 * after which Update turns taps and drags into raycasts that flip closed icons or open details of
 * flipped ones. The coroutine, its tween callbacks, Update and the popup close callbacks share the
 * step flags, the open counter and the mNowOpen and _OpenReq lists, and FinPop re-enables the
 * bottom buttons once every icon is flipped.
 */
using System.Collections;
using System.Collections.Generic;
using DB.Master;
using UnityEngine;
using UnityEngine.UI;
using static GameApi;
using DG.Tweening;
using DG.Tweening.Core;


public class NewProduction_GachaCharaIconGroup : ProductionBase
{
    /// <summary>
    /// Particle systems started for high-rarity icons; OnEnable plays every entry again, so effects
    /// that were running come back after the object is reactivated.
    /// </summary>
    private List<ParticleSystem> m_restartIcon = new List<ParticleSystem>();

    ///--------引数--------///
    //x参照

    #region SerializeField

    //・大枠
    [SerializeField] Camera m_camera;

    //・ソウルエフェクト
    [Header("カプセルから飛び出すエフェクト")]
    [SerializeField] GameObject m_soulEffectPrefab;

    //・ソウルのポジション
    [Header("マーカー")]
    [SerializeField] Transform m_soulEffectMarker10;
    /// <summary>
    /// Exactly one of the two markers is used: m_soulEffectMarker1 for a one-character draw and
    /// m_soulEffectMarker10 for a ten-character draw, as chosen in GetMarkerPosition.
    /// </summary>
    [SerializeField] Transform m_soulEffectMarker1;

    //・全てのエフェクト
    [Header("エフェクトプレファブ")]
    [SerializeField] GameObject m_iconScaleUpEffectPrefab;
    [SerializeField] GameObject m_iconReverseEffectPrefab;
    [SerializeField] GameObject m_hightestRarityFrontEffectPrefab;
    [SerializeField] GameObject m_hightestRarityBackAuraEffectPrefab;

    #endregion

    //・エフェクトのマーカー
    Transform m_soulEffectMarker = null;

    /// <summary>
    /// World positions copied from the chosen marker's StartPos, PathPos, StopPos and EndPos
    /// children; the three arrays are indexed by icon index, so each group needs at least as many
    /// children as there are characters.
    /// </summary>
    Vector3 m_soulStartPos;
    Vector3[] m_soulPathPos;
    Vector3[] m_soulStopPos;
    Vector3[] m_soulEndPos;

    /// <summary>
    /// Name text object of the single-draw layout, found through a fixed child path in Initialize;
    /// it stays unassigned for ten-character draws.
    /// </summary>
    public GameObject t_charName;

    //・演出系
    Sequence[] m_seq;

    //・エフェクトの配列、ソウルオーブ,エフェクトを複数配置しないといけないので
    ParticleSystem[] m_soul;
    /// <summary>
    /// Each effect array holds one instance per drawn character, parallel to m_charaIcon by index,
    /// and each instance sits at its icon's position.
    /// </summary>
    ParticleSystem[] m_iconScaleUpEffect;
    ParticleSystem[] m_iconReverseEffect;
    ParticleSystem[] m_hightestRarityFrontEffect;
    ParticleSystem[] m_hightestRarityBackAura;

    //・チャラ情報
    Production_GachaCharaIcon[] m_charaIcon;

    //・チャラのその場情報
    TransformSetter.Value[] m_iconValue;

    //・開けたチャラの数
    [SerializeField] int mOpenCounter;

    //・カードのアニメーションスタートのフラグ、ロード中にflipバグを防ぐ
    bool m_canIconReverseStart;

    //・詳細を開いている時のフラグ
    bool m_isOpenCharaDetail;

    #region 問い合わせコメント

    /// <summary>
    /// Set once the icons have landed, either by the arrival callbacks or by Skip; Skip uses it to
    /// decide between a full reveal and only making icons flippable.
    /// </summary>
    [SerializeField,Header("スキップの段階")]
    public bool m_SkipFirstStep;

    /// <summary>
    /// Update ignores all input until this is true, so nothing can be flipped while the orbs are
    /// still flying in.
    /// </summary>
    [SerializeField, Header("カード設置の完了")]
    public bool m_IsSetChara;

    /// <summary>
    /// Gates the detail popup in RayCastIcon; Initialize, Skip and OnEnable all set it back to
    /// true.
    /// </summary>
    [SerializeField, Header("キャラクター詳細を開けるかのフラグ")]
    public bool m_canIconTap;

    /// <summary>
    /// Gates flipping in RayCastIcon; both Initialize and the second branch of Skip set it to true.
    /// </summary>
    [SerializeField, Header("キャラパネルを開けるかのフラグ")]
    public bool m_canIconOpen;

    /// <summary>
    /// Cleared when a detail request is queued in ShowDetailReq and set again when the queued popup
    /// closes.
    /// </summary>
    bool m_canIconReverse = true;

    [SerializeField,Header("Newキャラパネル詳細フラグ")]
    public bool[] m_camNewIconDetail;

    /// <summary>
    /// Character Ids whose New text has already been handled, so a duplicate new character in the
    /// same draw triggers only one detail request.
    /// </summary>
    [SerializeField,Header("Newキャラクターのナンバー")]
    List<int> mNewiconNum;

    /// <summary>
    /// Rarity at or above which the front sparkle and back aura are played; with the default 4, a
    /// rarity-4 character gets both effects.
    /// </summary>
    [SerializeField, Header("レアキャラ演出の敷居値")]
    int mHighGradeChara = 4;

    /// <summary>
    /// Holds one true entry per flip still in progress; both IconDetail and the queued detail in
    /// Update wait until it has no true entries.
    /// </summary>
    [SerializeField,Header("現在オープン中のカードがあるかどうか")]
    List<bool> mNowOpen;


    //・重要変数

    //・キャラ詳細一覧

    List<TChara> _OpenReq = new List<TChara>();
    /// <summary>
    /// Makes sure the draw-bonus popups in Update are shown only once.
    /// </summary>
    [SerializeField, Header("ガチャおまけ付与フラグ")]
    bool mIsExtra;
    /// <summary>
    /// True while the draw-bonus popups are on screen; Update ignores input until a popup's close
    /// finishes.
    /// </summary>
    bool mIsExtraOpen;

    /// <summary>
    /// True while a detail opened by tapping is showing; RayCastIcon opens no further detail until
    /// its close callback clears it.
    /// </summary>
    [SerializeField,Header("詳細を開いているかのフラグ")]
    public bool mIsOpenDetail;

    #endregion

    //コルーチン
    IEnumerator m_coroutine = null;

    /// <summary>
    /// Scene presenter singleton, read in Initialize; it supplies the rarity background sprites,
    /// the bottom buttons and the skip button.
    /// </summary>
    NewGachaPerformanceScenePresenter m_manager;

    /// <summary>
    /// The drawn characters in display order; icon i, orb i and the effects at index i all belong
    /// to entry i.
    /// </summary>
    List<GameApi.ViewChara> m_viewCharaList;

    /// <summary>
    /// Keeps the last non-null gacha info passed to Initialize; its extra list is what Update shows
    /// after the reveal.
    /// </summary>
    APIGachaInfo mGachaInfo;


    ////x外部呼び出し

    //・初期化-外部呼出し:1
    public override void Initialize()
    {
        // Only runs while no icons have been set up, filling the group with ten placeholder
        // characters.
        if (m_charaIcon == null)
        {
            Initialize(GetDebugViewCharaList(10),mGachaInfo);
        }
    }
    ///x内部
    //・ソウルマーカーを配置-アニメーション:0
    void GetMarkerPosition(List<GameApi.ViewChara> viewCharaList)
    {
        // Only counts of one and ten select a marker, and any other count leaves the previous
        // marker in place.
        if (viewCharaList.Count == 1)
        {
            m_soulEffectMarker = m_soulEffectMarker1;
        }
        else if (viewCharaList.Count == 10)
        {
            m_soulEffectMarker = m_soulEffectMarker10;
        }

        // Transform.Find searches direct children by name, so these four anchors must be immediate
        // children of the marker.
        m_soulStartPos = m_soulEffectMarker.Find("StartPos").position;

        // GetComponentInChildren returns the object's own Transform first, so pathPos is the
        // PathPos transform itself and its children are the waypoints.
        Transform pathPos = m_soulEffectMarker.Find("PathPos").gameObject.GetComponentInChildren<Transform>();
        m_soulPathPos = new Vector3[pathPos.childCount];
        for (int i = 0; i < m_soulPathPos.Length; i++)
        {
            m_soulPathPos[i] = pathPos.GetChild(i).position;
        }

        Transform stopPos = m_soulEffectMarker.Find("StopPos").gameObject.GetComponentInChildren<Transform>();
        m_soulStopPos = new Vector3[stopPos.childCount];
        for (int i = 0; i < m_soulStopPos.Length; i++)
        {
            m_soulStopPos[i] = stopPos.GetChild(i).position;
        }

        Transform endPos = m_soulEffectMarker.Find("EndPos").gameObject.GetComponentInChildren<Transform>();
        m_soulEndPos = new Vector3[endPos.childCount];
        for (int i = 0; i < m_soulEndPos.Length; i++)
        {
            m_soulEndPos[i] = endPos.GetChild(i).position;
        }

    }

    //・初期化-外部呼出し:2
    public void Initialize(List<GameApi.ViewChara> viewCharaList, APIGachaInfo gachainfo)
    {
        // Resetting the lists and step flags here lets the same group be initialized again for a
        // new draw.
        mNewiconNum = new List<int>();
        mNowOpen = new List<bool>();
        m_IsSetChara = false;
        m_canIconOpen = true;
        m_canIconTap = true;
        m_SkipFirstStep = false;

        // The coroutine and the callbacks reach the presenter through this field.
        m_manager = NewGachaPerformanceScenePresenter.Instance;
        m_viewCharaList = viewCharaList;
        if (gachainfo != null) {
            mGachaInfo = gachainfo;
        }

        mIsExtraOpen = false;

        //・マーカーを配置
        GetMarkerPosition(viewCharaList);

        //・オーブの生成
        m_soul = new ParticleSystem[viewCharaList.Count];
        for (int i = 0; i < m_soul.Length; i++)
        {
            //オーブ生成
            m_soul[i] = Instantiate(m_soulEffectPrefab).GetComponent<ParticleSystem>();

            //位置修正
            m_soul[i].transform.position = m_soulStartPos;

            //活性化
            m_soul[i].gameObject.SetActive(false);

            //シェーダーをリロード
            SingletonBehaviour<ResourceMan>.i.ReloadShader(m_soul[i].gameObject);
        }

        //・チャラの生成

        //chara個数を取得
        Transform charaParent = GetComponentInChildren<Transform>();
        m_charaIcon = new Production_GachaCharaIcon[charaParent.childCount];
        m_iconValue = new TransformSetter.Value[charaParent.childCount];

        //アイコンをとる
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            // Only the first viewCharaList.Count slots are filled; with ten slots and one
            // character, only index 0 is assigned and the rest stay null, which ResetValue skips.
            m_charaIcon[i] = charaParent.GetChild(i).gameObject.GetComponent<Production_GachaCharaIcon>();
            m_charaIcon[i]._TChara = Player.Instance.Charas.Find(a => a.uId == viewCharaList[i].Uid);
            m_charaIcon[i].mNumber = i;
            m_iconValue[i] = charaParent.GetChild(i).gameObject.GetComponent<TransformSetter>().m_value;
        }

        //足りなかったら活性化
        for (int i = viewCharaList.Count; i < m_charaIcon.Length; i++)
        {
            // Slots beyond the draw count are hidden, so a one-character draw shows only the first
            // slot.
            charaParent.GetChild(i).gameObject.SetActive(false);

        }

        //1つのときにTextに対する、矯正
        if (viewCharaList.Count == 1)
        {
            // In a single draw the icon is moved to the first end position, where its orb will
            // land.
            m_charaIcon[0].transform.position = m_soulEndPos[0];

            // The name text is reached through fixed child indices, so this path depends on the
            // prefab's hierarchy order.
            t_charName = transform.GetChild(0).GetChild(0).GetChild(2).GetChild(0).gameObject;

            //character
            transform.GetChild(0).GetChild(0).GetChild(2).GetComponent<GraphicRaycaster>().enabled = false;

            t_charName.GetComponent<RectTransform>().offsetMin = new Vector2(80, -110);
            t_charName.GetComponent<RectTransform>().offsetMax = new Vector2(0, 0);
            t_charName.GetComponent<Text>().fontSize = 20;
        }


        //・パーティクルの生成
        float[] modify = new float[10] { -0.06f, -0.06f, -0.03f, -0.03f, -0.03f, 0, 0, 0, 0, 0 };

        m_iconScaleUpEffect = new ParticleSystem[viewCharaList.Count];
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            GameObject effect = Instantiate(m_iconScaleUpEffectPrefab);
            m_iconScaleUpEffect[i] = effect.GetComponent<ParticleSystem>();

            m_iconScaleUpEffect[i].transform.position = m_charaIcon[i].transform.position + new Vector3(0, modify[i], -0.1f);
            SingletonBehaviour<ResourceMan>.i.ReloadShader(effect);
        }

        m_iconReverseEffect = new ParticleSystem[viewCharaList.Count];
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            GameObject effect = Instantiate(m_iconReverseEffectPrefab);
            m_iconReverseEffect[i] = effect.GetComponent<ParticleSystem>();

            m_iconReverseEffect[i].transform.position = m_charaIcon[i].transform.position + new Vector3(0, modify[i], -0.1f);
            SingletonBehaviour<ResourceMan>.i.ReloadShader(effect);
        }

        m_hightestRarityFrontEffect = new ParticleSystem[viewCharaList.Count];
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            GameObject effect = Instantiate(m_hightestRarityFrontEffectPrefab);
            m_hightestRarityFrontEffect[i] = effect.GetComponent<ParticleSystem>();

            m_hightestRarityFrontEffect[i].transform.position = m_charaIcon[i].transform.position + new Vector3(0, modify[i], -0.1f);
            SingletonBehaviour<ResourceMan>.i.ReloadShader(effect);

        }

        m_hightestRarityBackAura = new ParticleSystem[viewCharaList.Count];
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            GameObject effect = Instantiate(m_hightestRarityBackAuraEffectPrefab);
            m_hightestRarityBackAura[i] = effect.GetComponent<ParticleSystem>();

            // Unlike the other effects, the aura takes no per-slot offset and is pushed slightly
            // along +z instead of toward -z.
            m_hightestRarityBackAura[i].transform.position = m_charaIcon[i].transform.position + new Vector3(0, 0, 0.01f);
            SingletonBehaviour<ResourceMan>.i.ReloadShader(effect);

        }

        //・初期化が終わったらアイコン初期化と
        for (int i = 0; i < viewCharaList.Count; i++)
        {
            // ・アイコン背景
            int rarity = 1;
            // Index 0 is the default background; it stays selected for rarity 1 and for any rarity
            // above the sprite count.
            Sprite rityBackImage = m_manager.m_backImageSprites[0];

            ulong charauId = viewCharaList[i].Uid;
            TChara chara = Player.Instance.Charas.Find(a => a.uId == charauId);
            if (chara == null) {
                chara = new TChara(null){ uId = charauId, Id = viewCharaList[i].Id, Lv = 1, Rank = 1, };
            }
            if (chara != null)
            {
                rarity = chara._mChara.rarity;

                // For rarity r between 2 and the sprite count, sprite r - 1 is used; for example
                // rarity 3 picks sprites[2], and only rarities of 5 or more within that range get
                // the rainbow flag.
                if ( 1 < rarity && rarity <= m_manager.m_backImageSprites.Length)
                {
                    rityBackImage = m_manager.m_backImageSprites[rarity - 1];
                    if (rarity >= 5) {
                        m_charaIcon[i].m_isRainbow = true;
                    }
                }
            }

            bool isJudge = false;

            // Since isJudge stays false, IsNew alone picks the New text; every other character
            // gets ItemGet.
            if (viewCharaList[i].IsNew && isJudge == false)
            {
                m_charaIcon[i].Initialize(Production_GachaCharaIcon.IconTextType.New, chara, rityBackImage);
            }
            else
            {
                m_charaIcon[i].Initialize(Production_GachaCharaIcon.IconTextType.ItemGet, chara, rityBackImage);
            }

            // The icons start inactive at zero scale, and the landing tween later scales them up
            // to their stored TransformSetter scale.
            m_charaIcon[i].transform.localScale = new Vector3(0f, 0f, 0f);
            m_charaIcon[i].gameObject.SetActive(false);
        }

    }

    //・アニメーション-外部呼出し:5
    public override void Animation(System.Action action = null)
    {
        // The enumerator is kept in m_coroutine so that Skip can stop it and OnEnable can resume
        // it from its last yield.
        base.Animation();

        //コルーチンスタート
        m_coroutine = AnimationCoroutine();
        StartCoroutine(m_coroutine);

    }

    bool mAnimStart;
    IEnumerator AnimationCoroutine()
    {
        // Keeps the reveal to a single run; the second branch of Skip also sets this flag to block
        // a later start.
        if (mAnimStart)
        {
            yield break;
        }
        mAnimStart = true;

        // Turns the presenter's buttons off for the length of the reveal; FinPop turns the end and
        // repeat buttons back on.
        NewGachaPerformanceScenePresenter.Instance.SetButtonState(false, false, false);

        //・シーケンサー初期化
        m_seq = new Sequence[m_charaIcon.Length];

        //・オーブをチャラ数動かしていく

        for (int i = 0; i < m_viewCharaList.Count; i++)
        {
            //動かすパスを記録

            Vector3[] path = { m_soulStartPos, m_soulPathPos[i], m_soulStopPos[i] };

            //パーティクル活性化&再生
            m_soul[i].gameObject.SetActive(true);
            // Orbs leave 0.1 s apart and each takes 1 s to fly start → PathPos[i] → StopPos[i]; in
            // a ten-draw the last one starts at 0.9 s and arrives at 1.9 s.
            m_soul[i].Play();

            //オーブ動かし始める
            m_seq[i].Append(m_soul[i].transform.DOPath(
                    path,
                    1f,
                    PathType.CatmullRom,
                    PathMode.Full3D,
                    10,
                    null
            ));

            //サウンド
            NewGachaPerformanceScenePresenter.PlayGachaSe(NewGachaPerformanceScenePresenter.GachaSeType.PopupCharaIcon);

            yield return new WaitForSeconds(0.1f);
        }

        //処理がエフェクトの到着を待ってからアイコンを活性化
        if (m_viewCharaList.Count == 1)
        {
            // Extra hold before landing: 1.5 s for one character and 0.5 s for ten; other counts
            // go straight on.
            yield return new WaitForSeconds(1.5f);
        }
        else if (m_viewCharaList.Count == 10)
        {
            yield return new WaitForSeconds(0.5f);
        }

        for (int i = 0; i < m_viewCharaList.Count; i++)
        {
            // The callbacks below capture this per-iteration copy, because the loop variable i is
            // shared across iterations.
            int locali = i;

            //オーブ到着
            m_soul[i].transform.DOMove(m_soulEndPos[locali], 0.5f, false).OnComplete(() =>
            {
                //アイコン活性化
                m_charaIcon[locali].gameObject.SetActive(true);

                //オーブ殺して、変わりにカプセルのアイコンを表示.->カプセルはScale0 -Material白のせいで

                m_seq[locali].Kill(false); 

                //サウンド
                NewGachaPerformanceScenePresenter.PlayGachaSe(NewGachaPerformanceScenePresenter.GachaSeType.LandingCharaIcon);

                //拡縮を適応
                m_seq[locali].Append(
                m_charaIcon[locali].transform.DOScale(m_iconValue[locali].m_scale, 0.2f).OnComplete(
                        () =>
                        {
                            //5レアだったら、キラキラを出す
                            if (m_charaIcon[locali]._TChara._mChara.rarity >= mHighGradeChara)
                            {
                                // The high-rarity effects are recorded in m_restartIcon so
                                // OnEnable can replay them.
                                m_hightestRarityFrontEffect[locali].Play();
                                m_restartIcon.Add(m_hightestRarityFrontEffect[locali]);

                                m_hightestRarityBackAura[locali].Play();
                                m_restartIcon.Add(m_hightestRarityBackAura[locali]);
                            }
                        }
                        )

                    );

                //オーブのエフェクトを殺す
                m_soul[locali].Stop();

                //拡縮を開始
                m_iconScaleUpEffect[locali].Play();

                //すぐに反転できるように変更-スキップ考慮に入れておく
                if (i >= 10)
                {
                    // This reads the shared loop variable i, not locali; it only reaches the list
                    // count once the loop has ended. In a ten-draw the callbacks that finish after
                    // the last 0.2 s wait see i == 10 and set both flags here.
                    m_IsSetChara = true;
                    m_SkipFirstStep = true;
                }

                // For a single draw, the one callback finishes 0.5 s after the loop has already
                // left i at 1, so the flags are set here.
                if(m_viewCharaList.Count == 1 && i >= 1)
                {
                    m_SkipFirstStep = true;
                    m_IsSetChara = true;
                }


            }
            );

            // Landings are spaced 0.2 s apart, so ten icons finish landing about 2.3 s after the
            // first orb lands.
            yield return new WaitForSeconds(0.2f);
        }


    }

    //・アニメーション-Tweener初期化-外部呼出し::99
    public override void ResetValue()
    {
        // A zero-duration DOScale hides each icon at once; the null check skips unused slots that
        // Initialize never filled.
        base.ResetValue();

        for (int i = 0; i < m_charaIcon.Length; i++)
        {
            if (m_charaIcon[i] == null)
                continue;
            m_charaIcon[i].transform.DOScale(new Vector3(0.0f, 0.0f, 0.0f), 0.0f);
            m_charaIcon[i].ResetValue();
        }

    }


    //・スキップ-外部呼出し:6
    public override void Skip()
    {
        Debug.Log("Skip!!!!!!");

        base.Skip();

        //コルーチンストップ
        if (m_coroutine != null)
        {
            // Stops the stored coroutine; the tweens it has already started go on unless killed
            // below.
            StopCoroutine(m_coroutine);
        }

        //シーケンサーストップ
        if (m_seq != null)
        {
            for (int i = 0; i < m_seq.Length; i++)
            {
                m_seq[i].Kill(false);
            }
        }

        //オーブ非表示
        for (int i = 0; i < m_soul.Length; i++)
        {
            // All orbs are hidden at once, including any still in flight.
            m_soul[i].gameObject.SetActive(false);
        }

        //アイコンを強制表示
        for (int i = 0; i < m_viewCharaList.Count; i++)
        {
            m_charaIcon[i].gameObject.SetActive(true);
            // A zero-duration scale tween puts every icon at its final size straight away.
            m_charaIcon[i].transform.DOScale(m_iconValue[i].m_scale, 0.0f);
        }

        for (int i = 0; i < m_viewCharaList.Count; i++)
        {
            //5レアだったら、キラキラを出す
            if (m_charaIcon[i]._TChara._mChara.rarity >= 5)
            {
                // This loop uses a fixed rarity 5, while the other effect checks compare against
                // mHighGradeChara.
                m_hightestRarityFrontEffect[i].Play();
            }
        }


        NewGachaPerformanceScenePresenter.Instance.SetButtonState(false, false, false);
        //途中からスキップなら7
        if (m_SkipFirstStep)
        {
            m_canIconTap = true;

            for (int i = 0; i < m_viewCharaList.Count; i++)
            {
                if (m_charaIcon[i].m_iconTextType == Production_GachaCharaIcon.IconTextType.New)
                {
                    TChara newIconId = m_charaIcon[i].gameObject.GetComponent<Production_GachaCharaIcon>()._TChara;

                    // As in IconOpen, each new character Id is handled once; here it only swaps
                    // the icon text, with no detail request queued.
                    if (!mNewiconNum.Contains(newIconId.Id))
                    {
                        mNewiconNum.Add(newIconId.Id);

                        if (mNewiconNum.Count == 0)
                        {
                            return;
                        }
                        
                        m_charaIcon[i].ChangeIconText(true,false);
                    }

                }

                m_iconScaleUpEffect[i].Play();
                m_charaIcon[i].Animation();
                m_iconReverseEffect[i].Play();

                m_charaIcon[i].mIsOpen = true;

                //5レアだったら、キラキラを出す
                if (m_charaIcon[i]._TChara._mChara.rarity >= mHighGradeChara)
                {
                    m_hightestRarityFrontEffect[i].Play();
                    m_restartIcon.Add(m_hightestRarityFrontEffect[i]);

                    m_hightestRarityBackAura[i].Play();
                    m_restartIcon.Add(m_hightestRarityBackAura[i]);
                }
            }

            // The open counter is forced to the finished value, 10 for a ten-draw and 1 for a
            // single, so Update's bonus check and the detail close callback treat the reveal as
            // complete.
            mOpenCounter = 10;

            if(m_viewCharaList.Count == 1)
            {
                mOpenCounter = 1;
                FinPop();
            }
            else
            {
                FinPop(); //メートに呼び出し                                                   
            }
        }
        //8
        else
        {
            //tapができるように変更
            m_canIconOpen = true;

            //demo表示がでないようにしておく
            m_SkipFirstStep = true;

            //このフラグを置けば、tapで反転できるように変更
            m_IsSetChara = true;

            //31の開始を防ぐ
            if (mAnimStart)
            {
                // The enumerator is stopped again, and mAnimStart is set so that a later Animation
                // call cannot replay it.
                StopCoroutine(m_coroutine);
            }

            mAnimStart = true;
        }


        m_canIconTap = true;
    }

    void Update()
    {
        //前の10回ガチャのアイコン演出待ち
        if (m_IsSetChara == false)
        {
            return;
        }
        ////最後のおまけの確認
        if (mIsExtraOpen) {
            return;
        }

        //tapでアイコンをflip,長押しでアイコンをdetail
        if (SingletonBehaviour<ARInputMan>.i.GetInputInfo(0)._InputState == ARInputMan.InputState.short_tap)
        {
            // A short tap uses the press start position and may open details as well as flip; a
            // drag uses the current position and only flips, so dragging across icons turns each
            // one over.
            Vector3 startV3 = SingletonBehaviour<ARInputMan>.i.GetInputInfo(0)._V2ScreenInputStart;
            RayCastIcon(startV3, true);

        }

        if (SingletonBehaviour<ARInputMan>.i.GetInputInfo(0)._InputState == ARInputMan.InputState.drag)
        {
            Vector3 nowV3 = SingletonBehaviour<ARInputMan>.i.GetInputInfo(0)._V2ScreenInputCur;
            RayCastIcon(nowV3, false);
        }

        if (_OpenReq.Count != 0)
        {
            // Queued detail requests wait here while any flip is still in progress; only the first
            // request is passed on, and OpenDetail's own flag stops repeats on later frames.
            if (mNowOpen.Contains(true))
            {
                //なにもしない。
            }
            else
            {
                OpenDetail(_OpenReq[0]);
            }
        }

        //開けたキャラの数が10だったら
        if (mOpenCounter < 10)
        {
            // The bonus step needs ten opened icons, so a single draw, whose counter only reaches
            // 1, never gets here.
            return;
        }
        if (_OpenReq.Count != 0)
        {
            return;
        }
        if (mGachaInfo == null) {
            return;
        }
        if (mGachaInfo.extra.Count == 0) {
            return;
        }
        if (mIsExtra) {
            return;
        }
        // Both flags are set before the popups are built: mIsExtra keeps them from being shown
        // again, and mIsExtraOpen freezes input until a popup finishes closing.
        mIsExtra = true;
        mIsExtraOpen = true;
        if (mGachaInfo == null || mGachaInfo.extra == null) {
            return;
        }

        foreach (GachaExtra extra in mGachaInfo.extra) {
            // One small popup is shown per bonus entry, with the item id and quantity passed as a
            // string.
            var cp = SingletonBehaviour<PopUpMan>.i.ShowSmallPopUp(true);
            cp.SetTitle("10連ガチャおまけ");
            cp.SetBody(string.Empty, true);
            var item = cp.SetContent("ItemShop/ExtraGachaItemNote", true).GetComponent<GachaExtraItem>();
            item.SetItem(extra.extra_id, string.Empty + extra.extra_quantity);
            Button button = null;
            button = cp.AddButton(PopUpBase.PopUpButtonType.Close, () =>
            {
                // The flag is cleared only when a close finishes, and the first popup closed
                // clears it for all.
                cp.Close(0.2f)._OnCloseDone = () => {
                    mIsExtraOpen = false;
                };
            }, "閉じる", true);

        }
    }

    void RayCastIcon(Vector3 vec, bool isTap)
    {
        Ray ray = new Ray();
        RaycastHit hit = new RaycastHit();

        ray = m_camera.ScreenPointToRay(vec);

        // The icon component is read from the collider's parent, so each icon's collider must be a
        // direct child of the icon object; other hits give a null icon, which IconOpen and
        // IconDetail both ignore.
        if (Physics.Raycast(ray.origin, ray.direction, out hit))
        {
            //rayが当たったアイコンを取得

            Production_GachaCharaIcon gachaCharaIcon =
                hit.collider.transform.parent.GetComponent<Production_GachaCharaIcon>();

            //詳細を出す
            if (m_canIconTap)
            {
                //出す数を制限
                if (_OpenReq.Count == 0)
                {
                    //演出中は、-詳細画面を開かない
                    if (mIsOpenDetail == false)
                    {
                        // IconDetail acts only on icons that are already open and IconOpen only on
                        // closed ones, so one tap either flips a closed icon or shows details of
                        // an open one.
                        if (isTap)
                        {
                            IconDetail(gachaCharaIcon);
                        }

                    }
                }
            }

            if (m_canIconOpen == true)
            {
                IconOpen(gachaCharaIcon);
            }
        }
    }

    //ガチャ演出で、詳細画面を開ける数を制限する
    void OpenDetail(TChara aTChara)
    {
        // also skip if we are transitioning into a PopUp
        if (_IsDetailOpen) {
            return;
        }
        _IsDetailOpen = true;

        //メニュー
        SingletonBehaviour<PopUpMan>.i.ShowCharaDetail(aTChara,
            () =>
        {
            // The close callback removes the request and clears the flag, so Update opens the next
            // queued request on a later frame.
            _OpenReq.Remove(aTChara);
            _IsDetailOpen = false;

            m_canIconReverse = true;
            }, true
        );
    }

    [SerializeField]
    bool _IsDetailOpen;

    //////x


    //・キャラアイコンの詳細-カメラRayから:11
    void IconDetail(Production_GachaCharaIcon icon)
    {
        //ただ詳細開いてるだけ
        if (mNowOpen.Contains(true))
        {
            // No detail opens while any flip is still in progress.
            return;
        }

        if (icon && icon.mIsOpen)
        {
            // The end and repeat buttons get false while the detail is up, and FinPop passes true
            // for them again.
            m_manager.SetBottomButton(m_manager.m_sceneEndButton._button, false, true);
            m_manager.SetBottomButton(m_manager.m_repeatButton._button, false, true);

            mIsOpenDetail = true;

            //詳細
            SingletonBehaviour<PopUpMan>.i.ShowCharaDetail(icon._TChara,
                () =>
                {
                    Debug.Log("削除");
                    // Clears every in-progress flip entry when the popup closes, then calls FinPop
                    // if all icons are already open.
                    mNowOpen.RemoveAll(s => s == true);
                    mIsOpenDetail = false;
                    if (mOpenCounter >= 10)
                    {
                        FinPop(); //メートに呼び出し
                    }
                    if (m_viewCharaList.Count == 1 && mOpenCounter >=1)
                    {
                        FinPop();
                    }

                    m_canIconTap = true;
                }, true
            );
        }
    }

    void ShowDetailReq(int num)
    {
        // The request is queued here and opened later by Update through OpenDetail, once no flip
        // is in progress.
        m_canIconReverse = false;

        TChara charaId = m_charaIcon[num]._TChara;

        _OpenReq.Add(charaId);

        m_charaIcon[num].ChangeIconText(true,false);
    }

    //・キャラアイコンの開ける-カメラRayから:10

    void IconOpen(Production_GachaCharaIcon icon)
    {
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
        // Marking the icon open right away keeps later drag frames from flipping it a second time.
        icon.mIsOpen = true;

        // The flip sound comes from the master rarity of the drawn Id: rarity 4 or higher plays
        // the rare sound; if no master row is found, no sound plays.
        var x = MasterBase<m_character>.Find(c => c.id == m_viewCharaList[num].Id);
        if (x != null)
        {
            if (x.rarity >= 4)
            {
                NewGachaPerformanceScenePresenter.PlayGachaSe(NewGachaPerformanceScenePresenter.GachaSeType.ReverseCharaIcon_Rare);
            }
            else
            {
                NewGachaPerformanceScenePresenter.PlayGachaSe(NewGachaPerformanceScenePresenter.GachaSeType.ReverseCharaIcon_Normal);
            }
        }

        // This entry stays until the wait below ends, and IconDetail and queued details hold off
        // until then.
        mNowOpen.Add(true);

        //パーティクル
        m_iconReverseEffect[num].Play();

        //艶出し演出
        m_charaIcon[num].Animation(()=> {
            });

        //文字を出す
        m_iconScaleUpEffect[num].Play();

        // The second delegate is given to CoroutineMngr.WaitUntil with the condition that the
        // scale-up particle is no longer alive; by then the name is shown and one in-progress
        // entry is removed.
        CoroutineMngr.WaitUntil(
            () => { Debug.Log(num); return !m_iconScaleUpEffect[num].IsAlive(); },
            () =>
            {
                GachaCharaName.CharaName(m_viewCharaList, num);
                Debug.Log("openlistremove");

                mNowOpen.RemoveAt(0);

                //new表示であれば
                if (m_charaIcon[num].m_iconTextType == Production_GachaCharaIcon.IconTextType.New)
                {
                    // The first flip of a given new character Id queues its detail popup, and
                    // later copies of that Id do not.
                    if (!mNewiconNum.Contains(icon._TChara.Id))//既に開けていたら・・
                    {

                        mNewiconNum.Add(icon._TChara.Id);

                        if (mNewiconNum.Count == 0)
                        {
                            return;
                        }

                        ShowDetailReq(num);

                    }
                }
            }
            );

        //いくイベント
        mOpenCounter++;

        // Reached on the tenth flip of a ten-draw, or on the one flip of a single draw.
        if (mOpenCounter >= 10)
        {
            FinPop();
        }
        if (m_viewCharaList.Count == 1 && mOpenCounter >= 1)
        {
            FinPop();
        }
    }

    void FinPop()
    {
        m_manager.SetBottomButton(m_manager.m_sceneEndButton._button, true, true);
        // During a tutorial only the end button is turned back on, not the repeat button.
        if (TutorialMan.CheckTutorial() == false)
        {
            m_manager.SetBottomButton(m_manager.m_repeatButton._button, true, true);
        }

        // Turns off the all-skip button once the reveal is complete.
        m_manager.SetAllSkipButton(false);
    }

    /// <summary>
    /// Builds placeholder entries with Id 1, IsNew false and a default uid, used only by the
    /// parameterless Initialize.
    /// </summary>
    List<GameApi.ViewChara> GetDebugViewCharaList(int amount)
    {
        List<GameApi.ViewChara> viewCharaList = new List<ViewChara>();

        for (int i = 0; i < amount; i++)
        {
            ViewChara viewChara = new ViewChara();
            viewChara.Id = 1;
            viewChara.IsNew = false;

            viewCharaList.Add(viewChara);
        }


        return viewCharaList;
    }


    void OnDestroy()
    {
        // Drops references to prefabs, spawned effects, lists and the presenter when this object
        // is destroyed.
        m_soulEffectPrefab = null;
        m_iconScaleUpEffectPrefab = null;
        m_iconReverseEffectPrefab = null;
        m_hightestRarityFrontEffectPrefab = null;
        m_hightestRarityBackAuraEffectPrefab = null;
        m_seq = null;
        m_soul = null;
        m_iconScaleUpEffect = null;
        m_iconReverseEffect = null;
        m_hightestRarityFrontEffect = null;
        m_hightestRarityBackAura = null;
        m_restartIcon = null;
        m_charaIcon = null;
        m_iconValue = null;
        mNewiconNum = null;
        mNowOpen = null;
        m_manager = null;
        m_viewCharaList = null;
        mGachaInfo = null;
    }

    public void OnEnable()
    {
        // Replays the high-rarity effects that were started before the object was last disabled.
        for (int i = 0; i < m_restartIcon.Count; i++)
        {
            m_restartIcon[i].Play();
        }

        // Resumes the stored enumerator from its last yield unless the presenter is in all-skip
        // mode; before Animation has run, m_coroutine is null and nothing starts.
        if (NewGachaPerformanceScenePresenter.Instance != null && !NewGachaPerformanceScenePresenter.Instance.m_allSkip
            && (m_coroutine != null))
        {
            StartCoroutine(m_coroutine);
        }

        m_canIconTap = true;
    }
}
