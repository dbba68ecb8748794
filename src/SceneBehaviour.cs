using System;
using UnityEngine;

/// <summary>
/// What the common header shows for a scene.
/// </summary>
public enum HeaderMode
{
    none,
    common,
}

/// <summary>
/// Which side-menu entry a scene belongs to.
/// </summary>
public enum SideMenuCategory
{
    none,
    map,
    shop,
    exchange_store,
    quest,
    bazzar,
    database,
    gacha,
}

/// <summary>
/// The presenter on a scene's root. SceneMan calls LoadPreparation, waits until every load job
/// counted in _LoadJob is counted done in _LoadJobDone, then calls OnLoaded.
/// </summary>
public class SceneBehaviour : MonoBehaviour, ICommmonUIState
{
    public int _LoadJob;
    public int _LoadJobDone;

    /// <summary>
    /// The argument the scene was opened with.
    /// </summary>
    public object _argument;

    /// <summary>
    /// The argument as named values, when the scene was opened with them.
    /// </summary>
    public KeyValueList<string, object> _lstArgument { get { return _argument as KeyValueList<string, object>; } }

    public virtual string _uiName { get { return string.Empty; } }
    public virtual HeaderMode _headerMode { get { return HeaderMode.common; } }
    public virtual bool _showSideMenu { get { return false; } }
    public virtual SideMenuCategory _sideMenuCategory { get { return SideMenuCategory.none; } }

    /// <summary>
    /// What the back button does; null shows no back button.
    /// </summary>
    public virtual Action _onClickBack { get { return null; } }

    public virtual bool _isLoadPreparationDone { get { return _LoadJobDone >= _LoadJob; } }

    /// <summary>
    /// Normal, or an event's screens (the GvG lobby while an event runs).
    /// </summary>
    public enum UIType
    {
        Normal,
        Event,
    }

    public UIType _uiType = UIType.Normal;

    /// <summary>
    /// One more load job that LoadPreparation waits for (a part of the scene starting a request).
    /// </summary>
    public void Add_LaodJob()
    {
        _LoadJob++;
    }

    public void Add_LoadJobDone()
    {
        _LoadJobDone++;
    }

    readonly UniRx.ReactiveProperty<GvGStateType> _gvgState = new UniRx.ReactiveProperty<GvGStateType>(GvGStateType.None);

    /// <summary>
    /// The GvG lobby's state as its server last told it (None outside the lobby).
    /// </summary>
    public UniRx.ReactiveProperty<GvGStateType> GetState()
    {
        return _gvgState;
    }

    protected virtual void Awake()
    {
    }

    protected virtual void Start()
    {
    }

    protected virtual void OnDestroy()
    {
    }

    public virtual void LoadPreparation(object aArgument)
    {
    }

    /// <summary>
    /// Uncovers the loaded scene; aOnFadeInDone runs when it is uncovered.
    /// </summary>
    public virtual void OnLoaded(object aArgument, Action aOnFadeInDone = null)
    {
        FadeMan.i.StartFadeIn(aOnFadeInDone);
    }
}
