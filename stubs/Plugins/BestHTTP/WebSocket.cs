// Stand-in for BestHTTP's WebSocket (BestHTTP plug-in), written from the game's callers (PhoenixWebSocketManager, Bot):
// a client websocket over System.Net.WebSockets.ClientWebSocket. Connecting, sending and receiving run on worker
// tasks; what they bring (open, each text message, close, error) reaches the callbacks only on the frame loop, from
// a hook in UnityEngine.Host.FrameHooks, in arrival order. As HTTP is, a socket's work is waited for between frames:
// a connect started in one frame, and the answer to a message sent in one frame (the server's messages until it has
// been quiet for a moment), are there at the next. Host.ServerUrl redirects ws(s) URLs as it does http(s) ones.
// Host.OnReset aborts every socket.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

namespace BestHTTP
{
    public sealed class HTTPResponse
    {
        public int StatusCode { get; internal set; }
        public string Message { get; internal set; }
    }

    /// <summary>The opening handshake; Response is set when the server answered it with an HTTP status.</summary>
    public sealed class HTTPRequest
    {
        internal Uri Uri { get; set; }
        public HTTPResponse Response { get; internal set; }
    }
}

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, UInt16 code, string message);
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);

    public sealed class WebSocket
    {
        // How long the frame loop waits, in real time, for a connect or the first answer to a message, and the quiet
        // time after the server's last message that ends the wait (a server's second message in a row on one
        // connection can wait some 40 ms for the first one's acknowledgement).
        const int WaitMilliseconds = 5000;
        const int QuietMilliseconds = 100;

        static readonly List<WebSocket> sockets = new List<WebSocket>();
        static readonly Action hook = DeliverAll;
        static bool resetHooked;

        readonly ClientWebSocket _client = new ClientWebSocket();
        readonly CancellationTokenSource _abort = new CancellationTokenSource();
        readonly ConcurrentQueue<Action> _events = new ConcurrentQueue<Action>();
        readonly SemaphoreSlim _sendLock = new SemaphoreSlim(1, 1);
        Task _connect;
        volatile bool _open;
        volatile bool _closed;
        // Sends made since the last message received, and when the last message came (Stopwatch ticks).
        int _unanswered;
        long _lastReceived;

        public OnWebSocketOpenDelegate OnOpen;
        public OnWebSocketMessageDelegate OnMessage;
        public OnWebSocketClosedDelegate OnClosed;
        public OnWebSocketErrorDelegate OnError;

        public HTTPRequest InternalRequest { get; private set; }

        public bool IsOpen { get { return _open && !_closed; } }

        public WebSocket(Uri uri)
        {
            InternalRequest = new HTTPRequest { Uri = Rewrite(uri) };
            _client.Options.CollectHttpResponseDetails = true;
        }

        static Uri Rewrite(Uri u)
        {
            string server = Host.ServerUrl;
            if (string.IsNullOrEmpty(server) || (u.Scheme != "ws" && u.Scheme != "wss")) return u;
            var s = new Uri(server);
            return new UriBuilder(u) { Scheme = s.Scheme == Uri.UriSchemeHttps ? "wss" : "ws", Host = s.Host, Port = s.Port }.Uri;
        }

        public void Open()
        {
            if (_connect != null) return;
            if (!Host.FrameHooks.Contains(hook)) Host.FrameHooks.Add(hook);
            if (!resetHooked)
            {
                resetHooked = true;
                Host.OnReset += () =>
                {
                    lock (sockets)
                    {
                        foreach (WebSocket w in sockets) w.Abort();
                        sockets.Clear();
                    }
                };
            }
            lock (sockets) sockets.Add(this);
            _connect = Task.Run(Run);
        }

        async Task Run()
        {
            try
            {
                await _client.ConnectAsync(InternalRequest.Uri, _abort.Token);
                _open = true;
                _events.Enqueue(() => OnOpen?.Invoke(this));
            }
            catch (Exception e)
            {
                int status = (int)_client.HttpStatusCode;
                if (status != 0 && status != 101) InternalRequest.Response = new HTTPResponse { StatusCode = status, Message = e.Message };
                Fail(e);
                return;
            }
            var buffer = new byte[8192];
            var message = new List<byte>();
            try
            {
                while (_client.State == WebSocketState.Open)
                {
                    WebSocketReceiveResult r = await _client.ReceiveAsync(new ArraySegment<byte>(buffer), _abort.Token);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        ushort code = (ushort)(r.CloseStatus ?? WebSocketCloseStatus.NormalClosure);
                        string reason = r.CloseStatusDescription ?? string.Empty;
                        try { await _client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None); }
                        catch (Exception) { }
                        Closed(code, reason);
                        return;
                    }
                    for (int i = 0; i < r.Count; i++) message.Add(buffer[i]);
                    if (!r.EndOfMessage) continue;
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.Clear();
                    _events.Enqueue(() => OnMessage?.Invoke(this, text));
                    Interlocked.Exchange(ref _lastReceived, Stopwatch.GetTimestamp());
                    Interlocked.Exchange(ref _unanswered, 0);
                }
            }
            catch (Exception e)
            {
                if (!_closed) Fail(e);
            }
        }

        void Fail(Exception e)
        {
            if (_closed) return;
            _closed = true;
            _events.Enqueue(() => OnError?.Invoke(this, e));
        }

        void Closed(ushort code, string reason)
        {
            if (_closed) return;
            _closed = true;
            _events.Enqueue(() => OnClosed?.Invoke(this, code, reason));
        }

        public void Send(string message)
        {
            if (!IsOpen) return;
            Interlocked.Increment(ref _unanswered);
            byte[] bytes = Encoding.UTF8.GetBytes(message);
            Task.Run(async () =>
            {
                await _sendLock.WaitAsync();
                try { await _client.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, _abort.Token); }
                catch (Exception e) { Fail(e); }
                finally { _sendLock.Release(); }
            });
        }

        /// <summary>Closes the socket; OnClosed follows on the frame loop.</summary>
        public void Close()
        {
            if (_connect == null || _closed) return;
            _open = false;
            Task.Run(async () =>
            {
                await _sendLock.WaitAsync();
                try { await _client.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, _abort.Token); }
                catch (Exception) { Closed((ushort)WebSocketCloseStatus.NormalClosure, string.Empty); }
                finally { _sendLock.Release(); }
            });
        }

        void Abort()
        {
            _closed = true;
            _abort.Cancel();
            _client.Abort();
        }

        // True while the frame loop should wait for this socket: connecting, or a message sent and the server not yet
        // quiet after answering it.
        bool Busy(long now)
        {
            if (_closed) return false;
            if (!_open) return !_connect.IsCompleted;
            if (Volatile.Read(ref _unanswered) > 0) return true;
            long last = Interlocked.Read(ref _lastReceived);
            return last != 0 && (now - last) * 1000 / Stopwatch.Frequency < QuietMilliseconds;
        }

        static void DeliverAll()
        {
            WebSocket[] all;
            lock (sockets) all = sockets.ToArray();
            var wait = Stopwatch.StartNew();
            while (wait.ElapsedMilliseconds < WaitMilliseconds && Array.Exists(all, w => w.Busy(Stopwatch.GetTimestamp())))
            {
                Thread.Sleep(1);
            }
            foreach (WebSocket w in all)
            {
                // Nothing sent is waited for again once the wait has run out.
                Interlocked.Exchange(ref w._unanswered, 0);
                Interlocked.Exchange(ref w._lastReceived, 0);
                while (w._events.TryDequeue(out Action a))
                {
                    try { a(); }
                    catch (Exception e) { UnityEngine.Debug.LogException(e); }
                }
                if (w._closed && w._events.IsEmpty)
                {
                    lock (sockets) sockets.Remove(w);
                }
            }
        }
    }
}
