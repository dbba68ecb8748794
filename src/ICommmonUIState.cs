using System;

/// <summary>
/// What the common UI (header, side menu, back button) shows for a scene or a popup laid over it.
/// </summary>
public interface ICommmonUIState
{
    string _uiName { get; }
    HeaderMode _headerMode { get; }
    bool _showSideMenu { get; }
    SideMenuCategory _sideMenuCategory { get; }
    Action _onClickBack { get; }
}
