/*
 * Exercises the shop scene against the server. OpenShop gives the new user a chosen coin balance,
 * opens the Shop scene and waits for its first goods cell, and the tests then tap the buy popup's
 * buttons by hierarchy path. Server results (coins, per-item purchase counts in shop_history,
 * presents) are read under fx.Server.Lock and compared with the client's coin. The first cell is
 * shop item 2, a pack with a purchase limit of 3 that costs 1000 each.
 */
using System;
using System.Linq;
using GameServerStandIn;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop: the goods of a tab, the purchase popup's count, price and holdings check,
    /// and the purchase that takes the price and sends the goods to the present box.
    /// </summary>
    public sealed class ShopTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        /// <summary>
        /// Server record of the logged-in player; read it only under fx.Server.Lock.
        /// </summary>
        User ServerUser { get { return fx.Server.State.FindUser(Player.Instance.uid); } }

        void OpenShop(ulong aCoin)
        {
            // The template is set before StartToHome, so the user created at login starts with
            // aCoin; the login bonus is added on top, turning 2000 into 2100.
            lock (fx.Server.Lock)
            {
                fx.Server.State.Template.user.mny_coin = aCoin;
            }
            GameFixture.StartToHome();
            SceneMan.Push("Shop");
            // Waits for the first instantiated goods cell, not just the scene name.
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Shop" && Host.Find("Shop/_scroller/Container/_itemCellView(Clone)") != null, GameFixture.MaxSeconds));
            Host.RunFor(1f);
        }

        /// <summary>
        /// Cells are the Container's children in list order; index 0 is the limited pack.
        /// </summary>
        static GameObject Cell(int aIndex)
        {
            return Host.Find("Shop/_scroller/Container").transform.GetChild(aIndex).gameObject;
        }

        /// <summary>
        /// Taps the object at that path, runs half a second, then settles Host so the popup
        /// reflects the tap before the next check.
        /// </summary>
        static void Tap(string aPath)
        {
            Host.Click(Host.Find(aPath));
            Host.RunFor(0.5f);
            Host.Settle();
        }

        [Fact]
        public void BuyTwoPacks_TakesThePrice_SendsTheGoodsToThePresentBox_AndCountsTheLimit()
        {
            OpenShop(50000);
            ulong coin = Player.Instance.Coin.Value;
            GameObject pack = Cell(0);
            Assert.Contains("鉄板パック", Host.Tree("Shop/_scroller"));

            Host.Click(pack.transform.Find("_btnBuy").gameObject);
            Host.RunFor(0.5f);
            // One tap on _btnP raises the count from 1 to 2, so the required amount shows 2 * 1000
            // = 2000.
            Tap("Shop/_popUpBuy/_btnP");
            Assert.Equal("2000", Host.Find("Shop/_popUpBuy/_txtReqNeceNum").GetComponent<Text>().text);
            Tap("Shop/_popUpBuy/_btnBuy");

            lock (fx.Server.Lock)
            {
                Assert.Equal(coin - 2000, ServerUser.mny_coin);
                // shop_history is keyed by shop item id; the pack is item 2, now bought twice.
                Assert.Equal(2, ServerUser.shop_history[2]);
                // The newest present holds the pack's goods: 200 coins and 10 of material 901001.
                Present present = ServerUser.presents.Last();
                Assert.Equal(200UL, present.mny_coin);
                Assert.Equal(10, present.material.Single(r => r.id == 901001).value);
            }
            Assert.Equal(coin - 2000, Player.Instance.Coin.Value);
            Assert.Contains("プレゼントボックスに送られます", Host.Tree());
            // A limit of 3 minus 2 bought leaves 1 of 3.
            Assert.Equal("1/3", pack.transform.Find("_txtLimitCount").GetComponent<Text>().text);
        }

        [Fact]
        public void Limits_AndHoldings()
        {
            // 2000 and the first day's login bonus of 100.
            OpenShop(2000);
            Assert.Equal(2100UL, Player.Instance.Coin.Value);

            // The slider stops at the purchases left; the server refuses more than the limit.
            Host.Click(Cell(0).transform.Find("_btnBuy").gameObject);
            Host.RunFor(0.5f);
            // Four taps would reach 5, but the count stops at the 3 purchases left.
            for (int i = 0; i < 4; i++)
            {
                Tap("Shop/_popUpBuy/_btnP");
            }
            Assert.Equal("3", Host.Find("Shop/_popUpBuy/_txtMin").GetComponent<Text>().text);
            // 3 * 1000 = 3000 is more than the 2100 held, so the popup shows the holdings message
            // and refuses the buy.
            Assert.Equal("所持数が足りないため、購入できません", Host.Find("Shop/_popUpBuy/_txtBuy").GetComponent<Text>().text);
            Tap("Shop/_popUpBuy/_btnBuy");
            lock (fx.Server.Lock)
            {
                // Nothing was taken and nothing was sent.
                Assert.Equal(2100UL, ServerUser.mny_coin);
                Assert.DoesNotContain(ServerUser.presents, p => p.msg == "鉄板パック");
            }

            string error = null;
            // 4 is over the limit of 3; the limit error is returned even though 4 would also be
            // unaffordable.
            fx.Await(done => GameApi.ShopBuy(2, 4, done, e => { error = e; done(); }));
            Assert.Equal("購入回数の上限を超えています", error);
            // 3 is within the limit but costs 3000 against the 2100 held.
            fx.Await(done => GameApi.ShopBuy(2, 3, done, e => { error = e; done(); }));
            Assert.Equal("コインが足りません", error);
            // 2 costs 2000, leaving 2100 - 2000 = 100, with two purchases counted.
            fx.Await(done => GameApi.ShopBuy(2, 2, done, e => { error = e; done(); }));
            lock (fx.Server.Lock)
            {
                Assert.Equal(100UL, ServerUser.mny_coin);
                Assert.Equal(2, ServerUser.shop_history[2]);
                // Adds coins directly on the server so that one more pack, the third, is
                // affordable.
                ServerUser.mny_coin += 1000;
            }

            // A pack bought up to its limit (limit_reset_type 4) is no longer listed.
            error = null;
            // error is reset because it still holds the coin error; null afterwards means this buy
            // succeeded.
            fx.Await(done => GameApi.ShopBuy(2, 1, done, e => { error = e; done(); }));
            Assert.Null(error);
            // Leaving for HomeNew and pushing Shop again rebuilds the goods list.
            SceneMan.Push("HomeNew");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "HomeNew", GameFixture.MaxSeconds));
            SceneMan.Push("Shop");
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Shop" && Host.Find("Shop/_scroller/Container/_itemCellView(Clone)") != null, GameFixture.MaxSeconds));
            Host.RunFor(1f);
            Assert.DoesNotContain("鉄板パック", Host.Tree("Shop/_scroller"));
            Assert.Contains("TP回復薬", Host.Tree("Shop/_scroller"));
        }
    }
}
