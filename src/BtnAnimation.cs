/*
 * Drives show and hide animations for a UI object with DOTween, keeping one sequence for showing
 * and one for hiding. SetBTNAnim clears both sequences and picks a tween method by animType. That
 * method appends its tween to the sequence for the current direction, with an OnComplete that sets
 * showType back to NONE and stateType to SHOWING or HIDING. SetOthers then marks the sequence
 * PLAYING on start, joins a CanvasGroup fade onto it and nests the sequences of listed child
 * BtnAnimation components. The sequences are built paused, so SetBTNAnim must run before
 * PlayBTNAnim, which plays one of them and, for PINGPONG or LOOP, chains a rebuild in the other
 * direction when it completes. GetSequence lets a parent build a child's sequence and take it for
 * nesting.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// Start and OnEnable also run in the editor because of this attribute; OnEnable only starts
/// playback when Application.isPlaying is true.
/// </summary>
[ExecuteInEditMode]
public class BtnAnimation : MonoBehaviour
{
    /// <summary>
    /// Slot 0 holds the show sequence and slot 1 the hide sequence, matching (int)ShowType - 1 in
    /// GetSequence. SetSequences replaces both entries with new objects, so a reference taken
    /// before a later SetBTNAnim call points to the old sequence, not the array's current one.
    /// </summary>
    public Sequence[] btnAnimSequence = new Sequence[2];
    [Tooltip("アニメーションの種類。\n" +
  "NONE : 何もしないシークエンス\n" +
  "DIRECT：目標を狙って直線移動\n" +
  "PATH：経路に沿って移動\n" +
  "ROTATE：現在の位置で回転\n" +
  "POPUP：現在の位置でポップアップ\n" +
  "SHAKEPOS：振動（位置）\n" +
  "SHAKEROT：振動（回転）\n" +
  "SHAKESCALE：振動（拡大縮小）\n" +
  "PUNCHPOS：殴る（位置）\n" +
  "PUNCHROT：殴る（回転）\n" +
  "PUNCHSCALE：殴る（拡大縮小）\n" +
  "SPIRAL：ナルトの形で回転\n" +
  "FADE：フェードイン、フェードインアウト")]
    public AnimType animType;
    [Tooltip("アニメーション再生モード\n" +
  "ONCE：一回だけ再生\n" +
  "PINGPONG：SHOW→HIDE/HIDE→SHOW\n" +
  "LOOP：SHOW→HIDE→SHOW→HIDE→...")]
    public PlayType playType;
    /// <summary>
    /// Works as the pending direction. Each tween method sets it from a non-NONE argument, and each
    /// tween's OnComplete puts it back to NONE. PlayBTNAnim treats every value other than SHOW as
    /// hide.
    /// </summary>
    [Tooltip("見せるか隠せるかのアニメーション種類（Opeing,\u3000Closing）。アニメーションが終ると自動的にNONEに設定される。\n" +
    "NONE : 何もしない\n" +
    "SHOW：見せる\n" +
    "HIDE：隠せる")]
    public ShowType showType;
    /// <summary>
    /// Set to PLAYING by the sequence OnStart and by PlayBTNAnim, and to SHOWING or HIDING by the
    /// finishing tween. OnEnable reads it so that it does not start over a running animation.
    /// </summary>
    [Tooltip("現在の状態。\n" +
    "HIDING : 隠れている\n" +
    "MOVING：アニメーションが再生中\n" +
    "SHOWING：UICanvasに出ていて見える。")]
    public StateType stateType;
    [Tooltip("経路をどう繋ぐか。\n" +
            "Linear : ストレートな直線\n" +
            "CatmullRom：カーブ曲線")]
    public PathType pathType = PathType.Linear;      // 経路の種類
    /// <summary>
    /// MoveDirectly returns without building anything unless both this and backPos are set.
    /// </summary>
    [Tooltip("目標の位置。")]
    public Transform targetPos;
    /// <summary>
    /// Start point of the show move and end point of the hide move in MoveDirectly.
    /// </summary>
    [Tooltip("戻る位置。")]
    public Transform backPos;
    /// <summary>
    /// MovePath walks these positions in list order to show and in reverse order to hide. An empty
    /// list makes it build nothing.
    /// </summary>
    [Tooltip("移動する経路。")]
    public List<Transform> path;
    /// <summary>
    /// Added on local axes when showing; hiding adds the negated vector, so a show followed by a
    /// hide rotates back by the same amount.
    /// </summary>
    [Tooltip("回転するオイラー角(°)。Quaternionではない")]
    public Vector3 rotate;
    /// <summary>
    /// PopUp grows from zero to this scale when showing and shrinks from it to zero when hiding.
    /// </summary>
    [Tooltip("目標の拡大比率")]
    public Vector3 targetScale;
    /// <summary>
    /// Used as the punch vector (scaled by force) by the three punch methods, and as the spiral
    /// axis by Spiral, negated for hide.
    /// </summary>
    [Tooltip("方向(軸)")]
    public Vector3 direction;
    /// <summary>
    /// Shake strength for the shake methods and multiplier on direction for the punch methods.
    /// </summary>
    [Tooltip("振動する力")]
    [Range(0, 20f)]
    public float force = 1;
    [Tooltip("振動の頻度")]
    [Range(0, 20)]
    public int vibrato = 10;
    [Tooltip("無作為度\n90以上はしない方がいい")]
    [Range(0, 180f)]
    public float randomness = 90;
    /// <summary>
    /// Used only by Spiral.
    /// </summary>
    [Tooltip("回転速度"), Range(0, 10f)]
    public float speed = 2;
    /// <summary>
    /// Used only by Spiral.
    /// </summary>
    [Tooltip("回転周期"), Range(0, 2.0f)]
    public float frequency = 1;
    /// <summary>
    /// Duration of every main tween, and of the plain interval used when animType is NONE.
    /// </summary>
    [Tooltip("アニメーションを再生する時間。\n０ならアニメーションが直ぐに終る。")]
    [Range(0, 2)]
    public float playTime = 1;
    /// <summary>
    /// Checked in OnEnable, so the show plays on every enable in play mode while the object is
    /// idle, not only the first time.
    /// </summary>
    [Tooltip("別に再生命令が無くても自動的アニメーションを再生するか？")]
    public bool playOnAwake;
    /// <summary>
    /// When true, the methods snap the transform, scale, rotation or alpha to the start value of
    /// the direction before tweening. For example, a DIRECT show first jumps to backPos.
    /// </summary>
    [Tooltip("初期化が必要か？初期化をしないと、現在の位置やスケールでアニメーションを再生する。")]
    public bool isNeedInit;
    /// <summary>
    /// CheckCanvasGroup adds or removes the CanvasGroup to match this flag. Without a CanvasGroup,
    /// PlayOpacity adds no fade.
    /// </summary>
    [Tooltip("このGameObjectにCanvasGroupを追加し、子供たちもCanvasGroupでコントロールするか？")]
    public bool isNeedCanvasGroup;
    /// <summary>
    /// When true, SetBTNAnim overwrites opacityTime with playTime on every call, so the inspector
    /// value of opacityTime is replaced.
    /// </summary>
    [Tooltip("透明アニメーションは移動アニメーションと同じ時間か？")]
    public bool isSameDuration;
    /// <summary>
    /// Duration of the CanvasGroup fade joined by PlayOpacity. It can differ from playTime, and the
    /// joined sequence then lasts as long as the longer of the two.
    /// </summary>
    [Tooltip("透明アニメーションを再生する時間。\n０ならアニメーションが直ぐに終る。")]
    [Range(0, 2)]
    public float opacityTime = 1;

    [Header("子供の情報")]
    [Tooltip("こいつは子供をコントロールするか？")]
    public bool isControlChildren;

    /// <summary>
    /// Decides how the combined children sequence is attached to this object's show or hide
    /// sequence in CheckChildren.
    /// </summary>
    [Tooltip("親のアニメーションと子供たちのアニメーション関係はどうなるか？\n" +
        "NONE：何もしない\n" +
        "ATONCE：親のアニメーションと一緒に再生\n" +
        "SUCCESSIVELY：親のアニメーション以後に再生")]
    public PlayMode playModeParent;
    /// <summary>
    /// Decides how each child's sequence is placed inside the combined children sequence in
    /// CheckChildren.
    /// </summary>
    [Tooltip("子供たちアニメーションはどう再生するか？\n" +
        "NONE：何もしない\n" +
        "ATONCE：前のアニメーションと一緒に再生\n" +
        "SUCCESSIVELY：前のアニメーション以後に再生")]
    public PlayMode playModeChildren;

    [Tooltip("子供もアニメーションを使うか？TransFormの子供では無くても構わない。")]
    [SerializeField]
    public ChildInfo[] childInfos;

    /// <summary>
    /// Faded by Fade only, so it must be assigned when animType is FADE.
    /// </summary>
    [Tooltip("フェードする自分のImageコンポーネント")]
    public Image img;           // フェードイン、フェードアウトのスクリプト
    /// <summary>
    /// Filled by CheckCanvasGroup; it stays null unless isNeedCanvasGroup is set.
    /// </summary>
    private CanvasGroup cg;


    // UICanvas上にどう表示されているか
    public enum StateType
    {
        HIDING,      // 隠れている（誰にも憶えられない）
        /// <summary>
        /// Set while a sequence runs, from the sequence OnStart and at the end of PlayBTNAnim.
        /// </summary>
        PLAYING,
        SHOWING,     // 見えている
    }
    // アニメーションのーと
    public enum AnimType
    {
        NONE,        // 何もしないシークエンス
        DIRECT,      // 目標を狙って直線移動
        PATH,        // 経路に沿って移動
        ROTATE,      // 現在の位置で回転
        POPUP,       // 現在の位置でポップアップ
        SHAKEPOS,    // 振動（位置）
        SHAKEROT,    // 振動（回転）
        SHAKESCALE,  // 振動（拡大縮小）
        PUNCHPOS,    // 殴る（位置）
        PUNCHROT,    // 殴る（回転）
        PUNCHSCALE,  // 殴る（拡大縮小）
        SPIRAL,      // ナルトの形で回転
        FADE,        // フェードイン、フェードインアウト
    }
    // アニメーションの再生方式
    public enum PlayType
    {
        ONCE,       // 一回だけ
        PINGPONG,   // 行ったり帰って来たり
        LOOP,       // 永遠に
    }
    // 見せるか隠すか
    public enum ShowType
    {
        /// <summary>
        /// Idle value: no direction pending. Every tween's OnComplete returns showType here.
        /// </summary>
        NONE,
        /// <summary>
        /// Numeric value 1, so (int)SHOW - 1 selects slot 0 of btnAnimSequence.
        /// </summary>
        SHOW,
        /// <summary>
        /// Numeric value 2, so (int)HIDE - 1 selects slot 1 of btnAnimSequence.
        /// </summary>
        HIDE,
    }
    // 子供たちのアニメーション再生態勢（親を含む）
    public enum PlayMode
    {
        NONE,
        ATONCE,
        SUCCESSIVELY,
    }

    /// <summary>
    /// One linked child. Its sequence gets interval_Before prepended and interval_Next appended
    /// before nesting, so a child of length 1 s with 0.2 and 0.3 takes a 1.5 s slot.
    /// </summary>
    [System.Serializable]
    public struct ChildInfo
    {
        [Tooltip("アニメーションの待機時間（前）"), Range(0, 2)]
        public float interval_Before;
        [Tooltip("アニメーションの待機時間（後）"), Range(0, 2)]
        public float interval_Next;
        [Tooltip("子")]
        [SerializeField]
        public BtnAnimation children;

    }
    /// <summary>
    /// Unity calls OnEnable before Start, so OnEnable looks up cg itself before it builds the
    /// sequences on the first enable.
    /// </summary>
    void Start()
    {
        // Makes the CanvasGroup match isNeedCanvasGroup. Because of ExecuteInEditMode, this also
        // runs in the editor.
        CheckCanvasGroup();
    }

    /// <summary>
    /// Automatic show: builds the show sequence and plays it shortly after the object is enabled,
    /// only in play mode, only when playOnAwake is set and no direction is pending or playing.
    /// </summary>
    public void OnEnable()
    {
        if (playOnAwake && Application.isPlaying && stateType != StateType.PLAYING && showType == ShowType.NONE)
        {
            // PlayOpacity inside SetBTNAnim returns early while cg is null, so the CanvasGroup
            // must be looked up before building.
            CheckCanvasGroup();
            SetBTNAnim(ShowType.SHOW);
            // Calls PlayBTNAnim by name after 0.3 s; until then the built sequence stays paused.
            Invoke("PlayBTNAnim", 0.3f);
        }
    }

    /// <summary>
    /// Keeps the CanvasGroup in line with isNeedCanvasGroup and caches it in cg. DestroyImmediate
    /// removes it at once, which also works in edit mode.
    /// </summary>
    public void CheckCanvasGroup()
    {
        cg = gameObject.GetComponent<CanvasGroup>();
        if (isNeedCanvasGroup)
        {
            if (cg == null)
            {
                cg = gameObject.AddComponent<CanvasGroup>();
            }
        }
        else
        {
            if (cg != null)
            {
                DestroyImmediate(cg);
            }
        }
    }

    /// <summary>
    /// Rebuilds the sequences for one direction. A NONE argument keeps the current showType, and if
    /// that is also NONE the methods append nothing. Example: SetBTNAnim(SHOW) with DIRECT clears
    /// both slots, then MoveDirectly sets showType to SHOW and appends a DOMove to slot 0.
    /// </summary>
    public void SetBTNAnim(ShowType givenType = ShowType.NONE)
    {
        // Clearing first means every call starts from empty sequences; paused sequences from an
        // earlier build are killed.
        SetSequences();
        if (isSameDuration)
        {
            // Copied before any tween is built, so PlayOpacity reads the matching duration.
            opacityTime = playTime;
        }
        switch (animType)
        {
            case AnimType.NONE:
                {
                    SetNone(givenType);
                    break;
                }
            case AnimType.DIRECT:
                {
                    MoveDirectly(givenType);
                    break;
                }
            case AnimType.PATH:
                {
                    MovePath(givenType);
                    break;
                }

            case AnimType.POPUP:
                {
                    PopUp(givenType);
                    break;
                }
            case AnimType.SHAKEPOS:
                {
                    ShakePos(givenType);
                    break;
                }
            case AnimType.SHAKEROT:
                {
                    ShakeRot(givenType);
                    break;
                }
            case AnimType.SHAKESCALE:
                {
                    ShakeScale(givenType);
                    break;
                }
            case AnimType.PUNCHPOS:
                {
                    PunchPos(givenType);
                    break;
                }
            case AnimType.PUNCHROT:
                {
                    PunchRot(givenType);
                    break;
                }
            case AnimType.PUNCHSCALE:
                {
                    PunchScale(givenType);
                    break;
                }
            case AnimType.SPIRAL:
                {
                    Spiral(givenType);
                    break;
                }
            case AnimType.ROTATE:
                {
                    Rotate(givenType);
                    break;
                }
            case AnimType.FADE:
                {
                    Fade(givenType);
                    break;
                }
            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// With no motion, the sequence is just a playTime interval, so the fade, the children and the
    /// state callbacks still have a timed sequence to attach to.
    /// </summary>
    public void SetNone(ShowType givenType = ShowType.NONE)
    {
        // A NONE argument keeps whatever showType already holds.
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }

        switch (showType)
        {
            case ShowType.SHOW:
                {
                    // The interval completes after playTime seconds and then marks the object as
                    // shown.
                    btnAnimSequence[0].AppendInterval(playTime).OnComplete(() =>
                    {
                        showType = ShowType.NONE;
                        stateType = StateType.SHOWING;
                    });
                    // Called after the main step is appended. PlayOpacity joins its fade at the
                    // start of the last added step, so the fade runs alongside the main step
                    // rather than after it.
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {
                    btnAnimSequence[1].AppendInterval(playTime).OnComplete(() =>
                    {
                        showType = ShowType.NONE;
                        stateType = StateType.HIDING;
                    });
                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Moves in world space between backPos and targetPos: back to target when showing, target to
    /// back when hiding.
    /// </summary>
    public void MoveDirectly(ShowType givenType = ShowType.NONE)
    {
        // Returns before showType is touched, so a missing transform leaves the sequences empty
        // and the direction unchanged.
        if (targetPos == null || backPos == null)
        {
            return;
        }

        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }

        switch (showType)
        {
            case ShowType.SHOW:
                {
                    if (isNeedInit)
                    {
                        // Without this snap the show starts from wherever the object currently is.
                        gameObject.transform.position = backPos.position;
                    }
                    // The OnComplete here belongs to the DOMove tween, not the sequence, so the
                    // state changes when the move ends, even if joined children run longer.
                    btnAnimSequence[0].Append(gameObject.transform.DOMove(targetPos.position, playTime, false)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {
                    if (isNeedInit)
                    {
                        // Mirrors the show: with init, the hide always starts at targetPos.
                        gameObject.transform.position = targetPos.position;
                    }

                    btnAnimSequence[1].Append(gameObject.transform.DOMove(backPos.position, playTime, false)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Sends the object along the waypoints of path with DOPath over playTime seconds.
    /// </summary>
    public void MovePath(ShowType givenType = ShowType.NONE)
    {
        // An empty path builds nothing and leaves showType unchanged.
        if (path.Count < 1)
        {
            return;
        }

        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }

        // Holds the world positions of the waypoints, read at build time; moving the waypoint
        // objects later does not change a built sequence.
        Vector3[] pathGiven = new Vector3[path.Count];

        switch (showType)
        {
            case ShowType.SHOW:
                {
                    for (int i = 0; i < pathGiven.Length; i++)
                    {
                        pathGiven[i] = path[i].position;
                    }
                    if (isNeedInit)
                    {
                        // With init, the move starts at the first waypoint of the chosen order.
                        gameObject.transform.position = pathGiven[0];
                    }
                    btnAnimSequence[0].Append(gameObject.transform.DOPath(pathGiven, playTime, pathType, PathMode.TopDown2D)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {
                    for (int i = 0; i < pathGiven.Length; i++)
                    {
                        // Fills the array back to front. For waypoints A, B, C: i = 0 gives C, i =
                        // 1 gives B, i = 2 gives A, so the hide retraces the show.
                        pathGiven[i] = path[pathGiven.Length - (i + 1)].position;
                    }
                    if (isNeedInit)
                    {
                        gameObject.transform.position = pathGiven[0];
                    }
                    btnAnimSequence[1].Append(gameObject.transform.DOPath(pathGiven, playTime, pathType, PathMode.TopDown2D)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Rotates in place by the rotate vector, added on local axes; hiding adds -rotate.
    /// </summary>
    public void Rotate(ShowType givenType = ShowType.NONE)
    {
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }

        switch (showType)
        {
            case ShowType.SHOW:
                {
                    if (isNeedInit)
                    {
                        // Init sets world rotation to identity in both directions, so with init
                        // the hide turns from zero to -rotate rather than back from the show's
                        // end.
                        gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
                    }
                    // With rotate (0, 0, 90), the show adds 90 degrees around local Z and the hide
                    // adds -90, turning back.
                    btnAnimSequence[0].Append(gameObject.transform.DORotate(rotate, playTime, RotateMode.LocalAxisAdd)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {
                    if (isNeedInit)
                    {
                        gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
                    }

                    btnAnimSequence[1].Append(gameObject.transform.DORotate(-rotate, playTime, RotateMode.LocalAxisAdd)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }


    /// <summary>
    /// Scales between zero and targetScale: up when showing, down when hiding.
    /// </summary>
    public void PopUp(ShowType givenType = ShowType.NONE)
    {
        if (targetScale.magnitude < 0f)
        {
            return;
        }
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }

        switch (showType)
        {
            case ShowType.SHOW:
                {
                    if (isNeedInit)
                    {
                        // With init, the show starts from an invisible zero scale.
                        gameObject.transform.localScale = Vector3.zero;
                    }
                    btnAnimSequence[0].Append(gameObject.transform.DOScale(targetScale, playTime)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));

                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {
                    if (isNeedInit)
                    {
                        gameObject.transform.localScale = targetScale;
                    }

                    // The hide always ends at zero scale, whatever the starting scale was.
                    btnAnimSequence[1].Append(gameObject.transform.DOScale(Vector3.zero, playTime)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));

                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Shakes the position for playTime seconds with force as strength; the object ends where it
    /// started.
    /// </summary>
    public void ShakePos(ShowType givenType = ShowType.NONE)
    {
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }
        switch (showType)
        {
            case ShowType.SHOW:
                {
                    // The last argument is DOTween's fadeOut flag: the show shake fades out, while
                    // the hide shake keeps its strength to the end.
                    btnAnimSequence[0].Append(gameObject.transform.DOShakePosition(playTime, force, vibrato, randomness, false, true)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {

                    btnAnimSequence[1].Append(gameObject.transform.DOShakePosition(playTime, force, vibrato, randomness, false, false)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));

                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Shakes the rotation in place; the show and the hide build the same shake and differ only in
    /// slot and final state.
    /// </summary>
    public void ShakeRot(ShowType givenType = ShowType.NONE)
    {
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }
        switch (showType)
        {
            case ShowType.SHOW:
                {
                    // With init, rotation is reset to identity before the shake in both
                    // directions.
                    if (isNeedInit)
                    {
                        gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
                    }

                    btnAnimSequence[0].Append(gameObject.transform.DOShakeRotation(playTime, force, vibrato, randomness, true)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {
                    if (isNeedInit)
                    {
                        gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
                    }

                    btnAnimSequence[1].Append(gameObject.transform.DOShakeRotation(playTime, force, vibrato, randomness, true)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Shakes the scale in place; the show and the hide build the same shake and differ only in
    /// slot and final state.
    /// </summary>
    public void ShakeScale(ShowType givenType = ShowType.NONE)
    {
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }

        switch (showType)
        {
            case ShowType.SHOW:
                {
                    btnAnimSequence[0].Append(gameObject.transform.DOShakeScale(playTime, force, vibrato, randomness, true)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {
                    btnAnimSequence[1].Append(gameObject.transform.DOShakeScale(playTime, force, vibrato, randomness, true)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Punches the position along direction * force and springs back. With direction (1, 0, 0) and
    /// force 2, the punch vector is (2, 0, 0).
    /// </summary>
    public void PunchPos(ShowType givenType = ShowType.NONE)
    {
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }
        switch (showType)
        {
            case ShowType.SHOW:
                {
                    // Arguments after the vector: duration playTime, vibrato, elasticity 1 and no
                    // snapping.
                    btnAnimSequence[0].Append(gameObject.transform.DOPunchPosition(direction * force, playTime, vibrato, 1, false)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {
                    btnAnimSequence[1].Append(gameObject.transform.DOPunchPosition(direction * force, playTime, vibrato, 1, false)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Punches the rotation by direction * force (Euler degrees); the show and the hide build the
    /// same punch.
    /// </summary>
    public void PunchRot(ShowType givenType = ShowType.NONE)
    {
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }
        switch (showType)
        {
            case ShowType.SHOW:
                {
                    // With init, rotation is reset to identity before the punch in both
                    // directions.
                    if (isNeedInit)
                    {
                        gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
                    }
                    btnAnimSequence[0].Append(gameObject.transform.DOPunchRotation(direction * force, playTime, vibrato, 1)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {
                    if (isNeedInit)
                    {
                        gameObject.transform.rotation = Quaternion.Euler(Vector3.zero);
                    }

                    btnAnimSequence[1].Append(gameObject.transform.DOPunchRotation(direction * force, playTime, vibrato, 1)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Punches the scale by direction * force and returns; the show and the hide build the same
    /// punch.
    /// </summary>
    public void PunchScale(ShowType givenType = ShowType.NONE)
    {
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }
        switch (showType)
        {
            case ShowType.SHOW:
                {
                    btnAnimSequence[0].Append(gameObject.transform.DOPunchScale(direction * force, playTime, vibrato, 1)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {
                    btnAnimSequence[1].Append(gameObject.transform.DOPunchScale(direction * force, playTime, vibrato, 1)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Spirals around direction, expanding and then contracting, with speed and frequency from the
    /// inspector and depth 0.
    /// </summary>
    public void Spiral(ShowType givenType = ShowType.NONE)
    {
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }
        switch (showType)
        {
            case ShowType.SHOW:
                {
                    btnAnimSequence[0].Append(gameObject.transform.DOSpiral(playTime, direction, SpiralMode.ExpandThenContract, speed, frequency, 0, false)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.SHOWING;
                                                                  }));
                    SetOthers(showType);
                    break;
                }

            case ShowType.HIDE:
                {

                    // The hide spirals around the negated axis, so it turns the other way.
                    btnAnimSequence[1].Append(gameObject.transform.DOSpiral(playTime, -direction, SpiralMode.ExpandThenContract, speed, frequency, 0, false)
                                                                  .OnComplete(() =>
                                                                  {
                                                                      showType = ShowType.NONE;
                                                                      stateType = StateType.HIDING;
                                                                  }));

                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Fades the alpha of img: from 0 up to 1 when showing, down to 0 when hiding.
    /// </summary>
    public void Fade(ShowType givenType = ShowType.NONE)
    {
        if (givenType != ShowType.NONE)
        {
            showType = givenType;
        }

        switch (showType)
        {
            case ShowType.SHOW:
                {
                    if (isNeedInit)
                    {
                        // Only alpha is reset; the red, green and blue of the current colour are
                        // kept.
                        img.color = new Color(img.color.r, img.color.g, img.color.b, 0f);
                    }
                    btnAnimSequence[0].Append(img.DOFade(1f, playTime)
                                                  .OnComplete(() =>
                                                  {
                                                      showType = ShowType.NONE;
                                                      stateType = StateType.SHOWING;
                                                  }));
                    SetOthers(showType);
                    break;
                }
            case ShowType.HIDE:
                {
                    if (isNeedInit)
                    {
                        img.color = new Color(img.color.r, img.color.g, img.color.b, 1f);
                    }
                    btnAnimSequence[1].Append(img.DOFade(0f, playTime)
                                                  .OnComplete(() =>
                                                  {
                                                      showType = ShowType.NONE;
                                                      stateType = StateType.HIDING;
                                                  }));
                    SetOthers(showType);
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Joins a CanvasGroup alpha fade onto the sequence for the current showType, so the fade
    /// starts with the last appended step. It reads the showType field, which the calling method
    /// has already set.
    /// </summary>
    public void PlayOpacity()
    {
        // Without a CanvasGroup (isNeedCanvasGroup false, or CheckCanvasGroup not yet run) no fade
        // is added.
        if (cg == null)
        {
            return;
        }
        switch (showType)
        {
            case ShowType.SHOW:
                {
                    if (isNeedInit)
                    {
                        cg.alpha = 0;
                        // The group cannot be clicked while it fades in; interaction is turned on
                        // only when the fade ends.
                        cg.interactable = false;
                    }
                    btnAnimSequence[0].Join(cg.DOFade(1f, opacityTime)
                                             .OnComplete(() =>
                                             {
                                                 // Replaces both slots with new paused sequences and
                                                 // kills any that are still paused, so once the fade
                                                 // ends the array no longer holds the sequence that
                                                 // just ran and a new SetBTNAnim is needed before
                                                 // playing again.
                                                 SetSequences();
                                                 cg.interactable = true;
                                             }));
                    break;
                }
            case ShowType.HIDE:
                {
                    if (isNeedInit)
                    {
                        cg.alpha = 1;
                    }
                    // Turns interaction off at build time, before playback begins.
                    cg.interactable = false;
                    btnAnimSequence[1].Join(cg.DOFade(0, opacityTime)
                                             .OnComplete(() =>
                                             {
                                                 SetSequences();
                                             }))
                                      .OnStart(() =>
                                      {
                                          cg.interactable = false;
                                      });
                    break;
                }
            case ShowType.NONE:
                {
                    break;
                }

            default:
                {
                    break;
                }
        }
    }

    /// <summary>
    /// Shared tail of every tween method: marks the sequence PLAYING on start, then adds the fade
    /// and the children. The parameter carries the same value as the field in every call here.
    /// </summary>
    private void SetOthers(ShowType showType)
    {
        if (showType == ShowType.SHOW)
        {
            // OnStart is registered on the whole sequence, so PLAYING is set when the sequence
            // starts, before its first tween.
            btnAnimSequence[0].OnStart(() =>
            {
                stateType = StateType.PLAYING;
            });
        }
        else
        {
            btnAnimSequence[1].OnStart(() =>
            {
                stateType = StateType.PLAYING;
            });
        }
        // フェードを設定する
        PlayOpacity();
        // 子供を設定する
        CheckChildren(showType);
    }

    /// <summary>
    /// Builds one combined sequence from the child components, each built by its own
    /// GetSequence(showType), which also runs its CheckChildren, so deeper levels nest in turn. The
    /// result is attached to this object's sequence according to playModeParent.
    /// </summary>
    public void CheckChildren(ShowType showType)
    {
        // No children listed: nothing to attach.
        if (childInfos.Length < 1)
        {
            return;
        }
        else
        {
            // Returns instead of skipping, so a single null entry cancels the whole children
            // setup.
            foreach (ChildInfo c in childInfos)
            {
                if (c.children == null)
                {
                    return;
                }
            }
        }
        // Container for the children's sequences, which are nested inside it.
        Sequence childSeq = DOTween.Sequence();

        for (int i = 0; i < childInfos.Length; i++)
        {
            switch (playModeChildren)
            {
                case PlayMode.NONE:
                    {
                        break;
                    }
                case PlayMode.ATONCE:
                    {
                        // ATONCE: each child is joined at the start of the container, so all
                        // children run together and the container lasts as long as the longest
                        // child slot.
                        childSeq.Join(childInfos[i].children.GetSequence(showType).PrependInterval(childInfos[i].interval_Before).AppendInterval(childInfos[i].interval_Next));

                        break;
                    }
                case PlayMode.SUCCESSIVELY:
                    {
                        if (showType == ShowType.SHOW)
                        {
                            // SUCCESSIVELY while showing: children are appended in array order,
                            // one after another.
                            childSeq.Append(childInfos[i].children.GetSequence(showType).PrependInterval(childInfos[i].interval_Before).AppendInterval(childInfos[i].interval_Next));
                        }
                        else if (showType == ShowType.HIDE)
                        {
                            // SUCCESSIVELY while hiding: each child is put at the front, so the
                            // order reverses; children A, B, C hide as C, B, A.
                            childSeq.Prepend(childInfos[i].children.GetSequence(showType).PrependInterval(childInfos[i].interval_Before).AppendInterval(childInfos[i].interval_Next));
                        }
                        break;
                    }


                default:
                    {
                        break;
                    }
            }
        }
        if (childSeq != null)
        {
            // 親の設定
            switch (playModeParent)
            {
                // NONE leaves the children container unattached to this object's sequence.
                case PlayMode.NONE:
                    {
                        break;
                    }
                case PlayMode.ATONCE:
                    {
                        if (showType == ShowType.SHOW)
                        {
                            // Joined at the start of the last step added to the parent sequence
                            // (the fade if one was joined, otherwise the main tween), so the
                            // children animate alongside the parent.
                            btnAnimSequence[0].Join(childSeq);
                        }
                        else
                        {
                            btnAnimSequence[1].Join(childSeq);
                        }
                        break;
                    }
                case PlayMode.SUCCESSIVELY:
                    {
                        if (showType == ShowType.SHOW)
                        {
                            // When showing, the children play after the parent's own animation has
                            // finished.
                            btnAnimSequence[0].Append(childSeq);
                        }
                        else if (showType == ShowType.HIDE)
                        {
                            // When hiding, the children play first and the parent hides after
                            // them, mirroring the show order.
                            btnAnimSequence[1].Prepend(childSeq);
                        }
                        break;
                    }

                default:
                    {
                        break;
                    }
            }
        }

    }

    /// <summary>
    /// Rebuilds for the given direction unless it is NONE, then returns the sequence for the
    /// current showType. If showType is NONE, it returns null.
    /// </summary>
    public Sequence GetSequence(ShowType given = ShowType.NONE)
    {
        if (given != ShowType.NONE)
        {
            SetBTNAnim(given);
        }

        switch (showType)
        {
            case ShowType.SHOW:
                {
                    // SHOW is 1, so this reads slot 0.
                    return btnAnimSequence[(int)ShowType.SHOW - 1];
                }

            case ShowType.HIDE:
                {
                    // HIDE is 2, so this reads slot 1.
                    return btnAnimSequence[(int)ShowType.HIDE - 1];
                }
            default:
                {
                    return null;
                }
        }
    }

    /// <summary>
    /// Resets both slots to new, empty, paused sequences. Only sequences that are currently paused
    /// are killed; one that is playing keeps running but is no longer in the array.
    /// </summary>
    public void SetSequences()
    {
        List<Tween> paused = DOTween.PausedTweens();
        for (int i = 0; i < btnAnimSequence.Length; i++)
        {
            // PausedTweens gives null when nothing is paused, hence the check.
            if (paused != null && paused.Contains(btnAnimSequence[i]))
            {
                btnAnimSequence[i].Kill();
            }
            btnAnimSequence[i] = DOTween.Sequence();
            // Pausing right away keeps the sequence from starting by itself while it is being
            // built; PlayBTNAnim starts it with Play.
            btnAnimSequence[i].Pause();
        }
    }

    /// <summary>
    /// Sends both slots to their end state.
    /// </summary>
    public void CompleteAllSequences()
    {
        for (int i = 0; i < btnAnimSequence.Length; i++)
        {
            btnAnimSequence[i].Complete();
        }
    }

    /// <summary>
    /// Plays the show slot when showType is SHOW and the hide slot otherwise, then sets up
    /// repeating by playType. The sequences must already be built by SetBTNAnim.
    /// </summary>
    public void PlayBTNAnim()
    {
        if (showType == ShowType.SHOW)
        {
            btnAnimSequence[0].Play();
        }
        else
        {
            btnAnimSequence[1].Play();
        }
        switch (playType)
        {
            case PlayType.ONCE:
                {
                    break;
                }
            // PINGPONG chains only from a show: when the show completes, a hide is built and
            // played once. Starting from a hide plays it just once.
            case PlayType.PINGPONG:
                {
                    if (showType == ShowType.SHOW)
                    {
                        // By the time the sequence completes, the inner tween's OnComplete has
                        // already reset showType to NONE, so SetBTNAnim gets an explicit HIDE to
                        // set the direction again.
                        btnAnimSequence[0].OnComplete(() =>
                        {
                            SetBTNAnim(ShowType.HIDE);
                            btnAnimSequence[1].Play();
                        });
                    }
                    break;
                }
            // LOOP alternates without end. Each completion rebuilds the opposite direction and
            // calls PlayBTNAnim again, which registers the next switch. Example from SHOW: slot 0
            // ends, SetBTNAnim(HIDE) sets showType to HIDE, and PlayBTNAnim plays slot 1 and
            // arranges a rebuild to SHOW.
            case PlayType.LOOP:
                {
                    if (showType == ShowType.SHOW)
                    {
                        btnAnimSequence[0].OnComplete(() =>
                        {
                            SetBTNAnim(ShowType.HIDE);
                            PlayBTNAnim();
                        });
                    }
                    else if (showType == ShowType.HIDE)
                    {
                        btnAnimSequence[1].OnComplete(() =>
                        {
                            SetBTNAnim(ShowType.SHOW);
                            PlayBTNAnim();
                        });
                    }
                    break;
                }

            default:
                {
                    break;
                }
        }
        // Set at once, before the sequence's own OnStart fires on a later update.
        stateType = StateType.PLAYING;
    }
}
