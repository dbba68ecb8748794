/*
 * Shows one banner sprite per page of a single-view scroller. Init takes the banner record and its
 * sprite from the argument, wires swipes to the scroller's previous and next pages, and on a tap
 * either opens the record's web view URL or pushes the campaign list scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using DB.Master;

// シングルビュースクローラーでバナーを回すビュー
public class BannerCellView : SingleViewScrollerCellView
{
    [SerializeField]
    private Image _imgBanner;
    private SingleViewScroller _scroller;
    private KeyValuePair<m_banner, Sprite> _bannerData;

    public override void Init(SingleViewScroller aScroller, int aIndex, object aArgument)
    {
        base.Init(aScroller, aIndex, aArgument);

        // The argument must be a boxed KeyValuePair<m_banner, Sprite>; any other value makes this
        // cast throw.
        _bannerData = (KeyValuePair<m_banner, Sprite>)aArgument;
        _scroller = aScroller;
        _imgBanner.sprite = _bannerData.Value;

        // 左右スワイプして見れるように
        _onSwipeRight = _scroller.MovePrevious;
        _onSwipeLeft = _scroller.MoveNext;

        _onSwipeClick = () => {
            if (OnClickButton.CheckMiniLoadingAndFadeBlock()) {
                return;
            }
            // バナー種類(1:画像、2:WEBView)
            if (_bannerData.Key.banner_type == 2) {
                var url = _bannerData.Key.webview_url;
                WebViewManager.Show(url, () => { });
            }
            else {
                SceneMan.Push("CampaignList", (CampaignScenePresenter.TabState)_bannerData.Key.tab_type, pushOld: true, async: true);
            }
        };
    }

}
