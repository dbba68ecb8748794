// Stand-in for the game's server: the realtime socket (/socket/websocket), a Phoenix-style channel socket. Each
// message is {"topic", "event", "payload", "ref"}; "phx_join" joins a topic (the token of the login names the user),
// "phx_leave" leaves it, "heartbeat" on "phoenix" is answered, and any other event on a joined topic goes to the
// handler of the topic's channel. Each gets a "phx_reply" of the same ref: {"status": "ok"|"error", "response"}.
// A channel handler may push an event to everyone on a topic (Broadcast).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStandIn
{
    public partial class GameServer
    {
        public const string SocketPath = "/socket/websocket";

        sealed class SocketClient
        {
            public WebSocket Socket;
            public ulong UserId;
            public readonly HashSet<string> Topics = new HashSet<string>();
            public readonly SemaphoreSlim SendLock = new SemaphoreSlim(1, 1);
        }

        // Login tokens of the socket -> user id.
        readonly Dictionary<string, ulong> _socketTokens = new Dictionary<string, ulong>();
        readonly List<SocketClient> _socketClients = new List<SocketClient>();
        // Topic prefix -> handler of the channel's events: (user, topic, event, payload) -> response; an ApiError is
        // answered as an error reply.
        readonly Dictionary<string, Func<User, string, string, JObject, Dictionary<string, object>>> _channels
            = new Dictionary<string, Func<User, string, string, JObject, Dictionary<string, object>>>();

        /// <summary>
        /// A new socket token for the user (given at login).
        /// </summary>
        string NewSocketToken(User u)
        {
            string token = Guid.NewGuid().ToString("N");
            _socketTokens[token] = u.uid;
            return token;
        }

        async Task ServeSocket(HttpListenerContext ctx)
        {
            ulong uid;
            bool known;
            lock (Lock)
            {
                known = _socketTokens.TryGetValue(ctx.Request.QueryString["token"] ?? string.Empty, out uid);
            }
            if (!ctx.Request.IsWebSocketRequest || !known)
            {
                Send(ctx, known ? 400 : 403, new byte[0], "text/plain");
                return;
            }
            var client = new SocketClient { UserId = uid };
            var buffer = new byte[8192];
            var message = new List<byte>();
            try
            {
                client.Socket = (await ctx.AcceptWebSocketAsync(null)).WebSocket;
                lock (Lock)
                {
                    _socketClients.Add(client);
                }
                while (client.Socket.State == WebSocketState.Open)
                {
                    var r = await client.Socket.ReceiveAsync(new ArraySegment<byte>(buffer), CancellationToken.None);
                    if (r.MessageType == WebSocketMessageType.Close)
                    {
                        await client.Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None);
                        break;
                    }
                    message.AddRange(new ArraySegment<byte>(buffer, 0, r.Count));
                    if (!r.EndOfMessage)
                    {
                        continue;
                    }
                    string text = Encoding.UTF8.GetString(message.ToArray());
                    message.Clear();
                    List<KeyValuePair<SocketClient, byte[]>> outgoing;
                    lock (Lock)
                    {
                        outgoing = Receive(client, JObject.Parse(text));
                    }
                    foreach (var o in outgoing)
                    {
                        await SendSocket(o.Key, o.Value);
                    }
                }
            }
            catch (Exception)
            {
                // The client went away.
            }
            lock (Lock)
            {
                _socketClients.Remove(client);
            }
        }

        // The reply to the message, then the pushes its handler asked for: what to send to whom.
        List<KeyValuePair<SocketClient, byte[]>> Receive(SocketClient client, JObject msg)
        {
            string topic = Str(msg["topic"]);
            string ev = Str(msg["event"]);
            object msgRef = msg["ref"] == null ? null : ((JValue)msg["ref"]).Value;
            var payload = msg["payload"] as JObject ?? new JObject();
            string status = "ok";
            Dictionary<string, object> response;
            _broadcasts.Clear();
            try
            {
                response = Dispatch(client, topic, ev, payload);
            }
            catch (ApiError e)
            {
                status = "error";
                response = new Dictionary<string, object> { { "code", e.Code }, { "msg", e.Message } };
                _broadcasts.Clear();
            }
            var outgoing = new List<KeyValuePair<SocketClient, byte[]>>
            {
                SocketMessage(client, topic, "phx_reply", new Dictionary<string, object> { { "status", status }, { "response", response } }, msgRef),
            };
            foreach (var b in _broadcasts)
            {
                foreach (var c in _socketClients.Where(c => c.Topics.Contains(b.Key)))
                {
                    outgoing.Add(SocketMessage(c, b.Key, b.Value.Key, b.Value.Value, null));
                }
            }
            _broadcasts.Clear();
            return outgoing;
        }

        Dictionary<string, object> Dispatch(SocketClient client, string topic, string ev, JObject payload)
        {
            if (topic == "phoenix" && ev == "heartbeat")
            {
                return Answer();
            }
            var channel = _channels.Where(kv => topic.StartsWith(kv.Key)).Select(kv => kv.Value).FirstOrDefault();
            if (channel == null)
            {
                throw new ApiError(404, "unmatched topic " + topic);
            }
            if (ev == "phx_join")
            {
                client.Topics.Add(topic);
                return Answer();
            }
            if (!client.Topics.Contains(topic))
            {
                throw new ApiError(403, "not joined " + topic);
            }
            if (ev == "phx_leave")
            {
                client.Topics.Remove(topic);
                return Answer();
            }
            var user = State.FindUser(client.UserId);
            if (user == null)
            {
                throw new ApiError(401, "unknown user " + client.UserId);
            }
            return channel(user, topic, ev, payload);
        }

        // Pushes a handler asked for, sent to the topic's clients after the reply: topic -> (event, payload).
        readonly List<KeyValuePair<string, KeyValuePair<string, object>>> _broadcasts = new List<KeyValuePair<string, KeyValuePair<string, object>>>();

        /// <summary>
        /// Pushes an event to everyone on the topic (after the reply to the message being handled).
        /// </summary>
        void Broadcast(string topic, string ev, object payload)
        {
            _broadcasts.Add(new KeyValuePair<string, KeyValuePair<string, object>>(topic, new KeyValuePair<string, object>(ev, payload)));
        }

        static KeyValuePair<SocketClient, byte[]> SocketMessage(SocketClient client, string topic, string ev, object payload, object msgRef)
        {
            return new KeyValuePair<SocketClient, byte[]>(client, Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(new Dictionary<string, object>
            {
                { "topic", topic }, { "event", ev }, { "payload", payload }, { "ref", msgRef },
            })));
        }

        static async Task SendSocket(SocketClient client, byte[] bytes)
        {
            await client.SendLock.WaitAsync();
            try
            {
                await client.Socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, true, CancellationToken.None);
            }
            catch (Exception)
            {
                // The client went away.
            }
            finally
            {
                client.SendLock.Release();
            }
        }
    }
}
