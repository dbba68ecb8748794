using DB;
using DB.Master;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// クエスト開始のテキストボックス演出
/// 進むボタンを押す毎に次のシナリオに進んでいく
/// 最後は脱出ボタンでテキストボックス演出を抜ける
/// </summary>
public class OpeningProduction_TextBox : ProductionBase
{
    #region columns
    /// <summary>
    /// テキスト表示Text
    /// </summary>
    [SerializeField] Text m_text;

    /// <summary>
    /// 話しているキャラを表示するプレート
    /// </summary>
    [SerializeField] Image m_characterNamePlate;

    /// <summary>
    /// 表示する名前
    /// </summary>
    [SerializeField] Text m_characterNameText;

    /// <summary>
    /// 各テキスト毎にデータ格納するリスト
    /// </summary>
    private List<Scenario> m_scenarioList;

    /// <summary>
    /// テキストボックスのボタン
    /// 次に進む
    /// </summary>
    [SerializeField] Button m_textSkipButton;

    /// <summary>
    /// テキストボックス Image
    /// </summary>
    [SerializeField] Transform m_textBoxImage;

    /// <summary>
    /// キャラ表示用
    /// </summary>
	[SerializeField] Transform m_characterArea;

    /// <summary>
    /// テキストを表示し切った時に表示する矢印
    /// </summary>
    [SerializeField] GameObject m_textBoxArrow;

    /// <summary>
    /// 親キャンバス
    /// 背景をスマホ画面まで広げるため
    /// </summary>
    [SerializeField] Canvas m_canvas;

    /// <summary>
    /// BG読み込みコンポーネント
    /// </summary>
    [SerializeField] BGLoader m_bgLoader;

    /// <summary>
    /// キャラクター出現位置(左・センター)
    /// </summary>
    [SerializeField] Transform m_spinePos_Left;

    /// <summary>
    /// キャラクター出現位置(右)
    /// </summary>
    [SerializeField] Transform m_spinePos_Right;

    /// <summary>
    /// スケルトンイメージ(左右の場合はこっちで判定)
    /// </summary>
    [SerializeField] RawImage m_spineImage_Left;

    /// <summary>
    /// スケルトンイメージ(左右の場合はこっちで判定)
    /// </summary>
    [SerializeField] RawImage m_spineImage_Right;

    /// <summary>
    /// テキストボックス開始時の「アニメーションの長さ」
    /// </summary>
    [SerializeField] float m_textBoxDuration = 0.3f;

    /// <summary>
    /// テキスト一文字をアニメーションする時間
    /// </summary>
    [SerializeField] float m_interval = 0.01f;

    /// <summary>
    /// テキストボックス開始する時のEasy
    /// </summary>
    [SerializeField] Ease m_textBoxEase_Open = Ease.OutBack;

    /// <summary>
    /// テキストボックス終了する時のEasy
    /// </summary>
    [SerializeField] Ease m_textBoxEase_Close = Ease.InBack;

    /// <summary>
    /// Wired in Animation to call Close directly, without a click sound, so the whole scenario ends
    /// from any line.
    /// </summary>
    [SerializeField] Button m_allSkipButton;

    /// <summary>
    /// メッセージアニメーションコルーチン
    /// </summary>
    Coroutine m_coroutine;

    /// <summary>
    /// 表示テキスト量(データリスト番号として使用)
    /// </summary>
    int m_textNum;

    /// <summary>
    /// テキストアニメーション中であるフラグ
    /// </summary>
    bool m_isTextAnimation;

    /// <summary>
    /// Maps each character id to the single Spine object preloaded for it in InitCharaSpine;
    /// ChangeSpineStateCenter and ChangeSpineStateLeftRight use the indexer, so an id that was not
    /// preloaded would throw KeyNotFoundException.
    /// </summary>
    Dictionary<int, GameObject> m_charaIdToSpineObj = new Dictionary<int, GameObject>();

    /// <summary>
    /// Scale and anchored position applied to the RawImages by SetCharaImage: a single centred
    /// character is shown larger (1.5) at x 0, and a pair is shown at 1.2, offset by -100 and +100
    /// on x.
    /// </summary>
    Vector3 m_spineImageCenterSize = new Vector3(1.5f, 1.5f, 1.5f);
    /// <summary>
    /// Declared as Vector2, so the Vector3 initializers are implicitly converted and their z is
    /// dropped.
    /// </summary>
    Vector2 m_spineImageCenterpos = new Vector3(0f, 0f, 0f);
    Vector3 m_spineImageLeftSize = new Vector3(1.2f, 1.2f, 1.2f);
    Vector2 m_spineImageLeftPos = new Vector3(-100f, 0f, 0f);
    Vector3 m_spineImageRightSize = new Vector3(1.2f, 1.2f, 1.2f);
    Vector2 m_spineImageRightPos = new Vector3(100f, 0f, 0f);

    /// <summary>
    /// シーケンス
    /// </summary>
    Sequence m_seq;

    /// <summary>
    /// 脱出ボタンを押して最後にやる処理
    /// </summary>
    System.Action m_callback;

    /// <summary>
    /// デバッグモードか
    /// </summary>
    [SerializeField] bool m_isDebugMode;

    /// <summary>
    /// Created fresh in each Animation call and disposed by Close and Skip, so either of those
    /// needs Animation to have run first, or disposables is still null.
    /// </summary>
    [System.NonSerialized] private CompositeDisposable disposables;

    /// <summary>
    /// オリジナルカメラの深度値
    /// </summary>
    private static float _OriDepth;

    /// <summary>
    /// カメラの参照
    /// </summary>
	private static Camera _Cam;

    /// <summary>
    /// オリジナルに流れていたBGM
    /// </summary>
    private static SoundMan.BgmType _OriBgm;

    #endregion

    #region unityevents
    /// <summary>
    /// Clears leftover text and hides the continue arrow; the box is hidden here only when
    /// m_activeOnAwake is false, and Animation makes it visible again once the characters are set.
    /// </summary>
    void Start()
    {
        m_text.text = string.Empty;
        m_textBoxArrow.SetActive(false);

        if (!m_activeOnAwake)
        {
            m_textBoxImage.gameObject.SetActive(false);
        }
    }
    #endregion

    #region public

    /// <summary>
    /// 任意の場所で、任意の文章をテキストボックスで表示できます。
    /// </summary>
    /// <param name="scenarioList"></param>
    /// <param name="camera">演出に回すカメラ</param>
    /// <param name="callback"></param>
    /// <param name="isDebugMode"></param>
    public static void ShowTextBox(List<Scenario> scenarioList, Camera camera = null, System.Action callback = null, bool isDebugMode = false)
    {
        //now show userbar,hide after this happend
        var backButtonHide = false;
        // The back button is hidden only if it is currently visible, and backButtonHide records
        // that, so the callback built below restores it only in that case.
        if (!CommonUIMan.i.IsBackButtonHide)
        {
            CommonUIMan.i.HideBackButton(false);
            backButtonHide = true;
        }

        // These statics are shared by every instance, so a second ShowTextBox before the first box
        // closes overwrites the saved camera, depth and BGM that Close restores.
        _Cam = camera;

        if (camera != null)
        {
            //set depth to maximum instead of set active false
            _OriDepth = camera.depth;
            // Raising the depth to 100 makes the given camera draw over the scene's other cameras
            // while the scenario plays; Close sets it back to _OriDepth.
            _Cam.depth = 100f;
        }

        // Saved so Close can switch back to it after scenario lines have changed the BGM through
        // bgm_id.
        _OriBgm = SingletonBehaviour<SoundMan>.i._nowBgm;

        var path = "VGQuest/Tutorial/QuestTutorialTextBox";
        // Loads the prefab from Resources each call; it must carry an OpeningProduction_TextBox
        // component, or GetComponent returns null and the next lines throw.
        var texBoxObj = GameObject.Instantiate(Resources.Load<GameObject>(path));

        var textBox = texBoxObj.GetComponent<OpeningProduction_TextBox>();

        if (camera != null)
        {
            // With a camera the canvas keeps its render mode and only gets worldCamera; without
            // one it is switched to ScreenSpaceOverlay so it still draws over everything.
            textBox.m_canvas.worldCamera = camera;
        }
        else
        {
            textBox.m_canvas.renderMode = RenderMode.ScreenSpaceOverlay;
        }

        textBox.m_scenarioList = scenarioList;
        textBox.m_isDebugMode = isDebugMode;

        // The wrapper runs last in Close: it first restores the back button (only if it was hidden
        // here), then runs the caller's callback.
        textBox.m_callback = () =>
        {
            if (backButtonHide)
            {
                CommonUIMan.i.ShowBackButton(false);
            }
            if (callback != null)
            {
                callback();
            }
        };

        // Animation reads m_scenarioList[0], so scenarioList must be non-null and non-empty;
        // CheckCharaScenario returns null when nothing matches, so its result should be checked
        // before it is passed here.
        textBox.Animation();
    }

    /// <summary>
    /// クエストシナリオ表示
    /// </summary>
    /// <param name="questId"></param>
    /// <param name="timing"></param>
    /// <param name="camera"></param>
    /// <param name="callback"></param>
    public static void ShowQuestScenario_(int questId, QuestScenarioTiming timing, Camera camera = null, System.Action callback = null)
    {
        // Goes straight to ShowScenario without the cleared-quest and other-player-raid checks
        // made by ShowQuestScenario.
        ShowScenario(questId, timing, camera, callback);
    }

    /// <summary>
    /// クエストシナリオ表示
    /// </summary>
    /// <param name="questId"></param>
    /// <param name="timing"></param>
    /// <param name="camera"></param>
    /// <param name="callback"></param>
    public static void ShowQuestScenario(int questId, QuestScenarioTiming timing, Camera camera = null, System.Action callback = null)
    {
        //クエストクリア済みならシナリオを表示しない
        var questInfo = Player.Instance.QuestsInfos.Where(x => x.id == questId).FirstOrDefault();
        // For a quest already cleared, no box is created and the callback runs at once, so callers
        // continue just as they would after a scenario ends.
        if (questInfo != null && questInfo.is_cleared)
        {
            Debug.Log("クエストID" + questId + "はクリア済みです。");

            if (callback != null)
            {
                callback(); //コールバック
            }
            return;
        }

        //他人のレイドならシナリオを表示しない
        if (Player.Instance.Battle.SelectQuestInfo.raidData != null)
        {
            var raidData = Player.Instance.Battle.SelectQuestInfo.raidData;
            // A raid whose requester uid differs from the player's uid also skips the scenario; a
            // raid with no requester still shows it.
            if (raidData.requester != null && raidData.requester.uid != Player.Instance.uid)
            {
                Debug.Log("他人のレイドクエストの為、シナリオを表示しない");

                if (callback != null)
                {
                    callback(); //コールバック
                }
                return;
            }
        }

        ShowScenario(questId, timing, camera, callback);
    }
    /// <summary>
	/// キャラクターシナリオ
	/// </summary>
	/// <param name="scenarioList"></param>
	/// <param name="camera"></param>
	/// <param name="callback"></param>
	public static void ShowCharaScenario(List<Scenario> scenarioList, Camera camera = null, System.Action callback = null)
    {
        ShowTextBox(scenarioList, camera, callback);
    }

    /// <summary>
    /// キャラクターシナリオの表示されるデータを返します。
    /// </summary>
    /// <param name="charaId">キャラクターID</param>
    /// <param name="scenarioId">シナリオID※key</param>
    public static List<Scenario> CheckCharaScenario(int charaId, int scenarioId)
    {
        // Matches rows on both character_id and scenario_id; the resulting list keeps master
        // order, because this path, unlike ShowScenario, does not sort by serif_no.
        var characterScenarioMasters = MasterBase<m_character_scenario>.GetAll().Where(x => x.character_id == charaId && x.scenario_id == scenarioId);
        var list = new List<Scenario>();

        foreach (var master in characterScenarioMasters)
        {
            var scenario = new Scenario(null, master, Scenario.ScenarioType.Character);
            // The serif setter writes into the wrapped master row, so the player name is placed in
            // the row object the Scenario wraps.
            scenario.serif = master.serif.Replace("[UserName]", Player.Instance.Name);
            list.Add(scenario);
        }

        if (list.Count > 0)
        {
            return list;
        }

        // Returns null rather than an empty list when no row matches.
        return null;
    }

    /// <summary>
    /// クエストシナリオ表示
    /// </summary>
    /// <param name="aScenarioId"></param>
    /// <param name="aCallback"></param>
    public static void ShowQuestScenario(int aScenarioId, System.Action aCallback = null)
    {
        // With only two arguments this resolves to the (int, Camera, Action) overload of
        // ShowScenario, which looks up rows by scenario_id with no camera.
        ShowScenario(aScenarioId, null, aCallback);
    }
    #endregion public

    #region private
    /// <summary>
    /// Rows are chosen by quest_id and by play_timing compared with the enum's integer value, so
    /// Before matches play_timing 1 and After matches 2.
    /// </summary>
    static void ShowScenario(int questId, QuestScenarioTiming timing, Camera camera, System.Action callback)
    {
        //クエストに紐付いているシナリオを取得
        var questScenarioMasters = MasterBase<m_quest_scenario>.GetAll().Where(x => x.quest_id == questId && x.play_timing == (int)timing);
        var list = new List<Scenario>();

        foreach (var master in questScenarioMasters)
        {
            var scenario = new Scenario(master, null, Scenario.ScenarioType.Quest);
            scenario.serif = master.serif.Replace("[UserName]", Player.Instance.Name);
            list.Add(scenario);
        }

        if (list.Count > 0)
        {
            Debug.Log("クエストID" + questId + "のシナリオを開始");

            //シナリオの順序に沿う
            list.Sort((a, b) => a.serif_no - b.serif_no);

            ShowTextBox(list, camera, callback);
        }
        else
        {
            Debug.Log("クエストID" + questId + "のシナリオがマスターにありません");

            if (callback != null)
            {
                // With no rows for this quest and timing, the callback runs immediately and no
                // text box is created.
                callback(); //コールバック
            }
        }
    }

    /// <summary>
    /// どこでも演出出来る、シナリオの演出
    /// クエストシナリオから取ってくる
    /// </summary>
    /// <param name="aScenarioId"></param>
    /// <param name="aCamera"></param>
    /// <param name="aCallback"></param>
    static void ShowScenario(int aScenarioId, Camera aCamera = null, System.Action aCallback = null)
    {
        // Ids below 1 are rejected up front, with the callback run immediately just as for a
        // missing scenario.
        if (aScenarioId < 1)
        {
            Debug.Log("シナリオIDが不正です");
            if (aCallback != null)
            {
                aCallback(); //コールバック
            }
            return;
        }

        //クエストに紐付いているシナリオを取得
        var questScenarioMasters = MasterBase<m_quest_scenario>.GetAll().Where(x => x.scenario_id == aScenarioId).ToList();
        if (questScenarioMasters == null || questScenarioMasters.Count == 0)
        {
            Debug.Log("シナリオID:"+ aScenarioId + "のシナリオがマスターに存在しません");
            if (aCallback != null)
            {
                aCallback(); //コールバック
            }
            return;
        }

        var list = new List<Scenario>();

        for (int i = 0; i < questScenarioMasters.Count; i++)
        {
            var scenario = new Scenario(questScenarioMasters[i], null, Scenario.ScenarioType.Quest);
            scenario.serif = questScenarioMasters[i].serif.Replace("[UserName]", Player.Instance.Name);
            list.Add(scenario);
        }

        Debug.Log("シナリオID:" + aScenarioId + "のシナリオを開始");

        //シナリオの順序に沿う
        list.Sort((a, b) => a.serif_no - b.serif_no);

        ShowTextBox(list, aCamera, aCallback);
    }
    #endregion

    #region override
    /// <summary>
    /// Adds nothing beyond the base implementation.
    /// </summary>
    public override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    /// 順番に演出を行います
    /// </summary>
    /// <param name="callback"></param>
    public override void Animation(Action callback = null)
    {
        // The callback argument is not passed on or used; completion is reported through
        // m_callback and CallBack in Close.
        base.Animation();

        //テキストボックス名が無い場合は、キャラ名を表示するのを削除する
        if (m_scenarioList[0].talking_character_id == 0 && string.IsNullOrEmpty(m_scenarioList[0].talking_character_name))
        {
            m_characterNamePlate.gameObject.SetActive(false);
        }

        m_allSkipButton.SetOnClick(isSoundPlay: false, onClick: _ =>
        {
            Close();
        });

        //テキストボックスの開始時の大きさ
        Vector3 textBoxFirstSize = m_textBoxImage.transform.localScale;
        // The box starts at zero scale and is tweened back to its prefab scale, captured just
        // above, once the characters are set up.
        m_textBoxImage.transform.localScale = Vector3.zero;
        m_text.text = string.Empty;

        m_textNum = 0;

        m_isTextAnimation = false;

        // Stops any typing coroutine and sequence left from an earlier run so they cannot keep
        // writing into the box after the restart.
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
        if (m_seq != null)
        {
            m_seq.Kill();
        }

        disposables = new CompositeDisposable();

        //[進む]ボタンを押したときの処理
        m_textSkipButton.SetOnClickNoSound(onClick: _ =>
        {
            // NextMessage runs 0.2 seconds after the tap, but the end check below runs at tap
            // time. Trace with 3 lines: the last line finishes typing and AnimationCoroutine calls
            // NextMessage, which moves m_textNum to 3; the next tap then sees 3 >= 3 and closes.
            this.WaitForSeconds(0.2f
                , () =>
                {
                    NextMessage();
                });

            //最後のテキストを表示していたら、演出再生をやめる
            if (m_textNum >= m_scenarioList.Count)
            {
                Close();
            }
        });

        InitCharaSpine(() =>
        {
            SetChara(0);

            this.WaitForFrames(1, () =>
            {
                m_textBoxImage.gameObject.SetActive(true);

                //新しく生成されてくるときの演出
                m_seq.Append(m_textBoxImage.DOScale(textBoxFirstSize, m_textBoxDuration)

                //新しく生成されてくるときのEasy
                .SetEase(m_textBoxEase_Open)

                .OnComplete(() =>
                {
                    // Typing begins only after the open tween completes, and it starts at
                    // m_textNum, which is 0 here.
                    m_coroutine = StartCoroutine(AnimationCoroutine(m_textNum));
                }));
            });
        });
    }

    /// <summary>
    /// メッセージ表示Coroutine
    /// </summary>
    /// <param name="_textNum"></param>
    /// <returns></returns>
    public IEnumerator AnimationCoroutine(int _textNum)
    {
        // Each line starts with the continue arrow hidden and m_isTextAnimation set, so a tap
        // during typing goes to SkipMessage rather than to the next line.
        m_textSkipButton.gameObject.SetActive(true);

        m_textBoxArrow.SetActive(false);

        //テキストアニメーション中
        m_isTextAnimation = true;

        //BGM
        if (m_scenarioList[_textNum].bgm_id != 0)
        {
            // bgm_id 0 means keep the current BGM; any other value is cast straight to
            // SoundMan.BgmType.
            SingletonBehaviour<SoundMan>.i.PlayBgm((SoundMan.BgmType)m_scenarioList[_textNum].bgm_id);
        }

        //シナリオの背景IDと記憶している背景IDが違うならBGを差し替える
        if (m_bgLoader.Id != m_scenarioList[_textNum].background_id)
        {
            if (m_scenarioList[_textNum].background_id == 0)
            {
                m_bgLoader.GetComponent<Image>().SetAlpha(0);
                m_bgLoader.SetBg(0);
            }
            else if (m_bgLoader.Id == 0)
            {
                m_bgLoader.SetBg(m_scenarioList[_textNum].background_id);
                m_bgLoader.GetComponent<Image>().SetAlpha(1);
            }
            else
            {
                m_bgLoader.SetBg(m_scenarioList[_textNum].background_id);
            }
        }

        // A name written in the row wins over the character id; with no name, id 0 hides the
        // plate, and any other id takes the name from the character master, hiding the plate if
        // the id is not found.
        if (!string.IsNullOrEmpty(m_scenarioList[_textNum].talking_character_name))
        {
            m_characterNamePlate.gameObject.SetActive(true);
            m_characterNameText.text = m_scenarioList[_textNum].talking_character_name;
        }
        else if (m_scenarioList[_textNum].talking_character_id == 0)
        {
            m_characterNamePlate.gameObject.SetActive(false);
        }
        else
        {
            var charMaster = MasterBase<m_character>.Find(x => x.id == m_scenarioList[_textNum].talking_character_id);
            if (charMaster != null)
            {
                m_characterNamePlate.gameObject.SetActive(true);
                m_characterNameText.text = charMaster.name;
            }
            else
            {
                Debug.Log("キャラクタIDがマスタに無いため、キャラの名前を表示できません。　ID:" + m_scenarioList[_textNum].talking_character_id);
                m_characterNamePlate.gameObject.SetActive(false);
            }
        }

        SetChara(_textNum);

        //seがあるならseを鳴らす。
        if (m_scenarioList[_textNum].sound_effect_id != 0)
        {
            SingletonBehaviour<SoundMan>.i.PlaySe((SoundMan.SeType)m_scenarioList[_textNum].sound_effect_id);
        }

        //フェードアウト済みならフェードインする
        if (SingletonBehaviour<FadeMan>.i._fadeMode == FadeMan.FadeMode.FADEOUT && SingletonBehaviour<FadeMan>.i._fadeState == FadeMan.FadeState.DONE)
        {
            SingletonBehaviour<FadeMan>.i.StartFadeIn();
        }

        if (!string.IsNullOrEmpty(m_scenarioList[_textNum].serif))
        {
            //テキストボックスのテキストを1文字ずつ徐々に表示していく演出
            for (int i = 0; i < m_scenarioList[_textNum].serif.Length; i++)
            {
                // Each step shows one more character, e.g. "Hi!" shows "H", "Hi", "Hi!" with
                // m_interval between, about 0.03 seconds at the default; WaitForSeconds waits at
                // least one frame, so the real pace is also bounded by the frame rate.
                string disp_text = m_scenarioList[_textNum].serif.Substring(0, (i + 1));
                m_text.text = disp_text; //テキストボックスに表示

                yield return new WaitForSeconds(m_interval);

            }
        }

        // An empty or null serif skips the loop, so such a line ends at once with the arrow shown
        // and the text box still holding the previous line's text.
        m_isTextAnimation = false;

        //テキストアニメーションが終わったら矢印が点滅する
        m_textBoxArrow.SetActive(true);

        // On the last line NextMessage runs by itself with typing already over, which only moves
        // m_textNum past the end; the next tap then closes the box.
        if (m_textNum == m_scenarioList.Count - 1)
        {
            NextMessage();
        }
    }

    /// <summary>
    /// 次のテキストを表示していく
    /// </summary>
    void NextMessage()
    {
        //テキスト表示中なら、すぐに最後までテキストを表示させる
        if (m_isTextAnimation)
        {
            // Completing the line does not advance, so a tap during typing costs one tap and the
            // next line needs another.
            SkipMessage();
        }
        else
        {
            //最後までテキストを表示されきっていたら、次に進む
            if (m_textNum + 1 < m_scenarioList.Count)
            {
                // The pre-increment passes the new index to the coroutine and stores it in
                // m_textNum at the same time.
                m_coroutine = StartCoroutine(AnimationCoroutine(++m_textNum));
            }
            else
            {
                ++m_textNum;
            }
        }
    }

    /// <summary>
    /// コルーチンを中止し、テキストの表示を最後まで表示させる
    /// </summary>
    void SkipMessage()
    {
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
        m_isTextAnimation = false;

        //テキストアニメーションが終わったら矢印が点滅する
        m_textBoxArrow.SetActive(true);

        // Shows the whole serif at once; m_textNum still points at the line being typed because
        // advancing only happens in NextMessage's other branch.
        m_text.text = m_scenarioList[m_textNum].serif;
    }

    /// <summary>
    /// ループさせる時に使う
    /// </summary>
    public override void ResetValue()
    {
        // Clears the text only; m_textNum, the shown characters and the background stay as they
        // are.
        base.ResetValue();
        m_text.text = string.Empty;
    }

    /// <summary>
    /// すぐに終わらせる時に使う
    /// 
    /// 生成されたオブジェクトをすぐに消し、表示を終了させて終わる
    /// </summary>
    public override void Skip()
    {
        // Unlike Close, this ends at once with no close tween: it does not restore camera depth or
        // BGM, does not run m_callback and does not destroy the object.
        base.Skip();

        if (m_seq != null)
        {
            m_seq.Kill();
        }
        if (m_coroutine != null)
        {
            StopCoroutine(m_coroutine);
        }
        m_text.text = string.Empty;

        disposables.Dispose();

        //表示を終了させて終わる
        CallBack();

    }

    public void Close()
    {
        // Disposing first keeps disposables from living beyond the box, the same as Skip.
        disposables.Dispose();

        m_textBoxImage.DOScale(Vector3.zero, m_textBoxDuration)
        .SetEase(m_textBoxEase_Close)
        .OnComplete(() =>
        {
            // The restore steps run only when the close tween completes, so camera depth, BGM and
            // callbacks all wait for m_textBoxDuration.
            if (_Cam != null)
            {
                _Cam.depth = _OriDepth;
            }
            SingletonBehaviour<SoundMan>.i.PlayBgm(_OriBgm);

            CallBack();

            if (m_callback != null)
            {
                m_callback();
            }

            // DestroyImmediate runs after both callbacks, so they still see the box's objects
            // while it is alive.
            DestroyImmediate(gameObject);
        }
        );

        // This check runs at once, not after the tween, and in these three scenes it shows the
        // back button whether or not ShowTextBox hid it.
        if (SingletonBehaviour<SceneMan>.i._currentSceneName == "CharaMerge"
            || SingletonBehaviour<SceneMan>.i._currentSceneName == "DataBase"
            || SingletonBehaviour<SceneMan>.i._currentSceneName == "Gacha")
        {
            CommonUIMan.i.ShowBackButton(false);
        }
    }

    /// <summary>
    /// Collects each distinct non-zero id from the talking, right and left columns of every line,
    /// so each character is created once and shown or hidden per line instead of loaded during
    /// playback.
    /// </summary>
    private void InitCharaSpine(System.Action callback)
    {
        var charaIdList = new List<int>();

        foreach (var sinario in m_scenarioList)
        {
            if (!charaIdList.Contains(sinario.talking_character_id) && sinario.talking_character_id != 0)
            {
                charaIdList.Add(sinario.talking_character_id);
            }
            if (!charaIdList.Contains(sinario.right_character_id) && sinario.right_character_id != 0)
            {
                charaIdList.Add(sinario.right_character_id);
            }
            if (!charaIdList.Contains(sinario.left_character_id) && sinario.left_character_id != 0)
            {
                charaIdList.Add(sinario.left_character_id);
            }
        }

        foreach (var id in charaIdList)
        {
            // The object is used as soon as this returns, so GetCharaSpine must hand back a usable
            // GameObject synchronously; the empty lambda ignores its callback.
            var charaSpineObj = SingletonBehaviour<ResourceMan>.i.GetCharaSpine(id, 2, 0, "Default"
                , (GameObject go) =>
                {

                });

            // Each object waits hidden under m_characterArea until ChangeSpineState moves it to a
            // slot.
            charaSpineObj.transform.SetParent(m_characterArea);
            m_charaIdToSpineObj[id] = charaSpineObj;
            charaSpineObj.SetActive(false);
        }

        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// All three slots are hidden first so characters from the previous line do not stay on screen;
    /// a side with id 0 then stays empty.
    /// </summary>
    private void ChangeSpineStateLeftRight(int leftCharaId, int rightCharaId)
    {
        //表示中のキャラを非表示にする
        if (m_centerCharaobj != null)
        {
            m_centerCharaobj.SetActive(false);
        }

        if (m_leftCharaObj != null)
        {
            m_leftCharaObj.SetActive(false);
        }
        if (m_rightCharaObj != null)
        {
            m_rightCharaObj.SetActive(false);
        }

        if (leftCharaId != 0)
        {
            // Uses the indexer, so the id must have been preloaded; InitCharaSpine collects ids
            // from the same list, so ids from m_scenarioList are present.
            var spineObj = m_charaIdToSpineObj[leftCharaId];

            //位置初期化
            spineObj.transform.SetParent(m_spinePos_Left);
            spineObj.transform.ResetLocalTransform();

            m_leftCharaId = leftCharaId;
            m_leftCharaObj = spineObj;
            spineObj.SetActive(true);
        }


        if (rightCharaId != 0)
        {
            var spineObj = m_charaIdToSpineObj[rightCharaId];

            //位置初期化
            spineObj.transform.SetParent(m_spinePos_Right);
            spineObj.transform.ResetLocalTransform();

            m_rightCharaId = rightCharaId;
            m_rightCharaObj = spineObj;

            spineObj.SetActive(true);
        }
    }

    /// <summary>
    /// The single character goes under m_spinePos_Left, the slot shared by left and centre.
    /// </summary>
    private void ChangeSpineStateCenter(int centerCharaId)
    {
        //表示中のキャラを非表示にする
        if (m_centerCharaobj != null)
        {
            m_centerCharaobj.SetActive(false);
        }

        if (m_leftCharaObj != null)
        {
            m_leftCharaObj.SetActive(false);
        }
        if (m_rightCharaObj != null)
        {
            m_rightCharaObj.SetActive(false);
        }

        if (centerCharaId != 0)
        {
            var spineObj = m_charaIdToSpineObj[centerCharaId];

            //位置初期化
            spineObj.transform.SetParent(m_spinePos_Left);
            spineObj.transform.ResetLocalTransform();

            m_centerCharaId = centerCharaId;
            m_centerCharaobj = spineObj;
            spineObj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// The ids and objects now in each slot, kept so the next line can hide whatever is currently
    /// shown.
    /// </summary>
    private int m_centerCharaId;
    private int m_leftCharaId;
    private int m_rightCharaId;

    private GameObject m_centerCharaobj;
    private GameObject m_leftCharaObj;
    private GameObject m_rightCharaObj;

    private void SetChara(int scenarioNum)
    {
        // The XOR is true only when exactly one side is set. Left 10 with right 0 shows character
        // 10 centred; left 10 with right 20 shows both; both 0 goes to the else branch, which
        // hides every slot.
        if ((m_scenarioList[scenarioNum].left_character_id != 0) ^ (m_scenarioList[scenarioNum].right_character_id != 0))//左右どちらか片方だけ指定されている場合はセンターに一人表示する
        {
            var charaId = 0;
            if (m_scenarioList[scenarioNum].left_character_id != 0)
            {
                charaId = m_scenarioList[scenarioNum].left_character_id;
            }
            else if (m_scenarioList[scenarioNum].right_character_id != 0)
            {
                charaId = m_scenarioList[scenarioNum].right_character_id;
            }

            this.ChangeSpineStateCenter(charaId);
            this.SetCharaImage(SpinePos.Center);
            Debug.Log("センター一人");
        }
        else
        {
            //左右２人表示する場合
            var scenario = m_scenarioList[scenarioNum];
            this.ChangeSpineStateLeftRight(scenario.left_character_id, scenario.right_character_id);

            // The speaker's side is highlighted; when talking_character_id equals both sides,
            // Right is applied after Left and wins, and when it equals neither, the image colours
            // from the previous line stay.
            if (scenario.talking_character_id == scenario.left_character_id)
            {
                SetCharaImage(SpinePos.Left);
            }
            if (scenario.talking_character_id == scenario.right_character_id)
            {
                SetCharaImage(SpinePos.Right);
            }
        }
    }

    private void SetCharaImage(SpinePos pos)
    {
        switch (pos)
        {
            case SpinePos.None:
                break;
            case SpinePos.Center:
                // A single character is drawn with the left RawImage at full colour, 1.5 scale and
                // centred.
                m_spineImage_Left.color = new Color(1f, 1f, 1f, 1f);
                m_spineImage_Left.transform.localScale = m_spineImageCenterSize;
                m_spineImage_Left.GetComponent<RectTransform>().anchoredPosition = m_spineImageCenterpos;
                m_spineImage_Left.gameObject.SetActive(true);
                break;
            case SpinePos.Left:
                // The listener is greyed to half brightness and given sibling index 1, and the
                // speaker gets index 2; UGUI draws later siblings on top, so the speaker is drawn
                // in front.
                m_spineImage_Right.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                m_spineImage_Right.transform.SetSiblingIndex(1);
                m_spineImage_Right.transform.localScale = m_spineImageRightSize;
                m_spineImage_Right.GetComponent<RectTransform>().anchoredPosition = m_spineImageRightPos;
                m_spineImage_Right.gameObject.SetActive(true);

                m_spineImage_Left.color = new Color(1f, 1f, 1f, 1f);
                m_spineImage_Left.transform.SetSiblingIndex(2);
                m_spineImage_Left.transform.localScale = m_spineImageLeftSize;
                m_spineImage_Left.GetComponent<RectTransform>().anchoredPosition = m_spineImageLeftPos;
                m_spineImage_Left.gameObject.SetActive(true);

                break;
            case SpinePos.Right:
                m_spineImage_Left.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                m_spineImage_Left.transform.SetSiblingIndex(1);
                m_spineImage_Left.transform.localScale = m_spineImageLeftSize;
                m_spineImage_Left.GetComponent<RectTransform>().anchoredPosition = m_spineImageLeftPos;
                m_spineImage_Right.gameObject.SetActive(true);

                m_spineImage_Right.color = new Color(1f, 1f, 1f, 1f);
                m_spineImage_Right.transform.SetSiblingIndex(2);
                m_spineImage_Right.transform.localScale = m_spineImageRightSize;
                m_spineImage_Right.GetComponent<RectTransform>().anchoredPosition = m_spineImageRightPos;
                m_spineImage_Left.gameObject.SetActive(true);

                break;
            default:
                break;
        }
    }
    #endregion

    #region class
    /// <summary>
    /// Wraps one row from either the quest or the character scenario master, and every property
    /// reads the row chosen by _scenarioType, so the row for that type must be non-null or the
    /// getters throw.
    /// </summary>
    public class Scenario
    {
        public Scenario(m_quest_scenario q = null, m_character_scenario c = null, ScenarioType _type = ScenarioType.Quest)
        {
            _questScenario = q;
            _characterScenario = c;
            _scenarioType = _type;
        }

        #region private
        private m_quest_scenario _questScenario;

        private m_character_scenario _characterScenario;

        private ScenarioType _scenarioType;
        #endregion

        #region public
        public int serif_no
        {
            get
            {
                if (_scenarioType == ScenarioType.Quest)
                {
                    return _questScenario.serif_no;
                }
                return _characterScenario.serif_no;
            }
        }
        public string serif
        {
            get
            {
                if (_scenarioType == ScenarioType.Quest)
                {
                    return _questScenario.serif;
                }
                return _characterScenario.serif;
            }
            set
            {
                // Writes into the wrapped row itself; the builders use this to put the player name
                // into serif.
                if (_scenarioType == ScenarioType.Quest)
                {
                    _questScenario.serif = value;
                }
                else
                {
                    _characterScenario.serif = value;
                }
            }
        }
        public int talking_character_id
        {
            get
            {
                if (_scenarioType == ScenarioType.Quest)
                {
                    return _questScenario.talking_character_id;
                }
                return _characterScenario.talking_character_id;
            }
        }
        public string talking_character_name
        {
            get
            {
                if (_scenarioType == ScenarioType.Quest)
                {
                    return _questScenario.talking_character_name;
                }
                return _characterScenario.talking_character_name;
            }
        }

        public int right_character_id
        {
            get
            {
                if (_scenarioType == ScenarioType.Quest)
                {
                    return _questScenario.right_character_id;
                }
                return _characterScenario.right_character_id;
            }
        }

        public int left_character_id
        {
            get
            {
                if (_scenarioType == ScenarioType.Quest)
                {
                    return _questScenario.left_character_id;
                }
                return _characterScenario.left_character_id;
            }
        }

        public int background_id
        {
            get
            {
                if (_scenarioType == ScenarioType.Quest)
                {
                    return _questScenario.background_id;
                }
                return _characterScenario.background_id;
            }
        }

        public int bgm_id
        {
            get
            {
                if (_scenarioType == ScenarioType.Quest)
                {
                    return _questScenario.bgm_id;
                }
                return _characterScenario.bgm_id;
            }
        }

        public int sound_effect_id
        {
            get
            {
                if (_scenarioType == ScenarioType.Quest)
                {
                    return _questScenario.sound_effect_id;
                }
                return _characterScenario.sound_effect_id;
            }
        }
        /// <summary>
        /// Chooses which wrapped row every property reads.
        /// </summary>
        public enum ScenarioType
        {
            Quest,
            Character
        }
        #endregion
    }

    /// <summary>
    /// ウィザードの何番目のタイミングで流すか
    /// </summary>
    public enum QuestScenarioTiming
    {
        /// <summary>
        /// The values are compared with play_timing in ShowScenario, so Before is 1 and After is 2.
        /// </summary>
        Before = 1,
        After
    }
    #endregion

    /// <summary>
    /// スパインキャラの出現位置
    /// </summary>
    public enum SpinePos
    {
        /// <summary>
        /// SetChara never passes None, and SetCharaImage does nothing for it.
        /// </summary>
        None,
        Center,
        Left,
        Right
    }
}
