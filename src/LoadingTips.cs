/*
 * Shows a full-screen loading overlay with progress bars for scene and asset-bundle loading, for
 * downloading and saving files, and for single files. Awake hides the bars and makes the overlay
 * transparent. ShowLongLoadingTips or ShowShortLoadingTips then place the logo, toggle the
 * character area and arrow, and fade the overlay in. Every LateUpdate polls LoadingMan,
 * AssetBundleMan and WWWEx to show, hide and fill the bars. HideLoadingTips fades everything out
 * and then destroys the object, so each loading screen needs a new instance.
 */
using DG.Tweening;
using Spine.Unity;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
public class LoadingTips : SingletonBehaviour<LoadingTips>
{
    [SerializeField] Image _FillLoad;
    [SerializeField] Image _FillDownload;
    [SerializeField] Image _FillDownloadPerFile;
    [SerializeField] Text _TxtFillLoad;
    [SerializeField] Text _TxtFillDownload;
    [SerializeField] Text _TxtDownloadMsg;
    [SerializeField] CanvasGroup _CanvasGroupLoading;
    [SerializeField] GameObject _GoCharaArea;
    public GameObject _GoTips;
    [SerializeField] GameObject _GoArrow;
    [SerializeField] Transform _TraLogo;
    [SerializeField] float _LogoYPosLong;//ビュッフェ通過あり
    [SerializeField] float _LogoYPosShort;//ビュッフェ通過なし

    [SerializeField]private LoadingTipsWindowAnimation _LoadingTipsWindowAnimation;

    protected override void Awake()
    {
        base.Awake();
        // Bars start hidden; LateUpdate decides on each frame whether each one is shown.
        _FillLoad.transform.parent.gameObject.SetActive(false);
        _FillDownload.transform.parent.gameObject.SetActive(false);
        _TxtDownloadMsg.gameObject.SetActive(false);
        _CanvasGroupLoading.alpha = 0;
    }

    public ButtonInstantiater _BtnCancel;


    void Start()
    {
        // Fill stays at 1 until LateUpdate writes real progress.
        _FillLoad.fillAmount = 1;
        _FillDownload.fillAmount = 1;
        // The cancel button asks AssetBundleMan to stop downloading.
        _BtnCancel._button.SetOnClick(null, obj =>
        {
            AssetBundleMan.i.DownloadCancel();
        }, false, true);
    }
    private void OnEnable()
    {
        _LoadingTipsWindowAnimation.Init();
    }
    void LateUpdate()
    {
        // A progress value of exactly 1 counts as finished, and a bar is shown while any source it
        // covers is below 1. Because && binds tighter than ||, the download bar shows while
        // downloading unpaused, or while saving is below 1 even when paused.
        _FillLoad.transform.parent.gameObject.SetActive(LoadingMan.i._sceneLoadProgress != 1 || AssetBundleMan.i._loadProgress != 1);
        _FillDownload.transform.parent.gameObject.SetActive(AssetBundleMan.i._downloadProgress != 1 && !AssetBundleMan.i._Pause || AssetBundleMan.i._saveFileProgress != 1);

        _FillDownloadPerFile.transform.parent.gameObject.SetActive(WWWEx._totalProgress != 1 && !AssetBundleMan.i._Pause);

        _TxtDownloadMsg.gameObject.SetActive(AssetBundleMan.i._downloadProgress != 1 || AssetBundleMan.i._saveFileProgress != 1);

        if (_FillLoad.transform.parent.gameObject.activeInHierarchy)
        {
            // Averages only the sources still in progress. For example, scene 0.4 with bundles at
            // 1 gives 0.4 / 1 = 40%, and scene 0.4 with bundles 0.8 gives 1.2 / 2 = 60%. The count
            // is at least 1 here, because the bar was activated just above only when one source is
            // below 1.
            float progress = 0;
            float count = 0;
            if (LoadingMan.i._sceneLoadProgress != 1)
            {
                progress += LoadingMan.i._sceneLoadProgress;
                count++;
            }
            if (AssetBundleMan.i._loadProgress != 1)
            {
                progress += AssetBundleMan.i._loadProgress;
                count++;
            }
            _FillLoad.fillAmount = progress / count;
            _TxtFillLoad.text = (progress / count * 100).ToString("F0") + "%";

            
        }
        if (_FillDownload.transform.parent.gameObject.activeInHierarchy)
        {
            float progress = 0;
            // Saving takes priority over downloading. While save progress is below 1, the bar,
            // percentage and size follow saving; otherwise they follow download progress and size.
            if (AssetBundleMan.i._saveFileProgress != 1)//ダウンロード終了してたら保存しているメッセージを表示する
            {
                progress = AssetBundleMan.i._saveFileProgress;
                _TxtFillDownload.text = (progress * 100).ToString("F0") + "% (" + AssetBundleMan.i._saveFileSize + ")";
                _TxtDownloadMsg.text = "※ムービー中にダウンロードしたファイルを\n保存しています。しばらくお待ちください。";
            }
            else
            {
                progress = AssetBundleMan.i._downloadProgress;
                _TxtFillDownload.text = (progress * 100).ToString("F0") + "% (" + AssetBundleMan.i._downloadSize + ")";
                _TxtDownloadMsg.text = "※データダウンロードしています。\nWi-Fi接続でのダウンロードをお勧めします。";

            }

            _FillDownload.fillAmount = progress;
        }
        if (_FillDownloadPerFile.transform.parent.gameObject.activeInHierarchy)
        {
            _FillDownloadPerFile.fillAmount = WWWEx._totalProgress;
        }
    }

    /// <summary>
    /// Starts FadeMan's fade-out and fades the canvas group from 0 to 1 over 0.5 s, calling aOnDone
    /// only when that tween completes. Child sprites are made transparent and faded in over the
    /// same time.
    /// </summary>
    void ShowLoadingTipsSub(bool aReset, Action aOnDone = null)
    {
        _GoTips.SetActive(true);
        _CanvasGroupLoading.gameObject.SetActive(true);

        FadeMan.i.StartFadeOut();
        float alpha = 0;
        DOTween.To(() => alpha, n => { alpha = n; _CanvasGroupLoading.alpha = alpha; }, 1f, 0.5f)
            .OnComplete(() => { if (aOnDone != null) aOnDone(); });

        List<SpriteRenderer> srList = gameObject.GetComponentsInChildrenList<SpriteRenderer>();
        for (int i = 0; i < srList.Count; i++)
        {
            srList[i].color = Color.white.GetAlphaApplied(0);
            srList[i].DOFade(1, 0.5f);
        }
        gameObject.SetActive(true);
    }

    // ビュッフェを通るときに表示するローディング(立ち絵あり)
    public void ShowLongLoadingTips(bool aReset, Action aOnDone = null)
    {
        _TraLogo.SetLocalPositionY(_LogoYPosLong);
        _GoCharaArea.SetActive(true);
        _GoArrow.SetActive(true);

        ShowLoadingTipsSub(aReset, aOnDone);
    }
    // ビュッフェを通らないときに表示するローディング(立ち絵なし)
    public void ShowShortLoadingTips(bool aReset, Action aOnDone = null, bool aHideTips = false)
    {
        // Also hides FadeMan's logo and places the logo at the short position without the
        // character area or arrow.
        FadeMan.i._Logo.gameObject.SetActive(false);
        _TraLogo.SetLocalPositionY(_LogoYPosShort);
        _GoCharaArea.SetActive(false);
        _GoArrow.SetActive(false);
        ShowLoadingTipsSub(aReset, aOnDone);

        // Must run after ShowLoadingTipsSub, because that method sets _GoTips active.
        if (aHideTips) _GoTips.SetActive(false);
    }

    public void HideLoadingTips()
    {
        // One tween from 1 to 0 over 0.5 s drives both the canvas-group alpha and the color alpha
        // of every Spine skeleton, so they fade together.
        List<SkeletonAnimation> skList = gameObject.GetComponentsInChildrenList<SkeletonAnimation>();
        float alpha = 1;
        DOTween.To(() => alpha, n =>
        {
            alpha = n; _CanvasGroupLoading.alpha = alpha;
            for (int i = 0; i < skList.Count; i++)
            {
                Color color = skList[i].skeleton.GetColor();
                color = color.GetAlphaApplied(alpha);
                skList[i].skeleton.SetColor(color);
            }
        }, 0, 0.5f)
            .OnComplete(() => {
                // After the fade, FadeMan fades back in, objects carrying RemoveSpineOnDestroy are
                // destroyed first, and then the whole overlay is destroyed.
                FadeMan.i.StartFadeIn();

                RemoveSpineOnDestroy[] rsList = gameObject.GetComponentsInChildren<RemoveSpineOnDestroy>();
                for (int i = 0; i < rsList.Length; i++)
                {
                    DestroyImmediate(rsList[i].gameObject);
                }
                DestroyImmediate(gameObject);
            });

        // Sprite renderers fade out separately with DOFade over the same 0.5 s.
        List<SpriteRenderer> srList = gameObject.GetComponentsInChildrenList<SpriteRenderer>();
        for (int i = 0; i < srList.Count; i++) srList[i].DOFade(0, 0.5f);
    }
}
