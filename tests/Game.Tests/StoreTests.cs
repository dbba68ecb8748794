/*
 * Tests the item store popup and the exchange store reached from the header's stone button, with
 * every tap driven through Host. Line finds a goods row by its shown name, and TapButton answers
 * the top popup by a button's label. Coins, presents and shop_history are read on the server under
 * fx.Server.Lock.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The item and exchange stores: the item store buys a shop item with in-game coins; the
    /// exchange (billing) store lists its stone packs but grants nothing, as no payment is made.
    /// </summary>
    public sealed class StoreTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        GameServerStandIn.User ServerUser { get { return fx.Server.State.FindUser(Player.Instance.uid); } }

        static void Tap(GameObject aObject)
        {
            Host.Click(aObject);
            Host.RunFor(0.5f);
            Host.Settle();
        }

        /// <summary>
        /// First throws if no row shows that name, so the test fails at the tap.
        /// </summary>
        static ItemShopCellView Line(string aName)
        {
            var store = (PopUpItemShop)UnityEngine.Object.FindObjectOfType(typeof(PopUpItemShop));
            return store.GetComponentsInChildren<ItemShopCellView>().First(c => c._name.text == aName);
        }

        // The top popup's button with that label.
        static void TapButton(string aLabel)
        {
            // Only buttons with a Text child are matched; First throws if none has the label.
            PopUpBase pop = PopUpMan.i._popUpList.Last();
            Tap(pop.GetComponentsInChildren<Button>().First(b => b.GetComponentInChildren<Text>() != null && b.GetComponentInChildren<Text>().text == aLabel).gameObject);
        }

        [Fact]
        public void ItemStore_BuysAShopItem_WithCoins()
        {
            GameFixture.StartToHome();
            // ItemStore is pushed as a scene; the test waits for its PopUpItemShop to appear.
            SceneMan.Push("ItemStore");
            Assert.True(Host.RunUntil(() => UnityEngine.Object.FindObjectOfType(typeof(PopUpItemShop)) != null, GameFixture.MaxSeconds));
            Host.RunFor(1f);
            ulong coin = Player.Instance.Coin.Value;
            int presents;
            lock (fx.Server.Lock)
            {
                presents = ServerUser.presents.Count;
            }

            // The TP item costs 500 coins and goes to the present box, counted once as shop item
            // 1.
            Tap(Line("TP回復薬").btnbuy._button.gameObject);
            Assert.Contains("本当に購入しますか？", Host.Tree());
            TapButton("購入");
            Assert.Contains("購入致しました。", Host.Tree());
            lock (fx.Server.Lock)
            {
                Assert.Equal(coin - 500, ServerUser.mny_coin);
                Assert.Equal(presents + 1, ServerUser.presents.Count);
                Assert.Equal(1, ServerUser.shop_history[1]);
            }
            Assert.Equal(coin - 500, Player.Instance.Coin.Value);
        }

        [Fact]
        public void ExchangeStore_FromTheHeader_ListsStonePacks_AndGrantsNothingUnpaid()
        {
            GameFixture.StartToHome();
            Host.RunFor(1f);
            // The header's stone button opens the exchange store, checked through
            // ItemShopPopupContent.i.
            Tap(CommonUIMan.i._Header.btnBuyStone.gameObject);
            Host.RunFor(1f);
            Assert.NotNull(ItemShopPopupContent.i);
            // The stone count before the attempt; neither the client nor the server count may
            // change.
            ulong stone = Player.Instance.Stone.Value;

            Tap(Line("神光石 60個").btnbuy._button.gameObject);
            // The billing confirm popup opens, but no payment follows, so the stones stay as they
            // were.
            Assert.Contains("課金アイテム購入", Host.Tree());
            TapButton("購入");
            Host.RunFor(1f);
            Assert.Equal(stone, Player.Instance.Stone.Value);
            lock (fx.Server.Lock)
            {
                Assert.Equal(stone, ServerUser.mny_aura_stone);
            }
            Assert.DoesNotContain("購入致しました。", Host.Tree());
        }
    }
}
