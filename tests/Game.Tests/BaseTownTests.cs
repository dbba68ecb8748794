using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using FacilityType = Def.Enum.FacilityType;

namespace Game.Tests
{
    /// <summary>
    /// The town hub, opened from the start as Play does: facilities, upgrade, going to one.
    /// </summary>
    public sealed class BaseTownTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so each test starts its own fixture and
        /// Dispose tears it down.
        /// </summary>
        readonly GameFixture fx = new GameFixture();
        BaseTownScenePresenter town;
        Button[] facilities;

        public void Dispose()
        {
            fx.Dispose();
        }

        /// <summary>
        /// Reads a private instance field of the opened town by name; a wrong name makes GetField
        /// return null, and the call then throws NullReferenceException.
        /// </summary>
        T Field<T>(string aName)
        {
            return (T)typeof(BaseTownScenePresenter).GetField(aName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(town);
        }

        ulong ServerCoin { get { lock (fx.Server.Lock) { return fx.Server.State.FindUser(Player.Instance.uid).mny_coin; } } }

        /// <summary>
        /// The server keeps facility levels in an array indexed by the FacilityType value itself,
        /// while the scene's button array is offset by one (see Facility).
        /// </summary>
        int ServerLv(FacilityType aType)
        {
            lock (fx.Server.Lock)
            {
                return fx.Server.State.FindUser(Player.Instance.uid).facilities[(int)aType];
            }
        }

        /// <summary>
        /// A new player of that level and coin goes from the start to home, then to the town.
        /// </summary>
        void OpenTown(int aLv, ulong aCoin)
        {
            // Set before StartToHome so that the player created on the way in takes this level and
            // coin count.
            lock (fx.Server.Lock)
            {
                fx.Server.State.Template.user.lv = aLv;
                fx.Server.State.Template.user.mny_coin = aCoin;
            }
            GameFixture.StartToHome();

            SceneMan.Push("BaseTown");
            Assert.True(Host.RunUntil(() => BaseTownScenePresenter.Instance != null, 10f));
            town = BaseTownScenePresenter.Instance;
            facilities = Field<Button[]>("_BtnArr");
            // An OnClickButton on the shop button is taken as the sign that the town has finished
            // loading.
            Assert.True(Host.RunUntil(() => Facility(FacilityType.Shop).GetComponent<OnClickButton>() != null, 15f), "the town did not load");
            Host.Settle();
        }

        Button Facility(FacilityType aType)
        {
            // The button array has no slot for FacilityType value 0: the type with value n sits at
            // index n - 1.
            return facilities[(int)aType - 1];
        }

        void Tap(Button aButton)
        {
            Host.Click(aButton.gameObject);
            // One second of run time lets the scene react to the click before the next check.
            Host.RunFor(1f);
        }

        [Fact]
        public void Upgrade_RaisesTheLevel_TakesTheCoins_AndTheHeaderFollows()
        {
            // Level 10 with 50000 coins: Shop starts at level 1, its upgrade costs 4000, and after
            // it the panel must show level 2 and the next price of 9000.
            OpenTown(10, 50000);
            Assert.Equal("1", Facility(FacilityType.Shop).GetComponentInChildren<TownFacilityHeader>().GetComponentInChildren<Text>().text);

            // Client and server must agree before the upgrade, so the later checks of coin - 4000
            // on both sides compare like with like.
            ulong coin = Player.Instance.Coin.Value;
            Assert.Equal(coin, ServerCoin);

            Tap(Facility(FacilityType.Shop));
            Assert.True(Field<GameObject>("_UpgradePanel").activeSelf);
            Assert.Equal("4000", Field<Text>("_TxtRequiredGold").text);
            Button upgrade = Field<ButtonInstantiater>("_BtnUpgrade")._button;
            Assert.True(upgrade.enabled);

            Tap(upgrade);
            Host.Settle();
            Assert.Equal(2, ServerLv(FacilityType.Shop));
            Assert.Equal(coin - 4000, ServerCoin);
            Assert.Equal(coin - 4000, Player.Instance.Coin.Value);
            Assert.Equal(2, Player.Instance.Facilitys.Find(f => f.type == (int)FacilityType.Shop).lv);
            Assert.Equal("2", Field<Text>("_TxtCurLv").text);
            Assert.Equal("9000", Field<Text>("_TxtRequiredGold").text);

            // Going back to home checks that the shared header picks up the new coin count,
            // formatted by "N0" with the culture's group separators.
            town._onClickBack();
            Assert.True(Host.RunUntil(() => Home.Instance != null && SceneMan.i._currentSceneName == "HomeNew", 10f));
            Host.RunFor(1.5f);
            Assert.Equal((coin - 4000).ToString("N0"), CommonUIMan.i._Header.txtCoin.text);
        }

        [Fact]
        public void TooFewCoins_ShowsThePriceRed_AndSpendsNothing()
        {
            // Level 9 with 3000 coins is under the 4000 price, so the price turns red, the button
            // is disabled and a tap must change nothing on either side.
            OpenTown(9, 3000);
            ulong coin = Player.Instance.Coin.Value;
            Assert.True(coin < 4000);

            Tap(Facility(FacilityType.Shop));
            Assert.Equal("<color=red>4000</color>", Field<Text>("_TxtRequiredGold").text);
            Button upgrade = Field<ButtonInstantiater>("_BtnUpgrade")._button;
            // Button.Press checks IsActive, so with the component disabled the tap below must
            // leave the level and coins as they were.
            Assert.False(upgrade.enabled);
            Tap(upgrade);
            Host.Settle();
            Assert.Equal(1, ServerLv(FacilityType.Shop));
            Assert.Equal(coin, ServerCoin);
            Assert.Equal(coin, Player.Instance.Coin.Value);

            // The server refuses too: for want of coins, and below the next level's user level.
            string error = null;
            // Calls the API directly, bypassing the disabled button; each callback ends the wait
            // through done, and only the error callback records the message.
            fx.Await(done => GameApi.FacilityInvestment((int)FacilityType.Shop, _ => done(), e => { error = e; done(); }));
            Assert.Equal("コインが足りません", error);
            fx.Await(done => GameApi.FacilityInvestment((int)FacilityType.Garage, _ => done(), e => { error = e; done(); }));
            Assert.Equal("ユーザーレベルが足りません", error);
            // Neither refused call changes anything: Shop stays at 1, Garage at its starting 2,
            // and the coins are untouched.
            Assert.Equal(1, ServerLv(FacilityType.Shop));
            Assert.Equal(2, ServerLv(FacilityType.Garage));
            Assert.Equal(coin, ServerCoin);
        }

        [Fact]
        public void UnfinishedGarageAchievement_ShowsTheGarageBadge()
        {
            OpenTown(10, 50000);
            // The extra second lets the header finish updating before its private badge flag is
            // read.
            Host.RunFor(1f);
            TownFacilityHeader garage = Field<TownFacilityHeader>("facilityHeaderGarage");
            Assert.NotNull(garage);
            Assert.True((bool)typeof(TownFacilityHeader).GetField("isShowAchievementBadge", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(garage));
        }

        [Fact]
        public void Go_PushesTheFacilitysScene()
        {
            OpenTown(10, 50000);

            Tap(Facility(FacilityType.Shop));
            // _BtnGoTo sits on the panel that the facility tap opened; the test passes once
            // SceneMan's current scene name is Shop.
            Tap(Field<ButtonInstantiater>("_BtnGoTo")._button);
            Assert.True(Host.RunUntil(() => SceneMan.i._currentSceneName == "Shop", 10f), "the shop was not opened");
        }
    }
}
