using System;
using UnityEngine;

/// <summary>
/// A message on the Phoenix socket as JsonUtility reads and writes it: topic, event, payload, ref.
/// </summary>
[Serializable]
public class PhoenixMessage<T>
{
    public string topic;
    public string @event;
    public T payload;
    public string @ref;

    public PhoenixMessage()
    {
    }

    public PhoenixMessage(string aTopic, string aEvent, T aPayload, string aRef)
    {
        topic = aTopic;
        @event = aEvent;
        payload = aPayload;
        @ref = aRef;
    }

    public string ToJsonString()
    {
        return JsonUtility.ToJson(this);
    }
}

/// <summary>
/// A received payload: the event's body as a JSON string in "data".
/// </summary>
[Serializable]
public class ResponsePayloadBase
{
    public string data;
}
