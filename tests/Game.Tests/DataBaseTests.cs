using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The picture book, scene "DataBase": what the player owns against the master, by tab,
    /// battle style and rarity row.
    /// </summary>
    public sealed class DataBaseTests : IDisposable
    {
        readonly GameFixture fx = new GameFixture();

        public void Dispose()
        {
            fx.Dispose();
        }

        [Fact]
        public void PictureBook_CountsWhatThePlayerOwns_ByTabStyleAndRarity()
        {
            // A new player without the template's rarity-4 crew (Mira).
            lock (fx.Server.Lock)
            {
                fx.Server.State.Template.user.charas.RemoveAll(c => c.id == 1004);
            }
            GameFixture.StartToHome();
            SceneMan.Push("DataBase");
            Assert.True(Host.RunUntil(() => Host.Find("DataBase/txtPossesionCount") != null
                && Host.Find("DataBase/txtPossesionCount").GetComponent<Text>().text != string.Empty, GameFixture.MaxSeconds), "the picture book did not load");
            Host.RunFor(0.5f);

            Text count = Host.Find("DataBase/txtPossesionCount").GetComponent<Text>();
            Assert.Equal("3 / 4", count.text);
            // Rows from rarity 5 down to 1: owned / total of each.
            var rows = Host.Find("DataBase/goViewport/Container").GetComponentsInChildren<DataBaseCellView>();
            Assert.Equal(new[] { "0 / 0", "0 / 1", "1 / 1", "1 / 1", "1 / 1" },
                rows.Select(r => r.GetComponentsInChildren<Text>().First(t => t.gameObject.name == "txtCount").text));
            Assert.Contains("No.1003", Host.Tree("DataBase/goViewport"));

            // Battle style 2 (type button 3): Bell is owned, Mira is not.
            Host.Click(Host.Find("DataBase/lstTypeButton[3]"));
            Host.RunFor(0.5f);
            Assert.Equal("1 / 2", count.text);

            // The gear tab keeps its own filter (all): the main gear 104 of the two gears.
            Host.Click(Host.Find("DataBase/lstTabButton[1]"));
            Host.RunFor(0.5f);
            Assert.Equal("1 / 2", count.text);
            Host.Click(Host.Find("DataBase/lstTypeButton[2]"));
            Host.RunFor(0.5f);
            Assert.Equal("1 / 1", count.text);

            // Tapping an owned entry opens its detail.
            var owned = Host.Find("DataBase/goViewport/Container").GetComponentsInChildren<DataBaseDataContent>()
                .First(d => d.GetComponentsInChildren<Text>().Any(t => t.text == "No.0104"));
            Host.Click(owned.GetComponentsInChildren<Button>().First(b => b.gameObject.name == "btnDetail").gameObject);
            Host.RunFor(0.5f);
            Assert.Single(PopUpMan.i._popUpList);
        }
    }
}
