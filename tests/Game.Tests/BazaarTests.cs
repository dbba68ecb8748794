using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json.Linq;
using UniRx;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The parts bazaar, scene "Bazaar": the market list, selling, buying and cancelling over
    /// the realtime socket, and the market's rules.
    /// </summary>
    public sealed class BazaarTests : IDisposable
    {
        const ulong Other = 900000000102;
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        /// <summary>
        /// Returns the server's live user object; the lock covers only the lookup, so fields read
        /// from it afterwards are read outside the lock.
        /// </summary>
        GameServerStandIn.User ServerUser(ulong aUid)
        {
            lock (fx.Server.Lock)
            {
                return fx.Server.State.FindUser(aUid);
            }
        }

        void OpenBazaar()
        {
            GameFixture.StartToHome();
            SceneMan.Push("Bazaar");
            // The page label turning non-empty is taken as the sign that the market list has
            // loaded.
            Assert.True(Host.RunUntil(() => BazaarScenePresenter.Instance != null && Host.Find("Bazaar/txtPage").GetComponent<Text>().text != string.Empty, GameFixture.MaxSeconds), "the bazaar did not load");
            Host.Settle();
        }

        static void Tap(GameObject aGo)
        {
            Host.Click(aGo);
            Host.RunFor(0.5f);
            Host.Settle();
        }

        // The button of that label on the top popup.
        static GameObject PopUpButton(string aLabel)
        {
            // The topmost popup is the last non-null entry; First throws if no button under it has
            // a Text child with exactly that label.
            PopUpBase top = PopUpMan.i._popUpList.Last(p => p != null);
            return top.GetComponentsInChildren<Button>().First(b => b.GetComponentsInChildren<Text>().Any(t => t.text == aLabel)).gameObject;
        }

        static string PopUpBody()
        {
            PopUpBase top = PopUpMan.i._popUpList.Last(p => p != null);
            return top.GetComponentsInChildren<Text>().First(t => t.gameObject.name == "txt_body").text;
        }

        static List<BazaarOpenCellView> Rows(string aPath)
        {
            return Host.Find(aPath).GetComponentsInChildren<BazaarOpenCellView>().ToList();
        }

        static GameObject BuyButton(BazaarOpenCellView aRow)
        {
            return aRow.GetComponentsInChildren<Button>().First(b => b.gameObject.name == "btnBuy").gameObject;
        }

        // Lists the player's first sellable part from the sell screen at its base price + aUp.
        TParts Sell(int aUp)
        {
            // Row 0 of the sell scroller is the part that gets listed, and its btnBuy-named button
            // opens the price popup.
            BazaarOpenCellView row = Rows("Bazaar/m_partsScroller/Container")[0];
            var part = (TParts)row.NodeObjInfo;
            Tap(BuyButton(row));
            var content = PopUpMan.i._popUpList.Last().GetComponentInChildren<BazaarCoinSettingContents>();
            GameObject up = content.GetComponentsInChildren<Button>().First(b => b.gameObject.name == "btnUp").gameObject;
            // Each tap on btnUp raises the price by one coin: in the first test, two taps on a
            // base price of 200 list the part at 202.
            for (int i = 0; i < aUp; i++)
            {
                Tap(up);
            }
            // The sell Button is found through its grandparent's name, btnSell, because it sits
            // two levels below the object with that name.
            Tap(content.GetComponentsInChildren<Button>().First(b => b.transform.parent.parent.name == "btnSell").gameObject);
            return part;
        }

        // Another user's socket, joined to the parts market.
        PhoenixWebSocketManager OtherClient(List<JObject> aReceived)
        {
            // Logs the second user in over HTTP at the fixture's base URL and takes socket_token
            // from the JSON answer for the socket URL; .Result blocks until the answer arrives.
            using var http = new HttpClient();
            string answer = http.PostAsync(fx.Server.BaseUrl + "/api/user/login", new StringContent("{\"user_id\":" + Other + "}", Encoding.UTF8, "application/json")).Result.Content.ReadAsStringAsync().Result;
            var socket = new PhoenixWebSocketManager();
            // Joins only once the socket is open; the wait below takes the first message received
            // as the join's answer, so received holds it at index 0.
            socket.OnWebSocketOpenAsObservable().Subscribe(_ => socket.JoinChannel(BazaarPhoenixMgr.TOPIC_PARTS, Other, 0));
            socket.OnMessageReceiveAsObservable().Subscribe(x => aReceived.Add(JObject.Parse(x.Item2)));
            socket.Connect("ws://127.0.0.1/socket/websocket?token=" + JObject.Parse(answer)["socket_token"]);
            Assert.True(Host.RunUntil(() => aReceived.Count == 1, GameFixture.MaxSeconds), "the other user did not join");
            return socket;
        }

        [Fact]
        public void PartListedByOneUser_IsBoughtByAnother_AndACancelReturnsIt()
        {
            OpenBazaar();
            ulong me = Player.Instance.uid;
            Assert.Equal("出品可能数：3", Host.Find("Bazaar/txtMyBazaarCountLimit").GetComponent<Text>().text);
            // The market list starts with two listings from others.
            Assert.Equal(2, Rows("Bazaar/goViewport/Container").Count);

            // Sell at 200 + 2: the part leaves the seller for the market.
            TParts sold = Sell(2);
            Assert.Equal("出品しました。", PopUpBody());
            Tap(PopUpButton("OK"));
            Assert.DoesNotContain(ServerUser(me).parts, p => p.uid == sold.uId);
            GameServerStandIn.Listing listing;
            lock (fx.Server.Lock)
            {
                listing = fx.Server.State.Bazaar.Single(l => l.user_id == me);
            }
            // A base price of 200 plus two taps gives 202.
            Assert.Equal(202, listing.price);
            Assert.True(sold.IsBazaar);
            Assert.Equal("出品数：1", Host.Find("Bazaar/txtMyBazaarCount").GetComponent<Text>().text);
            Assert.DoesNotContain(Rows("Bazaar/m_partsScroller/Container"), r => ((TParts)r.NodeObjInfo).uId == sold.uId);

            // The other user buys it: the price from them, the price less the fee (202 / 10) to the
            // seller, the part to the buyer; the seller's screen reloads.
            var received = new List<JObject>();
            PhoenixWebSocketManager other = OtherClient(received);
            // Coins are read just before the buy so the deltas below hold: the buyer pays 202 and
            // the seller gets 202 - 20, where 20 is the integer 202 / 10.
            ulong myCoin = ServerUser(me).mny_coin, otherCoin = ServerUser(Other).mny_coin;
            // A raw Phoenix frame on the parts topic; ref "2" tags the reply, so the wait below
            // can pick it out from the reload broadcast.
            other.SendMessage("{\"topic\":\"bazaar:parts\",\"event\":\"buy\",\"payload\":{\"bazaar_uid\":" + listing.uid + ",\"use_aura_stone\":0},\"ref\":\"2\"}");
            Assert.True(Host.RunUntil(() => received.Any(m => (string)m["ref"] == "2"), GameFixture.MaxSeconds));
            Host.Settle();
            Assert.Equal("ok", (string)received.First(m => (string)m["ref"] == "2")["payload"]["status"]);
            Assert.Contains(received, m => (string)m["event"] == "reload");
            Assert.Equal(otherCoin - 202, ServerUser(Other).mny_coin);
            Assert.Equal(myCoin + 202 - 20, ServerUser(me).mny_coin);
            Assert.Contains(ServerUser(Other).parts, p => p.uid == sold.uId);
            Assert.Equal("出品数：0", Host.Find("Bazaar/txtMyBazaarCount").GetComponent<Text>().text);
            // Disposing the second socket before the next sells stops its messages from adding to
            // received.
            other.Dispose();

            // Sell two more, then cancel one from the player's listings (both listed): the part comes back.
            TParts second = Sell(0);
            Tap(PopUpButton("OK"));
            Sell(0);
            Tap(PopUpButton("OK"));
            // Once listed, the second part is gone from the player's server parts until the cancel
            // below returns it.
            Assert.DoesNotContain(ServerUser(me).parts, p => p.uid == second.uId);
            Tap(Host.Find("Bazaar/btnMyList/_Prefab(Clone)"));
            BazaarOpenCellView[] rows = PopUpMan.i._popUpList.Last().GetComponentsInChildren<BazaarOpenCellView>();
            // Both base-price sells are live, two listings, within the limit of 3 shown at the
            // start.
            Assert.Equal(2, rows.Length);
            BazaarOpenCellView mine = rows.Single(r => ((TParts)r.NodeObjInfo).uId == second.uId);
            Tap(BuyButton(mine));
            Tap(PopUpButton("キャンセルする"));
            Assert.Equal("キャンセルしました。", PopUpBody());
            Assert.Contains(ServerUser(me).parts, p => p.uid == second.uId);
            lock (fx.Server.Lock)
            {
                // After the cancel, exactly one of the player's listings remains on the server.
                Assert.Single(fx.Server.State.Bazaar, l => l.user_id == me);
            }
            Assert.False(Player.Instance.Parts.Find(p => p.uId == second.uId).IsBazaar);
        }

        /// <summary>
        /// Reads a private instance field on the object's runtime type; private fields declared on
        /// a base class are not found this way.
        /// </summary>
        static T Field<T>(object aObj, string aName)
        {
            return (T)aObj.GetType().GetField(aName, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(aObj);
        }

        [Fact]
        public void SellPrice_StaysBetweenBasePriceAndCap_WithItsFee()
        {
            OpenBazaar();
            Tap(BuyButton(Rows("Bazaar/m_partsScroller/Container")[0]));
            var content = PopUpMan.i._popUpList.Last().GetComponentInChildren<BazaarCoinSettingContents>();
            Text price = Field<Text>(content, "txtPrice"), fee = Field<Text>(content, "txtPriceCharge");
            Assert.Equal("200", price.text);
            Assert.Equal("20", fee.text);

            // Not below the part's base price.
            Tap(Field<Button>(content, "btnDown").gameObject);
            Assert.Equal("200", price.text);

            // Held, the price climbs faster and faster, up to the cap; the fee is a tenth.
            GameObject up = Field<Button>(content, "btnUp").gameObject;
            // Pointer down and pointer up are sent by hand instead of through Host.Click, so the
            // button stays held while run time passes.
            var data = new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left };
            ExecuteEvents.ExecuteHierarchy(up, data, ExecuteEvents.pointerDownHandler);
            Host.RunFor(3f);
            int climbing = int.Parse(price.text.Replace(",", ""));
            // After three held seconds the price must lie between 300 and 2000; the comma is
            // stripped because the text groups digits from 1,000 up.
            Assert.InRange(climbing, 300, 2000);
            // Forty more seconds let the climb reach the cap of 999,999, whose fee shows as
            // 99,999, that is 999999 / 10 rounded down.
            Host.RunFor(40f);
            ExecuteEvents.ExecuteHierarchy(up, data, ExecuteEvents.pointerUpHandler);
            Host.RunFor(1f);
            Assert.Equal("999,999", price.text);
            Assert.Equal("99,999", fee.text);
        }

        [Fact]
        public void TooFewCoins_AreRefused_OrToppedUpWithStones()
        {
            // Set before the player is created, so the new player starts with 1000 stones to cover
            // the shortage below.
            lock (fx.Server.Lock)
            {
                fx.Server.State.Template.user.mny_aura_stone = 1000;
            }
            OpenBazaar();
            ulong me = Player.Instance.uid;
            ulong coin = ServerUser(me).mny_coin, stone = ServerUser(me).mny_aura_stone;
            // The listing priced 80000 costs more than the player's coins, as the next assert
            // checks.
            BazaarOpenCellView dear = Rows("Bazaar/goViewport/Container").First(r => ((TParts)r.NodeObjInfo).BazaarPrice == 80000);
            var listing = (TParts)dear.NodeObjInfo;
            Assert.True(coin < 80000);

            // Paid in coins only, the server refuses.
            string error = null;
            // Calling the manager directly skips the screen's stone offer, so the bare coin
            // shortage reaches OnBuyError.
            BazaarPhoenixMgr.Instance.OnBuyError.Subscribe(e => error = e);
            BazaarPhoenixMgr.Instance.Buy(listing.BazaarUid, 0);
            Assert.True(Host.RunUntil(() => error != null, GameFixture.MaxSeconds));
            Assert.Equal("コインが足りません", error);
            Assert.Equal(coin, ServerUser(me).mny_coin);

            // Through the screen: the shortage is offered in stones, (shortage / 100) + 1 of them.
            ulong need = (80000 - coin) / 100 + 1;
            // For example, with 50000 coins the shortage is 30000, so 30000 / 100 + 1 = 301 stones
            // are offered; they bring 30100 coins and leave 100 after the 80000 price.
            Tap(BuyButton(dear));
            Tap(PopUpButton("はい"));
            Assert.Contains(need + "神光石", PopUpBody());
            Tap(PopUpButton("はい"));
            Assert.Equal("購入完了しました。", PopUpBody());
            Assert.Equal(stone - need, ServerUser(me).mny_aura_stone);
            // Each stone counts as 100 coins, so the server and the client must both end at coin +
            // need * 100 - 80000.
            Assert.Equal(coin + need * 100 - 80000, ServerUser(me).mny_coin);
            Assert.Equal(coin + need * 100 - 80000, Player.Instance.Coin.Value);
            Assert.Contains(Player.Instance.Parts, p => p.uId == listing.uId);

            // A second buy in the same visit shows its result once, not once per earlier buy.
            Tap(PopUpButton("OK"));
            // The listing priced 500 is the second buy of the visit.
            Tap(BuyButton(Rows("Bazaar/goViewport/Container").Single(r => ((TParts)r.NodeObjInfo).BazaarPrice == 500)));
            Tap(PopUpButton("はい"));
            Tap(PopUpButton("はい"));
            // p && ... uses Unity's implicit bool conversion on the popup, which is false for null
            // or destroyed entries.
            Assert.Single(PopUpMan.i._popUpList, p => p && p.GetComponentsInChildren<Text>().Any(t => t.text == "購入完了しました。"));
        }
    }
}
