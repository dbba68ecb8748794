/*
 * Scene presenter for parts storage. After load, it clears every owned part's selection, then
 * opens the parts list popup in parts_list mode. It fills that popup with the parts that are
 * neither equipped nor in the bazaar. Back always pushes HomeNew.
 */
using System;
using DB;

public class PartsStorageScenePresenter : SceneBehaviour
{
    public override string _uiName
    {
        get
        {
            return "ストレージ";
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
            return SideMenuCategory.none;
        }
    }

    public override Action _onClickBack
    {
        get
        {
            return delegate
            {
                SceneMan.Push("HomeNew", null, true, true);
            };
        }
    }

    public override void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        base.OnLoaded(aArgument, aOnFadeInDone);

        foreach(var p in Player.Instance.Parts)
        {
            // Writing -1 to every part before the popup opens keeps selections from an earlier
            // visit out of this list.
            p._isSelected = -1;
        }

        SingletonBehaviour<PopUpMan>.i.ShowPartsList(PartsListPopupContents.Mode.parts_list, delegate (PartsListPopupContents popup_contents)
        {
            // The filter runs inside the popup callback and builds a new list from
            // Player.Instance.Parts each time.
            popup_contents.SetList(Player.Instance.Parts.FindAll(a => !a._isEquipped && !a.IsBazaar));
        });
    }
}
