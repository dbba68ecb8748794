/*
 * Records which event's UI layout the lobby uses; NONE stands for the normal layout, which
 * SetNormalUI restores.
 */
using UnityEngine;

/// <summary>
/// GvGロビーのUI配置: イベント中はイベント用、それ以外は通常の配置.
/// </summary>
public class GvGLobby_AnchorPosSetter : MonoBehaviour
{
    public EventBase.EventName _eventName = EventBase.EventName.NONE;

    public void SetEventUI(EventBase.EventName aEventName)
    {
        _eventName = aEventName;
    }

    public void SetNormalUI()
    {
        _eventName = EventBase.EventName.NONE;
    }
}
