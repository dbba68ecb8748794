using System;
using System.Collections.Generic;
using MiniJSON;
using UniRx;

/// <summary>
/// The bazaar's market client: one channel of the realtime socket (PhoenixWebSocketManager) per
/// market topic. Sell, Buy and Cancel are pushes on the joined topic; their replies come out as the
/// On…Done / On…Error streams, a socket or channel failure as OnError, and the server's "reload"
/// (the market changed) as OnReload. Pushes made before the join is answered wait for it.
/// </summary>
public class BazaarPhoenixMgr
{
    public const string TOPIC_PARTS = "bazaar:parts";

    static BazaarPhoenixMgr _instance;
    public static BazaarPhoenixMgr Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new BazaarPhoenixMgr();
            }
            return _instance;
        }
    }

    public Subject<Unit> OnSellDone = new Subject<Unit>();
    public Subject<string> OnSellError = new Subject<string>();
    public Subject<Unit> OnBuyDone = new Subject<Unit>();
    public Subject<string> OnBuyError = new Subject<string>();
    public Subject<Unit> OnCancelDone = new Subject<Unit>();
    public Subject<string> OnError = new Subject<string>();
    public Subject<Unit> OnReload = new Subject<Unit>();

    PhoenixWebSocketManager _socket;
    CompositeDisposable _disposables;
    string _topic;
    bool _joined;
    // Refs of the pushes waiting for their reply -> the event pushed.
    readonly Dictionary<string, string> _pending = new Dictionary<string, string>();
    // Pushes made before the join's reply: event and payload.
    readonly List<KeyValuePair<string, Dictionary<string, object>>> _queue = new List<KeyValuePair<string, Dictionary<string, object>>>();

    /// <summary>
    /// Connects to the realtime socket, when not connected, and joins the topic.
    /// </summary>
    public void Open(string topic)
    {
        if (_socket != null && _topic == topic)
        {
            return;
        }
        SelfClose();
        _topic = topic;
        _disposables = new CompositeDisposable();
        _socket = new PhoenixWebSocketManager();
        _socket.OnWebSocketOpenAsObservable().Subscribe(_ =>
        {
            _pending[_socket.JoinChannel(_topic, GameApiBase.RegisterUserId, Player.Instance.guild_uid)] = "phx_join";
        }).AddTo(_disposables);
        _socket.OnMessageReceiveAsObservable().Subscribe(x => OnMessage(x.Item2)).AddTo(_disposables);
        _socket.OnErrorWebSocketAsObservable().Subscribe(x =>
        {
            SelfClose();
            OnError.OnNext("通信エラーが発生しました");
        }).AddTo(_disposables);
        _socket.OnCloseWebSocketAsObservable().Subscribe(x =>
        {
            SelfClose();
        }).AddTo(_disposables);
        string host = GameApiBase.ApiHost.Replace("https://", "wss://").Replace("http://", "ws://");
        _socket.Connect(host + "/socket/websocket?token=" + GameApiBase.SocketLoginToken);
    }

    /// <summary>
    /// Leaves the market and closes the socket.
    /// </summary>
    public void SelfClose()
    {
        if (_disposables != null)
        {
            _disposables.Dispose();
            _disposables = null;
        }
        if (_socket != null)
        {
            _socket.Dispose();
            _socket = null;
        }
        _topic = null;
        _joined = false;
        _pending.Clear();
        _queue.Clear();
    }

    /// <summary>
    /// Lists the player's part at the price.
    /// </summary>
    public void Sell(ulong parts_uid, int price)
    {
        Push("sell", new Dictionary<string, object> { { "parts_uid", parts_uid }, { "price", price } });
    }

    /// <summary>
    /// Buys a listing; use_aura_stone 1 pays what the coins lack with stones.
    /// </summary>
    public void Buy(ulong bazaar_uid, int use_aura_stone)
    {
        Push("buy", new Dictionary<string, object> { { "bazaar_uid", bazaar_uid }, { "use_aura_stone", use_aura_stone } });
    }

    /// <summary>
    /// Takes the player's listing back.
    /// </summary>
    public void Cancel(ulong bazaar_uid)
    {
        Push("cancel", new Dictionary<string, object> { { "bazaar_uid", bazaar_uid } });
    }

    void Push(string ev, Dictionary<string, object> payload)
    {
        if (_socket == null)
        {
            OnError.OnNext("通信エラーが発生しました");
            return;
        }
        if (!_joined)
        {
            _queue.Add(new KeyValuePair<string, Dictionary<string, object>>(ev, payload));
            return;
        }
        _pending[_socket.Push(_topic, ev, payload)] = ev;
    }

    void OnMessage(string text)
    {
        var msg = Json.Deserialize(text) as Dictionary<string, object>;
        if (msg == null || !_topic.Equals(msg["topic"]))
        {
            return;
        }
        string ev = msg["event"] as string;
        if (ev == "reload")
        {
            OnReload.OnNext(Unit.Default);
            return;
        }
        if (ev == "phx_error")
        {
            OnError.OnNext("通信エラーが発生しました");
            return;
        }
        string msgRef = msg["ref"] == null ? null : msg["ref"].ToString();
        string pushed;
        if (ev != "phx_reply" || msgRef == null || !_pending.TryGetValue(msgRef, out pushed))
        {
            return;
        }
        _pending.Remove(msgRef);
        var payload = (Dictionary<string, object>)msg["payload"];
        var response = payload["response"] as Dictionary<string, object> ?? new Dictionary<string, object>();
        bool ok = "ok".Equals(payload["status"]);
        string error = response.ContainsKey("msg") ? response["msg"].ToString() : string.Empty;
        switch (pushed)
        {
            case "phx_join":
                if (!ok)
                {
                    OnError.OnNext(error);
                    return;
                }
                _joined = true;
                var queued = new List<KeyValuePair<string, Dictionary<string, object>>>(_queue);
                _queue.Clear();
                foreach (var q in queued)
                {
                    Push(q.Key, q.Value);
                }
                break;
            case "sell":
                if (ok) OnSellDone.OnNext(Unit.Default); else OnSellError.OnNext(error);
                break;
            case "buy":
                if (ok)
                {
                    GameApi.UpdateStatus(response);
                    GameApi.AddPart(response, null);
                    OnBuyDone.OnNext(Unit.Default);
                }
                else
                {
                    OnBuyError.OnNext(error);
                }
                break;
            case "cancel":
                if (ok) OnCancelDone.OnNext(Unit.Default); else OnError.OnNext(error);
                break;
        }
    }
}
