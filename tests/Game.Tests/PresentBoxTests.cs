/*
 * One test opens the present box from home. It checks the count label, the rows and the first
 * row's reward. It then receives the selected present and finally all the rest. After each receive
 * it compares the server's present count, the player's coins and the new characters.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The present box: its rows show each present's rewards; the selected ones or all of
    /// them are received into the player's holdings and leave the box.
    /// </summary>
    public sealed class PresentBoxTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        /// <summary>
        /// The server's present count for the player, read under its lock.
        /// </summary>
        int ServerPresents { get { lock (fx.Server.Lock) { return fx.Server.State.FindUser(Player.Instance.uid).presents.Count; } } }

        /// <summary>
        /// Each tap runs half a second, then Settle, so the request and the redraw finish before
        /// checking.
        /// </summary>
        static void Tap(GameObject aObject)
        {
            Host.Click(aObject);
            Host.RunFor(0.5f);
            Host.Settle();
        }

        [Fact]
        public void ReceiveTheSelectedPresent_ThenAll()
        {
            GameFixture.StartToHome();
            int count = ServerPresents;
            ulong coin = Player.Instance.Coin.Value;
            int charas = Player.Instance.Charas.Count;

            PopUpMan.i.ShowPresentBox();
            Host.RunFor(0.5f);
            Host.Settle();
            var box = (PresentBoxPopUpContent)UnityEngine.Object.FindObjectOfType(typeof(PresentBoxPopUpContent));
            Text total = box.transform.Find("_txtCount").GetComponent<Text>();
            Assert.Equal("全" + count + "件", total.text);
            // Rows without NodeObjInfo are not counted as presents.
            Assert.Equal(count, box.GetComponentsInChildren<PresentNode>().Count(n => n.NodeObjInfo != null));
            PresentNode first = box.GetComponentsInChildren<PresentNode>().First(n => n.NodeObjInfo != null);
            Assert.Equal("はじめてのコイン", first.txtTitle.text);
            Assert.Contains("x1000", Host.Tree("Manager/CommonPopUpMedium(Clone)"));

            Tap(first.toggleSelect.gameObject);
            Tap(box.transform.Find("_btnReceive").gameObject);
            Assert.Equal(count - 1, ServerPresents);
            // The first present pays exactly 1000 coins.
            Assert.Equal(coin + 1000, Player.Instance.Coin.Value);
            Assert.Equal("全" + (count - 1) + "件", total.text);

            Tap(box.transform.Find("_btnReceiveAll").gameObject);
            Assert.Equal(0, ServerPresents);
            Assert.Equal("全0件", total.text);
            // Only characters added after the start are searched, so 1003 must arrive from the
            // receive-all.
            Assert.Contains(Player.Instance.Charas.Skip(charas), c => c.Id == 1003);
        }
    }
}
