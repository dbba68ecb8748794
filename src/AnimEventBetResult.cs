/*
 * Plays the overlay that reveals a bet outcome and records the result in PlayerPrefs. Start caches
 * the starting transforms of the coins, the win/lose image and the point area, and wires the
 * full-screen button. StartAnimation then builds one DOTween sequence whose second half depends on
 * the sign of the point value, and it writes the result keys straight away. When the sequence
 * completes, the button is enabled and a looping prompt fades in and out. A tap restores every
 * cached transform through Init, hides the object and invokes the stored callback.
 */
using System;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// かけた結果のアニメーション演出.
/// </summary>
public class AnimEventBetResult : MonoBehaviour {

    /// <summary>
    /// Covers the whole overlay; Init sets its alpha to 0 and each animation fades it to 1 as its
    /// first step.
    /// </summary>
    [SerializeField]
    private CanvasGroup canvasGroup;

    [SerializeField]
    private RectTransform rectCoinBase;

    [SerializeField]
    private RectTransform rectCoinLeft;

    [SerializeField]
    private RectTransform rectCoinRight;

    [SerializeField]
    private RectTransform rectCoinCentert;

    [SerializeField]
    private RectTransform rectPointArea;

    [SerializeField]
    private Image imgPoint;

    [SerializeField]
    private Image imgWinLose;

    [SerializeField]
    private Text txtPoint;

    [SerializeField]
    private Image imgTouchScreen;

    [SerializeField]
    private Button btnTouchScreen;

    [SerializeField]
    private Sprite sprPointWin;

    [SerializeField]
    private Sprite sprPointLose;

    [SerializeField]
    private Sprite sprWin;

    [SerializeField]
    private Sprite sprLose;

    /// <summary>
    /// Callback passed to StartAnimation and run after Init when the player taps to close; it may
    /// be null, which the tap handler checks.
    /// </summary>
    private Action onClose;

    /// <summary>
    /// Setting the value also refreshes the label with thousands separators, e.g. 12345 shows as
    /// "12,345", so the DOTween counters update the text on every step.
    /// </summary>
    private int Point {
        get {
            return this.point;
        }
        set {
            point = value;
            txtPoint.text = string.Format("{0:#,0}", point);
        }
    }
    private int point;

    /// <summary>
    /// Starting transforms are captured once in Start, and Init writes them back so the sequence
    /// can replay from the same layout.
    /// </summary>
    private Vector3 posStartCoinBase;
    private Vector3 posStartCoinLeft;
    private Vector3 posStartCoinRight;
    private Vector3 posStartCoinCenter;
    private Quaternion rotStartCoinLeft;
    private Quaternion rotStartCoinRight;
    private Vector3 scaleStartWin;

    private Vector3 posPointArea;

    /// <summary>
    /// Infinite yoyo fade of the touch prompt, created in the sequence's OnComplete and killed in
    /// Init.
    /// </summary>
    private Tweener loopTween;

    private void Start() {
        posStartCoinBase = rectCoinBase.localPosition;
        posStartCoinLeft = rectCoinLeft.localPosition;
        posStartCoinRight = rectCoinRight.localPosition;
        posStartCoinCenter = rectCoinCentert.localPosition;
        rotStartCoinLeft = rectCoinLeft.localRotation;
        rotStartCoinRight = rectCoinRight.localRotation;
        scaleStartWin = imgWinLose.rectTransform.localScale;

        posPointArea = rectPointArea.localPosition;

        // Order matters on tap: the back button is shown again, Init hides and resets the overlay,
        // and only then is onClose called. The button is disabled until the sequence finishes.
        btnTouchScreen.SetOnClickNoTweenAndNoSound(null, _ => {
            CommonUIMan.i.ShowBackButton();
            Init();
            if (onClose != null) {
                onClose();
            }
        });
        btnTouchScreen.enabled = false;
    }

    public void StartAnimation (int aGetPoint, Action aOnClose = null) {
        Debug.Log("Start bet result animation");

        onClose = aOnClose;

        this.gameObject.SetActive(true);

        CommonUIMan.i.HideBackButton();

        // The shared opening runs a 1s fade, moves the base coin down over 0.5s, slides the left
        // and right coins 187.5 inward one after the other at 0.5s each, then pauses 1s, so the
        // outcome part starts at 3.5s.
        Sequence sq = DOTween.Sequence();
        sq.Append(canvasGroup
            .DOFade(1, 1f))
            .Append(rectCoinBase
                .DOLocalMoveY(-361.25f, 0.5f))
            .Append(rectCoinLeft
                .DOLocalMoveX(187.5f, 0.5f).SetRelative())
            .Append(rectCoinRight
                .DOLocalMoveX(-187.5f, 0.5f).SetRelative())
            .AppendInterval(1);

        // A value of zero takes the loss branch. On a win the centre coin drops over 0.4s, then
        // the point area, icon and label grow from the zero height Init gives them while the
        // counter runs from 0 to aGetPoint over 1s, ending near 4.9s.
        if (aGetPoint > 0) {
            imgPoint.sprite = sprPointWin;
            imgWinLose.sprite = sprWin;
            sq
            .Append(rectCoinCentert
            .DOLocalMoveY(-62.5f, 0.4f))
            .Append(rectPointArea
            .DOScaleY(1, 0.5f))
            .Join(imgPoint.rectTransform
            .DOScaleY(1, 0.5f))
            .Join(txtPoint.rectTransform
            .DOScaleY(1, 0.5f))
            .Join(DOTween
            .To(() => Point, x => { Point = x; }, aGetPoint, 1f))
            .Join(imgWinLose
            .DOFade(1, 0.5f))
            .Join(imgWinLose.rectTransform
            .DOScale(1, 0.5f));

            //　結果をセーブする
            PlayerPrefs.SetInt(PlayerPrefsKey.pegp, PlayerPrefs.GetInt(PlayerPrefsKey.petp) - PlayerPrefs.GetInt(PlayerPrefsKey.pebp) + aGetPoint);
            // The win total is petp minus pebp plus the gain, e.g. 1000 - 200 + 500 = 1300 stored
            // under pegp; pebp is then reset to 0, and Save flushes both writes before the
            // animation has played.
            PlayerPrefs.SetInt(PlayerPrefsKey.pebp, 0);
            PlayerPrefs.Save();

        } else {
            imgPoint.sprite = sprPointLose;
            imgWinLose.sprite = sprLose;
            // The counter shows the loss as a positive number, e.g. -300 displays 300 and counts
            // down to 0.
            Point = aGetPoint * -1;

            // The point area is forced to full scale and placed at y 880 so it can slide into its
            // cached position, while all three coins drop 800 and the side coins tilt by 45
            // degrees each way; the whole group lasts 1s and ends at 4.5s.
            rectPointArea.localPosition = new Vector3(0, 880, 0);
            rectPointArea.localScale = Vector3.one;
            imgPoint.rectTransform.localScale = Vector3.one;
            txtPoint.rectTransform.localScale = Vector3.one;
            sq
            .Append(rectPointArea
            .DOLocalMove(posPointArea, 0.5f))
            .Join(rectCoinLeft
            .DOLocalMoveY(-800, 0.5f).SetRelative())
            .Join(rectCoinLeft
            .DOLocalRotate(new Vector3(0, 0, 45), 0.5f))
            .Join(rectCoinRight
            .DOLocalMoveY(-800, 0.5f).SetRelative())
            .Join(rectCoinRight
            .DOLocalRotate(new Vector3(0, 0, -45), 0.5f))
            .Join(rectCoinBase
            .DOLocalMoveY(-800, 0.5f).SetRelative())
            .Join(imgWinLose
            .DOFade(1, 0.5f))
            .Join(imgWinLose.rectTransform
            .DOScale(1, 0.5f))
            .Join(DOTween
            .To(() => Point, x => { Point = x; }, 0, 1f));

            //　結果をセーブする
            PlayerPrefs.SetInt(PlayerPrefsKey.pegp, PlayerPrefs.GetInt(PlayerPrefsKey.petp) + aGetPoint);
            // The loss total is petp plus the non-positive value, e.g. 1000 + (-300) = 700 under
            // pegp, and pebp is not subtracted here as it is in the win branch.
            PlayerPrefs.SetInt(PlayerPrefsKey.pebp, 0);
            PlayerPrefs.Save();
        }

        // Closing is enabled only after the full sequence, so the button does not respond while
        // the animation runs.
        sq.OnComplete(() => {
            btnTouchScreen.enabled = true;
            loopTween = imgTouchScreen
                .DOFade(1, 1f)
                .SetLoops(-1, LoopType.Yoyo)
                .SetEase(Ease.Linear);
        });
    }

    private void Init() {
        this.gameObject.SetActive(false);
        Point = 0;
        canvasGroup.alpha = 0;
        rectCoinBase.localPosition = posStartCoinBase;
        rectCoinLeft.localPosition = posStartCoinLeft;
        rectCoinRight.localPosition = posStartCoinRight;
        rectCoinCentert.localPosition = posStartCoinCenter;
        rectCoinLeft.localRotation = rotStartCoinLeft;
        rectCoinRight.localRotation = rotStartCoinRight;
        // The point area, icon and label return to zero height so the win branch can scale them up
        // again; the loss branch sets them to full scale itself.
        rectPointArea.localScale = new Vector3(1, 0, 1);
        imgPoint.rectTransform.localScale = new Vector3(1, 0, 1);
        txtPoint.rectTransform.localScale = new Vector3(1, 0, 1);
        imgWinLose.rectTransform.localScale = scaleStartWin;
        imgWinLose.SetAlpha(0);
        imgTouchScreen.SetAlpha(0);
        btnTouchScreen.enabled = false;
        loopTween.Kill(false);
    }

    /// <summary>
    /// Key names for the PlayerPrefs values read and written by StartAnimation.
    /// </summary>
    public static class PlayerPrefsKey {
        /// <summary>かけたポイントの保存プレハブキー.</summary>
        public static readonly string petp = "petp";
        /// <summary>かけポイントの保存プレハブキー.</summary>
        public static readonly string pebp = "pebp";
        /// <summary>もらうポイントの保存プレハブキー.</summary>
        public static readonly string pegp = "pegp";
    }

    public class Sample {
    }
}
