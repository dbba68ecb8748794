using System;
using DB.Master;

/// <summary>
/// An event's screen: the event it was opened with (its id, or "eventId" among named arguments),
/// its m_event row and the period it is held.
/// </summary>
public class EventScenePresenterBase : SceneBehaviour
{
    protected int eventId;
    protected m_event eventMaster;
    protected DateTime eventAvailabledFrom;
    protected DateTime eventAvailabledTo;

    protected virtual Def.Enum.EventType _eventType { get { return Def.Enum.EventType.None; } }

    public override Action _onClickBack { get { return () => SceneMan.Pop(); } }

    public override void LoadPreparation(object aArgument)
    {
        base.LoadPreparation(aArgument);
        if (_lstArgument != null)
        {
            eventId = _lstArgument["eventId"].ToInt();
        }
        else
        {
            eventId = aArgument.ToInt();
        }
        eventMaster = MasterBase<m_event>.Find(x => x.id == eventId && x.type == (int)_eventType);
        eventAvailabledFrom = DateTime.Parse(eventMaster.availabled_from);
        eventAvailabledTo = DateTime.Parse(eventMaster.availabled_to);
    }
}
