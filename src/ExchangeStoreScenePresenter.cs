/*
 * Scene presenter for the exchange store. It fixes the title, common header and side menu on the
 * exchange_store category, and opens the exchange store popup once the scene has loaded. The Back
 * action chooses its target from the scene argument. Awake publishes the live instance through a
 * static field.
 */
using DB;
using System;
using UnityEngine;

public class ExchangeStoreScenePresenter : SceneBehaviour
{
    public static ExchangeStoreScenePresenter i;

    public override string _uiName
    {
        get
        {
            return "エクスチェンジストア";
        }
    }

    public override HeaderMode _headerMode
    {
        get
        {
            return HeaderMode.common;
        }
    }

    public override bool _showSideMenu
    {
        get
        {
            return true;
        }
    }

    public override SideMenuCategory _sideMenuCategory
    {
        get
        {
            return SideMenuCategory.exchange_store;
        }
    }

    public override Action _onClickBack
    {
        get
        {
            return delegate
            {
                // With any argument, Back pops the scene stack; with no argument, it pushes
                // HomeNew instead.
                if (_argument != null)
                {
                    GachaSceneAgumentContainer aArgument = new GachaSceneAgumentContainer();
                    aArgument.mIsSceneReLoad = false;

                    // The argument must be a string here, or the cast throws InvalidCastException.
                    string text = (string)_argument;
                    // Only this marker passes a container with mIsSceneReLoad false to the scene
                    // popped back to; any other string pops with null.
                    if (text == "from_gacha_draw_again")
                    {
                        SceneMan.Pop(true, true, aArgument, false);
                    }
                    else
                    {
                        SceneMan.Pop(true, true, null, false);
                    }
                }
                else
                {
                    SceneMan.Push("HomeNew", null, true, true);
                }

            };
        }
    }


    protected override void Awake()
    {
        base.Awake();

        // Each new instance's Awake overwrites the static reference, so it points at the latest
        // one.
        i = this;
    }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);
        SingletonBehaviour<PopUpMan>.i.ShowExchangeStore();
    }
}
