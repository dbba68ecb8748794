/*
 * Drives the area-selection map. LoadPreparation picks a map state from the scene argument and the
 * tutorial flags, and it counts pending requests with _LoadJob and _LoadJobDone. OnLoaded then
 * binds each map cell to its area, wires taps on opened areas to a camera zoom and a push to
 * QuestSelect, and runs the GvG, GvG-result or new-area sequence. The new-area sequence is a
 * recursive chain, NewArea → MoveCameraArea → NewAreaAnim, that takes ids from
 * Player.Instance.Battle.NewOpenAreaIds one at a time. Scene buttons and the drag camera are
 * disabled while these sequences run and re-enabled when they end.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using System.Collections;
using DG.Tweening;

public class QuestMapScenePresenter : SceneBehaviour
{
    #region DevSetting

    // ローカル確認用設定
    [SerializeField]
    Button m_btnHelp = null;
    [SerializeField]
    Image m_Image;
    [SerializeField]
    Image imgMapGrid;

    // カントウのセルリスト
    [SerializeField]
    QuestMapCell[] mapCells;

    //　カメラオブジェクト
    [SerializeField]
    Transform dragTrans;
    [SerializeField]
    PrefabLoader _AniNewArea;
    [SerializeField]
    Image imgFrontPanel;
    [SerializeField]
    BC.DragCamera _dragCamera;
    /// <summary>
    /// Holds the parent position of the drag camera when the latest press began; the cell click
    /// handler compares against it to tell a tap from a drag.
    /// </summary>
    Vector2 tapVec2;
    /// <summary>
    /// Its TutorialAction runs at the end of OnLoaded, unless the GvG result branch returns first.
    /// </summary>
    [SerializeField]
    private QuestMapSceneTutorialManager m_tutorial;

    // 演出中に無効化したボタン
    List<Button> disabledButtonList;

    // MapState
    public enum MapState
    {
        Normal = 0,     // 通常 
        Hard = 1,       // 高難易度
        GvG = 2,        // GvG
        GvGResult,      // GvG結果
    }

    // GvGパーツ
    public GVGMapMan _gvgMapMan = null;
    /// <summary>
    /// Assigned in Awake, so it points to the most recently awakened presenter.
    /// </summary>
    public static QuestMapScenePresenter i = null;

    // マップ演出パーツ
    public UnionMapAnimation _unionAnim = null;

    // Gvgヘルプ
    public const string GVGMAP_HELP_WEBVIEW_URL = "https://help.example/app_gvg/";
    #endregion

    public override string _uiName
    {
        get { return "エリア選択"; }
    }
    public override HeaderMode _headerMode
    {
        get { return HeaderMode.common; }
    }
    public override bool _showSideMenu { get { return true; } }
    public override SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.quest; } }
    #region Property

    // BackKey
    public override System.Action _onClickBack
    {
        get
        {
            return () =>
            {
                // Normal and GvG go back to HomeNew; Hard and GvGResult have no navigating case,
                // so back does nothing in those states.
                switch (NowMapState)
                {
                    case MapState.Normal:
                        SceneMan.Push("HomeNew");
                        break;
                    case MapState.Hard:
                        break;
                    case MapState.GvG:
                        SceneMan.Push("HomeNew");
                        break;
                }
            };
        }
    }

    // 現在のマップ状態
    public MapState NowMapState { get; private set; }
    #endregion

    #region Util
    // 解放キャラ演出アニメ
    Animator AniNewArea
    {
        get
        {
            // Searched afresh on each access, including inactive children, under the object loaded
            // by _AniNewArea.
            return _AniNewArea._GoLoaded.GetComponentInChildren<Animator>(true);
        }
    }

    // 解禁エリア名表示
    Text TxtNewAreaName
    {
        get
        {
            return _AniNewArea._GoLoaded.transform.FindChildRecursively("text_AreaName").GetComponent<Text>();
        }
    }
    #endregion
    protected override void Awake()
    {
        base.Awake();
        // staticで自身を指定
        i = this;

        // ピンチで移動
        PinchRx pinchObj = new PinchRx().AddTo(this);

        // Each pinch-out step moves the camera holder 3 units forward while z is below -61, so
        // zoom-in stops between -61 and -58; e.g. z = -62 becomes -59, and the next step is
        // ignored.
        pinchObj.OnLarge.Subscribe(_ =>
        {
            Debug.Log("広がった:");
            if (dragTrans.localPosition.z < -61f)
            {
                dragTrans.AddLocalPositionZ(3);
            }
        }).AddTo(this);

        // Pinch-in mirrors it with 3 units back while z is above -140; e.g. z = -139 goes to -142
        // and then stops.
        pinchObj.OnSmall.Subscribe(_ =>
        {
            Debug.Log("縮んだ");
            if (dragTrans.localPosition.z > -140f)
            {
                dragTrans.AddLocalPositionZ(-3);
            }
        }).AddTo(this);

        // エリア選択時に上にかぶせるパネルを初期OFFに
        imgFrontPanel.gameObject.SetActive(false);
    }

    void Update()
    {
        // マップの下の赤い幕が下がる処理（オフセットを上げる）
        imgMapGrid.material.SetTextureOffset("_MainTex", imgMapGrid.material.GetTextureOffset("_MainTex") + (Vector2.left + Vector2.up) / 100f);

        // Records where the camera holder was at the start of each mouse press or first touch;
        // later clicks are judged against this position.
        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && (Input.GetTouch(0).phase == TouchPhase.Began)))
        {
            tapVec2 = _dragCamera.transform.parent.transform.localPosition;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        // マップの下の赤い幕を戻す（オフセットを戻す）
        imgMapGrid.material.SetTextureOffset("_MainTex", Vector2.zero);
    }

    /// <summary>
    /// 演出用プレハブ読み込み　引数なしならデータ関係を見に行く
    /// </summary>
    /// <param name="aArgument"></param>
    public override void LoadPreparation(object aArgument)
    {
        base.LoadPreparation(aArgument);

        // Every asynchronous request bumps _LoadJob, and its callbacks bump _LoadJobDone on both
        // success and failure, so the two counts meet once all requests have answered.
        _LoadJob++;
        _AniNewArea.Load(() =>
        {
            _LoadJobDone++;
        });

        _LoadJob++;
        // The quest clear list result is not read here; only its completion is counted.
        GameApi.QuestClearlist(xxx =>
        {
            _LoadJobDone++;
        }, (e) =>
        {
            _LoadJobDone++;
        });

        // Both tutorial cases force the normal map and override whatever argument the scene was
        // pushed with.
        if (TutorialMan._runningIndividualTutorialType == TutorialMan.IndividualTutorialType.Expedition)
        {
            aArgument = QuestMapScenePresenter.MapState.Normal;
        }
        else if (TutorialMan._firstTutorialStep == TutorialMan.FirstTutorialStep.QuestStage1)
        {
            aArgument = QuestMapScenePresenter.MapState.Normal;
        }

        // nullならGvG
        if (aArgument == null) aArgument = QuestMapScenePresenter.MapState.GvG;

        // MapState
        if (aArgument != null && aArgument is MapState)
        {
            // A non-null argument that is not a MapState skips this block and leaves NowMapState
            // at its default value 0, which is Normal.
            NowMapState = (MapState)aArgument;
            switch (NowMapState)
            {
                // Normal and Hard need no extra server data.
                case MapState.Normal: case MapState.Hard: break;

                // GvG
                case MapState.GvG:
                    {
                        _LoadJob++;
                        // OnLoaded reads both _areas and _cycleType when the state is GvG, so
                        // these two requests feed the GvG display.
                        GameApi.AreaPossession(
                            x =>
                            {
                                _LoadJobDone++;
                                _gvgMapMan._areas = x.ToArray();
                            }, () => _LoadJobDone++);

                        _LoadJob++;
                        GameApi.GetGvGCycle(t =>
                        {
                            _LoadJobDone++;
                            _gvgMapMan._cycleType = t;
                        },
                        () => _LoadJobDone++);
                    }
                    break;

                // GvGマップ
                case MapState.GvGResult:
                    {
                        _LoadJob++;
                        // battle_result is parsed as an int and cast to ResultType, e.g. 3 becomes
                        // occupation; 0 means error and sends the player straight to UnionResult.
                        GameApi.UnionResult(0, (ret) =>
                        {
                            if (ret.ContainsKey("battle_result") && ret["battle_result"] != null)
                            {
                                _unionAnim._result = (UnionMapAnimation.ResultType)int.Parse(ret["battle_result"].ToString());

                                // オリジナルアニメ:結果取得失敗
                                if (_unionAnim._result == UnionMapAnimation.ResultType.error)
                                {
                                    Debug.LogWarningFormat("Request Union Result Error : battle_result[{0}]", (int)_unionAnim._result);
                                    SceneMan.Push("UnionResult");
                                }
                            }

                            // area_id selects the cell the result animation plays on; if the key
                            // is absent, _unionAnim keeps its default area 1.
                            if (ret.ContainsKey("area_id") && ret["area_id"] != null)
                            {
                                _unionAnim._areaId = int.Parse(ret["area_id"].ToString());
                            }

                            _LoadJobDone++;

                        }, () => {
                            // On request failure the scene also jumps to UnionResult, and the job
                            // is still counted as done.
                            Debug.Log("Request Union Result Error");
                            SceneMan.Push("UnionResult");
                            _LoadJobDone++;
                        });
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// 各ページの演出処理   
    /// NOTE: Awake、クエストリストを受け取ってから
    /// </summary>
    /// <param name="aArgument"></param>
    /// <param name="aOnFadeInDone"></param>
    public override void OnLoaded(object aArgument, System.Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument);

        // サイドメニュー含め全ボタン有効化
        CommonUIMan.i.AllEnableButton();

        SoundMan.i.PlayBgm(SoundMan.BgmType.QuestSelect);

        // エキスパートか通常ステージで選択モード初期化
        Player.Instance.Battle.SelectedAreaId = 0;
        // Selections are cleared on every entry, so the next tap starts with no area and no quest
        // chosen.
        Player.Instance.Battle.SelectedQuestId = 0;

        imgMapGrid.material.SetTextureScale("_MainTex", new Vector2(2000, 2000));

        List<DB.Master.m_area> areaList = DB.Master.m_area.GetAll();
        DB.Master.m_area data = null;

        // エリアが存在していたら解放ギミック
        for (int i = 0; i < mapCells.Length; i++)
        {
            // Cell i shows area id i + 1, so the array order must match area ids starting at 1; a
            // cell with no master row gets null from SetData and is then skipped.
            data = areaList.Find(x => x.id == (i + 1));

            mapCells[i].SetData(data);

            if (data == null) continue;

            // Only cells with an outline prefab get open or locked handling; an area is open when
            // its id is in Player.Instance.OpenArea.
            if (mapCells[i].prefabOutLine != null)
            {
                if (Player.Instance.OpenArea.Contains(data.id))
                {
                    mapCells[i].prefabOutLine.SetActive(false);
                    mapCells[i].btnSortie.gameObject.SetActive(true);
                    mapCells[i].imgAreaBG.color = new Color(255f, 255f, 255f, 255f);

                    mapCells[i].OnClick.Subscribe(master =>
                    {
                        // Treats the click as a drag and ignores it when the holder moved more
                        // than 1 unit on either axis since the press; e.g. pressed at x = 10 and
                        // now at x = 12.5 gives -2.5, which is below -1, so nothing happens.
                        if ((tapVec2.x - _dragCamera.transform.parent.localPosition.x) > 1 ||
                         (tapVec2.x - _dragCamera.transform.parent.localPosition.x) < -1 ||
                         (tapVec2.y - _dragCamera.transform.parent.localPosition.y) > 1 ||
                         (tapVec2.y - _dragCamera.transform.parent.localPosition.y) < -1)
                        {
                            return;
                        }

                        Debug.Log("area id:" + master.id);

                        Player.Instance.Battle.SelectedAreaId = master.id;

                        // Parenting the camera holder to the chosen cell lets the local move to
                        // zero center it on that cell; master.id - 1 relies on the same
                        // id-to-index mapping as the loop.
                        dragTrans.parent = mapCells[master.id - 1].transform;
                        dragTrans.DOLocalRotate(Vector3.right * -50, .3f);

                        // The 0.3 s rotation runs alongside the 0.4 s move; after the move comes
                        // the 0.5 s m_Image move, and only then the push to QuestSelect.
                        dragTrans.DOLocalMove(Vector3.zero, .4f).OnComplete(() =>
                        {
                            // 上下に大きなパネルを用意しておき、ここでそれを表示にして大きな移動を吸収し無駄を見えなくする。

                            // .5秒掛けて全上下パネルにフェーズ開始演出#1
                            m_Image.transform.DOLocalMoveZ(-800f, .5f).OnComplete(() =>
                            {
                                // エリア移動
                                SceneMan.Push("QuestSelect");
                            });
                        });

                    });

                }
                else
                {
                    // Locked areas show the outline, hide the sortie button, make the background
                    // fully transparent and get no click handler.
                    mapCells[i].prefabOutLine.SetActive(true);
                    mapCells[i].btnSortie.gameObject.SetActive(false);
                    mapCells[i].imgAreaBG.color = new Color(0, 0, 0, 0);
                }
            }
        }

        // gvgエリア表示
        if (NowMapState == MapState.GvG)
        {
            // Creates one content object per possessed area under cell area_id - 1 and tracks it
            // in _contents; OnUpdateState then applies the cycle type fetched in LoadPreparation.
            for (int i = 0; i < _gvgMapMan._areas.Length; ++i)
            {
                GVGMapContent mapContent =
                    Instantiate(_gvgMapMan._prefabGVGContets, mapCells[_gvgMapMan._areas[i].area_id - 1].transform)
                    .GetComponentInChildren<GVGMapContent>(true);
                mapContent._areaId = _gvgMapMan._areas[i].area_id;
                _gvgMapMan._contents.Add(mapContent);
            }

            _gvgMapMan.OnUpdateState(_gvgMapMan._cycleType);

            // ヘルプボタン
            m_btnHelp.gameObject.SetActive(true);
            m_btnHelp.SetOnClick(null, _ =>
            {
                WebViewManager.Show(GVGMAP_HELP_WEBVIEW_URL, () => { });
            });
        }

        // GvGマップ結果演出
        if (NowMapState == MapState.GvGResult)
        {
            // Hides the common UI, disables scene buttons and dragging, moves to the result area
            // over 1 s, plays the issue animation, and pushes UnionResult once that animation is
            // dismissed.
            CommonUIMan.i.gameObject.SetActive(false);
            disabledButtonList = TutorialMan.DisableSceneButton<QuestMapScenePresenter>();
            _dragCamera.enabled = false;
            int id = _unionAnim._areaId;
            MoveCameraArea(id, 1.0f, () =>
            {
                _unionAnim.ShowIssueAnim(id, _unionAnim._result, () =>
                {
                    // 戦闘結果
                    SceneMan.Push("UnionResult");
                });
            });
            // Returning here skips both the new-area sequence and the tutorial hook.
            return;
        }

        // 解放されたエリアの数だけ演出する
        if (TutorialMan._runningIndividualTutorialType != TutorialMan.IndividualTutorialType.Expedition && Player.Instance.Battle.NewOpenAreaIds.Count > 0)
        {
            // During the expedition tutorial new areas are not animated here and stay queued in
            // NewOpenAreaIds.
            CommonUIMan.i.AllDisableButton();
            CommonUIMan.i.HideBackButton();
            // This list must be filled before NewArea starts, because NewAreaAnim re-enables each
            // entry after every area.
            disabledButtonList = TutorialMan.DisableSceneButton<QuestMapScenePresenter>();
            _dragCamera.enabled = false;
            // エリア選択時の遷移時に上にかぶせるパネルを表示
            imgFrontPanel.gameObject.SetActive(true);
            // The completion callback runs once, after the queue is empty, and restores the panel,
            // dragging, the common buttons and the back button.
            NewArea(() =>
            {
                // エリア選択後の遷移に使うパネルを裏に戻す（非表示にする）
                imgFrontPanel.gameObject.SetActive(false);
                _dragCamera.enabled = true;
                CommonUIMan.i.AllEnableButton();
                foreach (var button in disabledButtonList)
                {
                    button.enabled = true;
                }
                CommonUIMan.i.ShowBackButton();
            });
        }

        // Runs right after the new-area sequence has been started, not after it finishes.
        m_tutorial.TutorialAction();
    }

    /// <summary>
    /// 新エリア演出
    /// </summary>
    /// <param name="onDone"></param>
    public void NewArea(System.Action onDone)
    {
        // Takes ids from the front of the queue: each call removes one id and either skips it or
        // animates it, then recurses when the animation ends; e.g. [3, 5] animates area 3, then
        // area 5, then calls onDone.
        if (Player.Instance.Battle.NewOpenAreaIds.Count > 0)
        {
            var ID = Player.Instance.Battle.NewOpenAreaIds[0];
            Player.Instance.Battle.NewOpenAreaIds.Remove(ID);

            var area = DB.Master.m_area.Instance.ById(ID);

            // フィルターに引っかかった場合は次のエリアで演出している
            if (area.event_id != 0 || area.id >= 110010001)
            {
                // An area with a nonzero event_id or an id at or above 110010001 is dropped
                // without animation, and the next id is tried at once.
                NewArea(onDone);
                return;
            }

            // 解禁エリアの名前を表示する
            TxtNewAreaName.text = area.name;

            // 解禁エリアのアウトラインアニメーションを再生ONにする
            GameObject outline_area = mapCells[ID - 1].transform.Find("anim_AreaOutline").gameObject;
            if (outline_area != null) outline_area.SetActive(true);

            // 解禁エリアへ移動
            MoveCameraArea(ID, 1f, () =>
            {
                // 解禁アニメ演出
                StartCoroutine(NewAreaAnim(ID, () =>
                {
                    // 新しいエリアが無くなるまで再帰的に実行
                    NewArea(onDone);
                }));
            });
        }
        else
        {
            onDone();
        }
    }

    /// <summary>
    /// エリアまで移動
    /// </summary>
    /// <param name="area_id"></param>
    /// <param name="sec"></param>
    /// <param name="onend"></param>
    public void MoveCameraArea(int area_id, float sec, System.Action onend)
    {
        // area_id is 1-based: id 1 maps to mapCells[0].
        GameObject area = mapCells[area_id - 1].gameObject;

        // Targets a point offset +13 on x and -51 on y from the cell and keeps the current z, so
        // zoom is unchanged; e.g. a cell at (100, 200) moves the holder to (113, 149).
        dragTrans.DOLocalMove(new Vector3(area.transform.localPosition.x + 13f, area.transform.localPosition.y - 51, dragTrans.transform.localPosition.z), sec).OnComplete(() =>
        {
            if (onend != null) onend();
        });
    }
    /// <summary>
    /// 演出再生
    /// </summary>
    /// <param name="area_id"></param>
    /// <param name="onDone"></param>
    /// <returns></returns>
    IEnumerator NewAreaAnim(int area_id, System.Action onDone)
    {
        // Shows the unlock overlay and polls layer 0 once per frame until its normalized time
        // passes 0.9.
        AniNewArea.gameObject.SetActive(true);

        bool flg = true;
        while (flg)
        {
            // 現在のステート情報取得
            AnimatorStateInfo state = AniNewArea.GetCurrentAnimatorStateInfo(0);
            if (state.normalizedTime <= 0.9f)
            {
                yield return null;
            }
            else
            {
                flg = false;
                // After the overlay animation, the cell's outline prefab is shown and its legacy
                // Animation played, then the overlay is hidden.
                GameObject outline_area = mapCells[area_id - 1].prefabOutLine;
                outline_area.SetActive(true);
                Animation anim = outline_area.GetComponentInChildren<Animation>(true);
                anim.Play();
                AniNewArea.gameObject.SetActive(false);

                // Controls are re-enabled after every area, not only after the last one.
                CommonUIMan.i.AllEnableButton();
                foreach (var button in disabledButtonList)
                {
                    button.enabled = true;
                }
                _dragCamera.enabled = true;
                // The individual-tutorial hook runs after each area's animation, before the next
                // id is taken.
                TutorialMan.IndividualTutorialAction();
                if (onDone != null) onDone();

                yield break;
            }
        }
    }
}
