/*
 * Plays a staged UI animation. Material images fly into one of three position layouts, two doors
 * open, the images shrink into the center, the background zooms and shakes, and then the doors
 * close and a flash fades in and out before a callback runs. StartCreateParts or TestCreateParts
 * resets the images and background, stores the callback in _action, sets how many images to
 * animate and starts CreateAnimetion. That coroutine runs MatGatherAnime and MatGoInAnime in turn,
 * with timed waits between the door and zoom tweens. Awake must run before either entry point,
 * because it caches the images and fills the layout dictionary.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using System;
using DB;

public class MaterialMixCreatePresenter : MonoBehaviour
{
    [Header("デバッグ関連用(後に消す)")]
    public Button _debagBtn;
    public Sprite _debagImg;
    public Sprite _debugPartsImg;
    public Image _debugFlash;
    [Space(10)]

    [SerializeField]
    private Camera _TargetCamera;
    [SerializeField]
    private RectTransform _bg_img;
    [SerializeField]
    private RectTransform _door_left;
    [SerializeField]
    private RectTransform _door_right;
    [SerializeField]
    private RectTransform _door_frame;
    [Space(10)]

    [SerializeField]
    private GameObject _ImgsParent;
    /// <summary>
    /// These are the positions the doors close back to. The open position of -125/125 is written
    /// directly in the coroutine.
    /// </summary>
    private const int _left_door_position = -45;
    private const int _right_door_position = 45;

    /// <summary>
    /// Holds the callback for the current run and is invoked at the end of the final sequence.
    /// Starting a new run overwrites it.
    /// </summary>
    private System.Action _action;

    //アニメーション用の画像配列
    private int _NeedMatCount;
    private RectTransform[] _needMatImages;
    //デバッグ用に必要な素材数(後に消す)
    public int _debugNeedMatCount = 6;

    [Header("いい感じのポジションパターン")]
    public Vector2[] _mat_img_pos1 = new Vector2[6];
    public Vector2[] _mat_img_pos2 = new Vector2[6];
    public Vector2[] _mat_img_pos3 = new Vector2[6];
    /// <summary>
    /// The keys 1 to 3 match the values Random.Range(1, 4) can return in MatGatherAnime.
    /// </summary>
    private Dictionary<int, Vector2[]> _mat_img_poss = new Dictionary<int, Vector2[]>();

    [Header("アニメーションタイプ")]
    public Ease doorEaseType = Ease.Flash;
    public Ease matEaseType = Ease.OutBack;
    public Ease goInEaseType = Ease.InCubic;

    public Ease zoomInEaseType = Ease.InCubic;
    public Ease zoomOutEaseType = Ease.InCubic;

    [Header("アニメーション時間")]
    public float tweenTime = 1.0f;
    public float outTweenTime = 0.2f;

    [Header("インターバル")]
    public float intervalTime = 0.1f;

    [Header("振動関連値")]
    public float shakeTime = 1.0f;
    public float shakeStrength = 2.0f;
    public int shakeVibrato = 10;

    private void Awake()
    {
        // Starts the panel at zero scale so that the DOScale in OnEnable grows it to full size
        // over 0.3 s.
        this.gameObject.GetComponent<RectTransform>().localScale = new Vector3(0, 0, 0);
        _needMatImages = _ImgsParent.GetComponentsInChildrenSelf<RectTransform>(false);

        this._mat_img_poss[1] = this._mat_img_pos1;
        this._mat_img_poss[2] = this._mat_img_pos2;
        this._mat_img_poss[3] = this._mat_img_pos3;

        _debagBtn.SetOnClick(null, _ => 
        {
            TestCreateParts();
        });
    }

    private void OnEnable()
    {
        this.gameObject.GetComponent<RectTransform>().DOScale(new Vector3(1, 1, 1), 0.3f);
    }

    /// <summary>
    /// デバッグ用(後に消す)
    /// </summary>
    /// <param name="action"></param>
    public void TestCreateParts(Action action = null)
    {
        this._action = action;
        // Resets every cached image, not just the ones the next run uses. Starting them at y -600
        // gives the gather tween a path upward.
        for (var i = 0; i < this._needMatImages.Length; i++)
        {
            this._needMatImages[i].GetComponent<Image>().sprite = _debagImg;
            this._needMatImages[i].localPosition = new Vector2(0, -600.0f);
            this._needMatImages[i].localScale = new Vector2(1.0f, 1.0f);
        }
        this._bg_img.localScale = new Vector2(1.0f, 1.0f);
        this._bg_img.localPosition = new Vector2(0, 0);
        // Stops a previous run's coroutine so that two animation timelines do not interleave.
        this.StopAllCoroutines();
        this._NeedMatCount = this._debugNeedMatCount;
        this._debugFlash.SetAlpha(0);
        StartCoroutine(CreateAnimetion());
    }

    /// <summary>
    /// アニメーション
    /// </summary>
    /// <param name="action"></param>
    public void StartCreateParts(DB.Master.m_material[] needMats,Action action = null)
    {
        this._action = action;
        for (var i = 0; i < this._needMatImages.Length; i++)
        {
            this._needMatImages[i].localPosition = new Vector2(0, -600.0f);
            this._needMatImages[i].localScale = new Vector2(1.0f, 1.0f);
        }
        this._bg_img.localScale = new Vector2(1.0f, 1.0f);
        this._bg_img.localPosition = new Vector2(0, 0);
        this.StopAllCoroutines();
        // Keeps the count between 1 and 6, which matches the six-entry layouts and the six
        // Sequence slots. For example, 0 materials becomes 1, 8 becomes 6 and 3 stays 3.
        this._NeedMatCount = Mathf.Clamp(needMats.Length, 1, 6);
        StartCoroutine(CreateAnimetion());
    }

    private IEnumerator CreateAnimetion()
    {
        // Yielding the nested IEnumerator makes Unity finish it before the doors open. It returns
        // after count × intervalTime, which is 0.6 s for 6 images, while the last images may still
        // be moving.
        yield return MatGatherAnime();
        // 扉オープン
        this._door_left.DOLocalMoveX(-125, tweenTime).SetEase(doorEaseType);
        this._door_right.DOLocalMoveX(125, tweenTime).SetEase(doorEaseType);

        //ドアがある程度空いたらここを起動
        yield return new WaitForSeconds(tweenTime * 0.8f);

        //素材入っていく時間
        yield return MatGoInAnime();

        //座標の移動、拡大がここに入る
        var seq = DOTween.Sequence();
        // Join makes the scale to 2 and the move to (0, -80) run at the same time.
        seq.Append(this._bg_img.DOScale(2, tweenTime).SetEase(zoomInEaseType));
        seq.Join(this._bg_img.DOLocalMove(new Vector2(0, -80), tweenTime).SetEase(zoomInEaseType));

        // The doors close while the zoom plays, and the wait below covers both.
        this._door_left.DOLocalMoveX(_left_door_position, tweenTime).SetEase(doorEaseType);
        this._door_right.DOLocalMoveX(_right_door_position, tweenTime).SetEase(doorEaseType);

        yield return new WaitForSeconds(tweenTime);

        //振動
        seq = DOTween.Sequence();
        // A fixed strong shake of 0.5 s is followed by the configurable shake after a further 0.5
        // s delay.
        seq.Append(this._bg_img.DOShakePosition(0.5f, 50, 50));
        seq.Append(this._bg_img.DOShakePosition(shakeTime, shakeStrength, shakeVibrato).SetDelay(0.5f));

        yield return new WaitForSeconds(shakeTime * 0.8f);

        this._door_left.DOLocalMoveX(-125, outTweenTime).SetEase(doorEaseType);
        this._door_right.DOLocalMoveX(125, outTweenTime).SetEase(doorEaseType);

        // Kill stops the shake wherever it has reached, so it no longer competes with the zoom-out
        // tweens below for the background's position.
        seq.Kill();
        seq = DOTween.Sequence();
        seq.Append(this._bg_img.DOScale(1, outTweenTime).SetEase(zoomOutEaseType));
        seq.Join(this._bg_img.DOLocalMove(new Vector2(0, 0), outTweenTime).SetEase(zoomOutEaseType));
        // Insert places the flash at an absolute 0.2 s in the sequence. With outTweenTime 0.2 it
        // starts as the zoom-out ends and finishes at 0.4 s.
        seq.Insert(0.2f, this._debugFlash.DOFade(1, outTweenTime));
        // Append places this after everything so far. With the defaults it instantly hides the
        // background at 0.4 s.
        seq.Append(this._bg_img.DOScale(0, 0));
        // With the defaults, the fade waits 1 s, runs from 1.4 s to 1.9 s, and the callback fires
        // at 1.9 s.
        seq.Append(this._debugFlash.DOFade(0, 0.5f).SetDelay(1)).AppendCallback(() =>
        {
            Debug.Log("演出終了");
            if (_action != null)
            {
                _action();
            }
        });
    }

    private IEnumerator MatGatherAnime()
    {
        // The upper bound of the integer Range is exclusive, so n is 1, 2 or 3.
        var n = UnityEngine.Random.Range(1, 4);

        for (var i = 0; i < _NeedMatCount; i++)
        {
            this._needMatImages[i].DOLocalMove(_mat_img_poss[n][i], tweenTime).SetEase(matEaseType);

            // Staggers the start of each image by intervalTime.
            yield return new WaitForSeconds(intervalTime);
        }
    }

    private IEnumerator MatGoInAnime()
    {
        var seqs = new Sequence[6];

        for (var i = 0; i < this._NeedMatCount; i++)
        {
            seqs[i] = DOTween.Sequence();
            // Each image moves to (0, 50) over tweenTime. Its shrink to zero starts at half of
            // tweenTime and lasts 0.6 × tweenTime, so with tweenTime 1.0 it shrinks from 0.5 s to
            // 1.1 s.
            seqs[i].Append(this._needMatImages[i].DOLocalMove(new Vector2(0, 50), tweenTime).SetEase(goInEaseType)).
                Insert((tweenTime / 2), this._needMatImages[i].DOScale(0, tweenTime * 0.6f).SetEase(Ease.Linear));

            yield return new WaitForSeconds(intervalTime);
        }
        // Adds one more frame before control returns to CreateAnimetion.
        yield return null;
    }
}
