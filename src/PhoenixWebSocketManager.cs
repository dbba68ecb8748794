using System;
using System.Collections.Generic;
using BestHTTP.WebSocket;
using MiniJSON;
using UniRx;

/// <summary>
/// A client of a Phoenix channel socket: one websocket carrying messages of
/// {"topic", "event", "payload", "ref"}. The socket's open, messages, errors and close come out as
/// streams (on the frame loop); joining a channel and every push are messages with a fresh ref.
/// </summary>
public class PhoenixWebSocketManager : IDisposable
{
    WebSocket _webSocket;
    int _ref;

    readonly Subject<WebSocket> _onOpen = new Subject<WebSocket>();
    readonly Subject<Tuple<WebSocket, string>> _onMessage = new Subject<Tuple<WebSocket, string>>();
    readonly Subject<Tuple<WebSocket, Exception>> _onError = new Subject<Tuple<WebSocket, Exception>>();
    readonly Subject<Tuple<WebSocket, ushort, string>> _onClose = new Subject<Tuple<WebSocket, ushort, string>>();

    public bool IsOpen { get { return _webSocket != null && _webSocket.IsOpen; } }

    public IObservable<WebSocket> OnWebSocketOpenAsObservable() { return _onOpen; }
    /// <summary>Each message as the socket that got it and its JSON text.</summary>
    public IObservable<Tuple<WebSocket, string>> OnMessageReceiveAsObservable() { return _onMessage; }
    public IObservable<Tuple<WebSocket, Exception>> OnErrorWebSocketAsObservable() { return _onError; }
    public IObservable<Tuple<WebSocket, ushort, string>> OnCloseWebSocketAsObservable() { return _onClose; }

    /// <summary>
    /// Opens the socket at url (ws:// or wss://, with its query such as the login token).
    /// </summary>
    public void Connect(string url)
    {
        _webSocket = new WebSocket(new Uri(url));
        _webSocket.OnOpen = ws => _onOpen.OnNext(ws);
        _webSocket.OnMessage = (ws, msg) => _onMessage.OnNext(Tuple.Create(ws, msg));
        _webSocket.OnError = (ws, e) => _onError.OnNext(Tuple.Create(ws, e));
        _webSocket.OnClosed = (ws, code, msg) => _onClose.OnNext(Tuple.Create(ws, code, msg));
        _webSocket.Open();
    }

    /// <summary>
    /// The ref of the next message: 1, 2, 3, … for this socket.
    /// </summary>
    public string makeRef()
    {
        _ref++;
        return _ref.ToString();
    }

    /// <summary>
    /// Joins a channel (phx_join) as the user, with the user's guild (0 for none). Returns the
    /// join's ref; its phx_reply carries the same ref.
    /// </summary>
    public string JoinChannel(string topic, ulong userId, ulong guildId)
    {
        var payload = new Dictionary<string, object> { { "user_id", userId }, { "guild_id", guildId } };
        return Push(topic, "phx_join", payload);
    }

    /// <summary>
    /// Sends a message on a channel; returns its ref.
    /// </summary>
    public string Push(string topic, string eventName, Dictionary<string, object> payload)
    {
        string msgRef = makeRef();
        SendMessage(Json.Serialize(new Dictionary<string, object>
        {
            { "topic", topic }, { "event", eventName }, { "payload", payload }, { "ref", msgRef },
        }));
        return msgRef;
    }

    /// <summary>
    /// Sends a message already in the socket's JSON form.
    /// </summary>
    public void SendMessage(string message)
    {
        if (_webSocket != null)
        {
            _webSocket.Send(message);
        }
    }

    /// <summary>
    /// Closes the socket and ends the streams.
    /// </summary>
    public void Dispose()
    {
        if (_webSocket != null)
        {
            _webSocket.Close();
            _webSocket = null;
        }
        _onOpen.OnCompleted();
        _onMessage.OnCompleted();
        _onError.OnCompleted();
        _onClose.OnCompleted();
    }
}
