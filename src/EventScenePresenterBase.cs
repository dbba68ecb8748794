using System;
using DB.Master;

/// <summary>
/// The home of one event: the event id it was opened with (else the running event of its type),
/// the event's master row and its period.
/// </summary>
public class EventScenePresenterBase : SceneBehaviour
{
    public int eventId;
    protected m_event eventMaster;
    protected DateTime eventAvailabledFrom;
    protected DateTime eventAvailabledTo;

    protected virtual Def.Enum.EventType _eventType { get { return Def.Enum.EventType.None; } }

    public override void LoadPreparation(object aArgument)
    {
        base.LoadPreparation(aArgument);
        int id;
        if (aArgument is int)
        {
            eventId = (int)aArgument;
        }
        else if (aArgument != null && int.TryParse(aArgument.ToString(), out id))
        {
            eventId = id;
        }
        else
        {
            DateTime now = GameApiBase.NowServerTimeDateTime;
            m_event running = MasterBase<m_event>.GetAll().Find(x => x.type == (int)_eventType && DateTime.Parse(x.availabled_from) <= now && now <= DateTime.Parse(x.availabled_to));
            eventId = running != null ? running.id : 0;
        }
        eventMaster = MasterBase<m_event>.Instance.ById(eventId);
        eventAvailabledFrom = DateTime.Parse(eventMaster.availabled_from);
        eventAvailabledTo = DateTime.Parse(eventMaster.availabled_to);
    }
}
