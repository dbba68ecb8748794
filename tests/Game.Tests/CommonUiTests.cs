/*
 * Tests drive the shared UI inside a GameFixture: a confirmation popup is shown through PopUpMan
 * and its buttons clicked, a CommonUIMan made from its prefab is handed scenes with and without a
 * header and follows the player's coin, and a UISysTUserRoot gets child widgets whose Text follows
 * the user it is given. The constructor creates the manager components that PopUpMan.i and the
 * other managers need before any test body runs. Dispose clears the player before disposing the
 * fixture. Host runs frames between steps so that popups and the header update before each
 * assertion.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The common UI: popups through PopUpMan, the header under CommonUIMan, UISys binders.
    /// </summary>
    public sealed class CommonUiTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new class instance for each test, so every test gets its own fixture and
        /// its own manager object.
        /// </summary>
        readonly GameFixture fx = new GameFixture();

        /// <summary>
        /// Its _headerMode of none is the case where SetSceneUI must leave the header inactive.
        /// </summary>
        class SceneWithoutHeader : SceneBehaviour
        {
            public override HeaderMode _headerMode { get { return HeaderMode.none; } }
        }

        /// <summary>
        /// Keeps the base header mode, which the header test expects to show the header and the
        /// coin.
        /// </summary>
        class SceneWithHeader : SceneBehaviour
        {
        }

        public CommonUiTests()
        {
            // The object is not kept in a field; the tests reach its components through their
            // static accessors such as PopUpMan.i.
            new GameObject("Manager", typeof(SoundMan), typeof(FadeMan), typeof(CameraMan), typeof(PopUpMan));
        }

        public void Dispose()
        {
            // The header test sets the player's uid and coin, so the player is cleared here before
            // the fixture goes.
            Player.Instance.Clear();
            fx.Dispose();
        }

        static GameObject ButtonOf(CommonPopUp aPop, PopUpBase.PopUpButtonType aType)
        {
            // Takes the first entry of the popup's button list whose type matches, and returns the
            // GameObject that Host.Click needs.
            return aPop._addButtonList.Find(b => b._buttonType == aType)._button.gameObject;
        }

        [Fact]
        public void ConfirmationPopup_NoAndYes_RunTheirCallbacks_AndClose()
        {
            string clicked = null;
            CommonPopUp pop = PopUpMan.i.ShowConfirmationPopup("確認", "削除しますか？", "はい", p => { clicked = "yes"; p.Close(); }, "いいえ", p => { clicked = "no"; p.Close(); });
            // The click comes only once the popup reports the opend state, waiting up to five
            // seconds of run time.
            Assert.True(Host.RunUntil(() => pop._Stat == PopUpBase.Stat.opend, 5f));

            Host.Click(ButtonOf(pop, PopUpBase.PopUpButtonType.No));
            Assert.Equal("no", clicked);
            Assert.True(Host.RunUntil(() => PopUpMan.i._popUpList.Count == 0, 5f));
            // Unity's overloaded == makes a destroyed component equal null, so this shows that
            // closing destroyed the popup.
            Assert.True(pop == null);

            // Reset so that the "yes" asserted below can only come from this second popup.
            clicked = null;
            pop = PopUpMan.i.ShowConfirmationPopup("確認", "削除しますか？", "はい", p => { clicked = "yes"; p.Close(); }, "いいえ", p => { clicked = "no"; p.Close(); });
            Assert.True(Host.RunUntil(() => pop._Stat == PopUpBase.Stat.opend, 5f));
            Host.Click(ButtonOf(pop, PopUpBase.PopUpButtonType.Yes));
            Assert.Equal("yes", clicked);
            Assert.True(Host.RunUntil(() => PopUpMan.i._popUpList.Count == 0, 5f));
        }

        [Fact]
        public void Header_ShownBySceneUI_FollowsThePlayersCoin()
        {
            // A new CommonUIMan from the prefab, so the header state does not depend on any
            // earlier scene.
            var ui = Object.Instantiate(Resources.Load<GameObject>("Prefab/CommonUIMan")).GetComponent<CommonUIMan>();
            ui.SetSceneUI(new GameObject("Title").AddComponent<SceneWithoutHeader>());
            Assert.False(ui._Header.gameObject.activeSelf);

            Player.Instance.uid = 1;
            Player.Instance.Coin.Value = 100;
            ui.SetSceneUI(new GameObject("Home").AddComponent<SceneWithHeader>());
            Host.RunFor(1.5f);
            Assert.Equal("100", ui._Header.txtCoin.text);

            Player.Instance.Coin.Value = 2500;
            Host.RunFor(1.5f);
            // Formatting 2500 with N0 under the current culture, for example "2,500" in en-US,
            // keeps the check independent of the machine's culture.
            Assert.Equal(2500.ToString("N0"), ui._Header.txtCoin.text);
        }

        [Fact]
        public void UISysTUserRoot_PushesItsUserToItsWidgets()
        {
            var root = new GameObject("Profile").AddComponent<UISysTUserRoot>();
            Text name = Widget<UISysTUserName>(root);
            Text lv = Widget<UISysTUserLv>(root);
            Text guild = Widget<UISysTUserGuildName>(root);

            var user = new TUser { Name = "ミナ" };
            user.Lv.Value = 12;
            // No frames run between this assignment and the asserts, so setting _data updates the
            // child widgets at once.
            root._data = user;

            Assert.Equal("ミナ", name.text);
            Assert.Equal("12", lv.text);
            Assert.Equal("未所属", guild.text);

            user.Guild = new GameApi.TGuildDetail { name = "鉄の旅団" };
            // The user is assigned again after its guild changes; the new guild name is checked
            // only after this second assignment.
            root._data = user;
            Assert.Equal("鉄の旅団", guild.text);
        }

        static Text Widget<T>(UISysTUserRoot aRoot) where T : UISysTUserBase
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(aRoot.transform);
            // The Text is added before T, so it already exists when the widget component is
            // attached; the Text is returned for the test to read.
            Text text = go.AddComponent<Text>();
            go.AddComponent<T>();
            return text;
        }
    }
}
