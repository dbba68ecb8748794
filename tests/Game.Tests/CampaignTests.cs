using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The campaign list: its tabs list the gachas, the events and the packs on sale with
    /// their countdowns and states; a pack is on sale for a term after the player's registration.
    /// </summary>
    public sealed class CampaignTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        static string Row()
        {
            return Host.Tree("CampaignList/_scroller");
        }

        [Fact]
        public void CampaignList_ShowsEachTabsRows_AndAPackOnlyWithinItsTerm()
        {
            GameFixture.StartToHome();
            SceneMan.Push("CampaignList", CampaignScenePresenter.TabState.EVENT);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "CampaignList" && Host.Find("CampaignList/_scroller/Container/_cellView(Clone)") != null, GameFixture.MaxSeconds));
            Host.RunFor(1.5f);
            var campaign = (CampaignScenePresenter)UnityEngine.Object.FindObjectOfType(typeof(CampaignScenePresenter));

            Assert.Contains("\"イベント\"", Row());
            Assert.Contains("\"絶賛開催中！\"", Row());
            Assert.Contains("\"2099年12月24日\"", Row());

            Host.Click(Host.Find("CampaignList/_btnTab[0]"));
            Host.RunFor(1.5f);
            Assert.Contains("\"ガチャ\"", Row());

            Host.Click(Host.Find("CampaignList/_btnTab[2]"));
            Host.RunFor(1.5f);
            Assert.Contains("\"お得なパック\"", Row());
            Assert.True(Row().Contains("\"絶賛販売中！\""), Row());
            Assert.Contains("購入可能回数： <color=#ff0000>1</color> 回", Row());
            // Seven days from the registration a moment ago.
            Assert.Matches("残り：(6日23時|7日0時)", Row());

            // Registered eight days ago, the seven-day pack is no longer offered.
            Player.Instance.Registered -= 8 * 86400;
            campaign.UpdateChargesItemInfo(null, true, true);
            Host.RunFor(1.5f);
            Host.Settle();
            Assert.Equal(0, campaign.GetNumberOfCells(null));
            Assert.DoesNotContain("お得なパック", Row());
        }
    }
}
