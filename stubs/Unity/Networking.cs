// Stand-in for UnityEngine.Networking (UnityWebRequest, its handlers, UnityWebRequestAsyncOperation) and WWW
// (Unity engine), written from their callers. Requests are real HTTP (HttpClient) on a worker task; the
// outcome is applied on the frame loop at the start of a Host.Step, so callers only see a request complete between
// frames: a request sent in one frame is complete at the start of the next (Step waits for it). Host.ServerUrl, when set, replaces the scheme, host and port of every http(s) URL.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine.Networking;

namespace UnityEngine
{
    internal static class WebRequests
    {
        internal sealed class Job
        {
            public Uri uri;
            public string method;
            public List<KeyValuePair<string, string>> headers;
            public byte[] body;
            public string contentType;
            public int timeout;
            public readonly CancellationTokenSource abort = new CancellationTokenSource();
            public volatile bool finished;
            public volatile bool aborted;
            public long code;
            public string reason;
            public Dictionary<string, string> responseHeaders;
            public byte[] data;
            public string error;
            public UnityWebRequest.Result result;
            public Action<Job> apply;
            public int generation;
            public Task task;
        }

        // A request sent during frame N is applied at the start of frame N+1: Step waits for it (at most this long,
        // in real time; a request still running then stays pending and is looked at again next frame).
        const int WaitMilliseconds = 30000;

        static readonly List<Job> jobs = new List<Job>();
        static int generation;
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            AutomaticDecompression = DecompressionMethods.All,
            UseCookies = false,
            AllowAutoRedirect = true
        }) { Timeout = Timeout.InfiniteTimeSpan };

        internal static int Count { get { lock (jobs) return jobs.Count; } }

        internal static void Clear()
        {
            lock (jobs)
            {
                foreach (Job j in jobs) j.abort.Cancel();
                jobs.Clear();
                generation++;
            }
        }

        internal static Uri Rewrite(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri u)) return null;
            string server = Host.ServerUrl;
            if (string.IsNullOrEmpty(server) || (u.Scheme != Uri.UriSchemeHttp && u.Scheme != Uri.UriSchemeHttps)) return u;
            var s = new Uri(server);
            return new UriBuilder(u) { Scheme = s.Scheme, Host = s.Host, Port = s.Port }.Uri;
        }

        internal static void Start(Job j)
        {
            lock (jobs)
            {
                j.generation = generation;
                jobs.Add(j);
            }
            j.task = Task.Run(() => Run(j));
        }

        static async Task Run(Job j)
        {
            try
            {
                if (j.uri == null)
                {
                    j.result = UnityWebRequest.Result.ConnectionError;
                    j.error = "Cannot resolve destination host";
                }
                else if (j.uri.IsFile)
                {
                    if (File.Exists(j.uri.LocalPath))
                    {
                        j.data = await File.ReadAllBytesAsync(j.uri.LocalPath, j.abort.Token);
                        j.code = 200;
                        j.result = UnityWebRequest.Result.Success;
                    }
                    else
                    {
                        j.result = UnityWebRequest.Result.ConnectionError;
                        j.error = "Cannot connect to destination host";
                    }
                }
                else
                {
                    using var cts = j.timeout > 0 ? new CancellationTokenSource(TimeSpan.FromSeconds(j.timeout)) : new CancellationTokenSource();
                    using var linked = CancellationTokenSource.CreateLinkedTokenSource(cts.Token, j.abort.Token);
                    using var req = new HttpRequestMessage(new HttpMethod(j.method), j.uri);
                    if (j.body != null)
                    {
                        req.Content = new ByteArrayContent(j.body);
                        if (!string.IsNullOrEmpty(j.contentType)) req.Content.Headers.TryAddWithoutValidation("Content-Type", j.contentType);
                    }
                    foreach (KeyValuePair<string, string> h in j.headers)
                    {
                        if (req.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                        if (req.Content == null) continue;
                        req.Content.Headers.Remove(h.Key);
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using HttpResponseMessage resp = await client.SendAsync(req, linked.Token);
                    j.data = await resp.Content.ReadAsByteArrayAsync(linked.Token);
                    j.code = (long)resp.StatusCode;
                    j.reason = resp.ReasonPhrase;
                    var hs = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in resp.Headers) hs[h.Key] = string.Join(", ", h.Value);
                    foreach (var h in resp.Content.Headers) hs[h.Key] = string.Join(", ", h.Value);
                    j.responseHeaders = hs;
                    if (j.code >= 400)
                    {
                        j.result = UnityWebRequest.Result.ProtocolError;
                        j.error = "HTTP/1.1 " + j.code + " " + (j.reason ?? "");
                    }
                    else j.result = UnityWebRequest.Result.Success;
                }
            }
            catch (OperationCanceledException)
            {
                j.result = UnityWebRequest.Result.ConnectionError;
                j.error = j.aborted ? "Request aborted" : "Request timeout";
            }
            catch (HttpRequestException e)
            {
                j.result = UnityWebRequest.Result.ConnectionError;
                j.error = e.InnerException is System.Net.Sockets.SocketException se && se.SocketErrorCode == System.Net.Sockets.SocketError.HostNotFound
                    ? "Cannot resolve destination host" : "Cannot connect to destination host";
            }
            catch (Exception e)
            {
                j.result = UnityWebRequest.Result.ConnectionError;
                j.error = e.Message;
            }
            j.finished = true;
        }

        // On the frame loop, at the start of a frame.
        internal static void ApplyFinished()
        {
            var done = new List<Job>();
            var running = new List<Task>();
            lock (jobs) foreach (Job j in jobs) running.Add(j.task);
            if (running.Count > 0)
            {
                try { Task.WaitAll(running.ToArray(), WaitMilliseconds); }
                catch (AggregateException) { }
            }
            lock (jobs)
            {
                foreach (Job j in jobs) if (j.finished) done.Add(j);
                foreach (Job j in done) jobs.Remove(j);
            }
            foreach (Job j in done)
                if (j.generation == generation) Engine.Guard(() => j.apply(j));
        }
    }

    public static partial class Host
    {
        public static int PendingRequests { get { return WebRequests.Count; } }
        static partial void ResetNetworking() { WebRequests.Clear(); }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;
        AssetBundle m_AssetBundle;

        public WWW(string url) { m_Request = UnityWebRequest.Get(url); m_Request.SendWebRequest(); }

        public static string EscapeURL(string s) { return UnityWebRequest.EscapeURL(s); }
        public static string EscapeURL(string s, Encoding e) { return UnityWebRequest.EscapeURL(s, e); }
        public static string UnEscapeURL(string s) { return UnityWebRequest.UnEscapeURL(s); }
        public static string UnEscapeURL(string s, Encoding e) { return UnityWebRequest.UnEscapeURL(s, e); }

        public override bool keepWaiting { get { return !m_Request.isDone; } }
        public bool isDone { get { return m_Request.isDone; } }
        public string url { get { return m_Request.url; } }
        public float progress { get { float p = m_Request.downloadProgress; return p < 0f ? 0f : p; } }
        public float uploadProgress { get { float p = m_Request.uploadProgress; return p < 0f ? 0f : p; } }
        public string error
        {
            get
            {
                if (!m_Request.isDone) return null;
                if (m_Request.isNetworkError) return m_Request.error;
                if (m_Request.responseCode >= 400) return m_Request.responseCode + " " + (m_Request.ReasonPhrase ?? "");
                return null;
            }
        }
        public byte[] bytes
        {
            get
            {
                if (!m_Request.isDone || m_Request.isNetworkError) return new byte[0];
                return m_Request.downloadHandler?.data ?? new byte[0];
            }
        }
        public string text
        {
            get
            {
                if (!m_Request.isDone || m_Request.isNetworkError) return "";
                return m_Request.downloadHandler?.text ?? "";
            }
        }
        public AssetBundle assetBundle
        {
            get
            {
                if (m_AssetBundle == null && m_Request.isDone && !m_Request.isNetworkError) m_AssetBundle = AssetBundle.LoadFromMemory(bytes);
                return m_AssetBundle;
            }
        }
        public void Dispose() { m_Request.Dispose(); }
    }
}

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] m_Data;
        public byte[] data { get { return m_Data; } }
        public string contentType { get; set; }
        public float progress { get; internal set; }
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        internal bool m_Done;
        internal string m_Error;
        internal string m_ContentType;

        public bool isDone { get { return m_Done; } }
        public string error { get { return m_Error; } }
        public byte[] data { get { return GetData(); } }
        public string text { get { return GetText(); } }
        protected virtual byte[] GetData() { return m_Data; }
        protected virtual string GetText()
        {
            byte[] d = GetData();
            if (d == null) return null;
            Encoding e = Encoding.UTF8;
            if (m_ContentType != null)
            {
                int i = m_ContentType.IndexOf("charset=", StringComparison.OrdinalIgnoreCase);
                if (i >= 0)
                {
                    try { e = Encoding.GetEncoding(m_ContentType.Substring(i + 8).Trim('"', ' ', ';')); }
                    catch (ArgumentException) { }
                }
            }
            return e.GetString(d);
        }
        protected virtual float GetProgress() { return m_Done ? 1f : 0f; }
        internal float Progress { get { return GetProgress(); } }
        internal virtual void Complete(UnityWebRequest request, byte[] received, string contentType)
        {
            m_Data = received ?? new byte[0];
            m_ContentType = contentType;
            m_Done = true;
        }
        protected virtual void CompleteContent() { }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override float progress { get { return webRequest == null ? 0f : webRequest.isDone ? 1f : 0f; } }
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result
        {
            InProgress,
            Success,
            ConnectionError,
            ProtocolError,
            DataProcessingError
        }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbDELETE = "DELETE";

        readonly List<KeyValuePair<string, string>> m_RequestHeaders = new List<KeyValuePair<string, string>>();
        Dictionary<string, string> m_ResponseHeaders;
        string m_Url;
        string m_Method = kHttpVerbGET;
        bool m_Sent;
        bool m_Done;
        bool m_Disposed;
        long m_ResponseCode;
        string m_Error;
        Result m_Result = Result.InProgress;
        ulong m_Downloaded;
        WebRequests.Job m_Job;
        UnityWebRequestAsyncOperation m_Op;

        public UnityWebRequest() { }
        public UnityWebRequest(string url) { this.url = url; }
        public UnityWebRequest(Uri uri) { url = uri.AbsoluteUri; }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(Uri uri, string method) : this(uri.AbsoluteUri, method) { }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        void CheckModifiable()
        {
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent and its properties can no longer be modified");
        }

        public string url { get { return m_Url; } set { CheckModifiable(); m_Url = value; } }
        public Uri uri { get { return new Uri(m_Url); } set { url = value.AbsoluteUri; } }
        public string method { get { return m_Method; } set { CheckModifiable(); m_Method = string.IsNullOrEmpty(value) ? kHttpVerbGET : value.ToUpperInvariant(); } }
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool isDone { get { return m_Done; } }
        public Result result { get { return m_Result; } }
        public bool isNetworkError { get { return m_Result == Result.ConnectionError || m_Result == Result.DataProcessingError; } }
        public string error { get { return m_Error; } }
        public long responseCode { get { return m_ResponseCode; } }
        internal string ReasonPhrase { get; private set; }
        public float downloadProgress { get { return downloadHandler == null ? -1f : m_Done ? 1f : 0f; } }
        public float uploadProgress { get { return uploadHandler == null ? -1f : m_Done ? 1f : 0f; } }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            CheckModifiable();
            m_RequestHeaders.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            m_RequestHeaders.Add(new KeyValuePair<string, string>(name, value ?? ""));
        }
        public string GetRequestHeader(string name)
        {
            foreach (KeyValuePair<string, string> h in m_RequestHeaders)
                if (string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase)) return h.Value;
            return null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (m_Disposed) throw new ObjectDisposedException("UnityWebRequest");
            if (m_Sent) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot begin sending the request again");
            m_Sent = true;
            m_Op = new UnityWebRequestAsyncOperation { webRequest = this };
            var headers = new List<KeyValuePair<string, string>>(m_RequestHeaders);
            string contentType = GetRequestHeader("Content-Type") ?? uploadHandler?.contentType ?? (uploadHandler != null ? "application/octet-stream" : null);
            headers.RemoveAll(h => string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase));
            m_Job = new WebRequests.Job
            {
                uri = WebRequests.Rewrite(m_Url),
                method = m_Method,
                headers = headers,
                body = uploadHandler?.data ?? (uploadHandler != null ? new byte[0] : null),
                contentType = contentType,
                timeout = timeout,
                apply = Apply
            };
            WebRequests.Start(m_Job);
            return m_Op;
        }
        [Obsolete] public UnityWebRequestAsyncOperation Send() { return SendWebRequest(); }

        void Apply(WebRequests.Job j)
        {
            if (m_Done) return;
            m_ResponseCode = j.code;
            ReasonPhrase = j.reason;
            m_ResponseHeaders = j.responseHeaders;
            m_Error = j.error;
            m_Result = j.result;
            m_Downloaded = j.data == null ? 0ul : (ulong)j.data.Length;
            if (uploadHandler != null) uploadHandler.progress = 1f;
            m_Done = true;
            if (downloadHandler != null)
            {
                string ct = null;
                if (j.responseHeaders != null) j.responseHeaders.TryGetValue("Content-Type", out ct);
                try { downloadHandler.Complete(this, j.data, ct); }
                catch (Exception e)
                {
                    m_Result = Result.DataProcessingError;
                    m_Error = e.Message;
                }
            }
            m_Op.SetDone();
        }

        public void Abort()
        {
            if (m_Job == null || m_Done) return;
            m_Job.aborted = true;
            m_Job.abort.Cancel();
        }

        public void Dispose()
        {
            if (m_Disposed) return;
            m_Disposed = true;
            Abort();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
        }

        // ---- factory methods ----

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null); }
        public static UnityWebRequest Get(Uri uri) { return Get(uri.AbsoluteUri); }
        public static UnityWebRequest Delete(string uri) { return new UnityWebRequest(uri, kHttpVerbDELETE); }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData)); }
        public static UnityWebRequest Put(string uri, string bodyData) { return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? "")); }

        // As Unity documents: the string is URL-encoded and sent as application/x-www-form-urlencoded.
        public static UnityWebRequest Post(string uri, string postData)
        {
            byte[] payload = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(WebUtility.UrlEncode(postData));
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(payload) { contentType = "application/x-www-form-urlencoded" });
        }
        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            byte[] payload = string.IsNullOrEmpty(postData) ? null : Encoding.UTF8.GetBytes(postData);
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(payload) { contentType = contentType });
        }
        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            byte[] data = SerializeSimpleForm(formFields);
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(data.Length == 0 ? null : data) { contentType = "application/x-www-form-urlencoded" });
        }

        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields)
        {
            var parts = new List<string>();
            if (formFields != null)
                foreach (KeyValuePair<string, string> kv in formFields) parts.Add(WebUtility.UrlEncode(kv.Key) + "=" + WebUtility.UrlEncode(kv.Value ?? ""));
            return Encoding.UTF8.GetBytes(string.Join("&", parts));
        }
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            if (s.Length == 0) return "";
            var b = new StringBuilder();
            foreach (byte c in e.GetBytes(s))
            {
                if ((c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '-' || c == '_' || c == '.' || c == '*') b.Append((char)c);
                else if (c == ' ') b.Append('+');
                else b.Append('%').Append(c.ToString("x2"));
            }
            return b.ToString();
        }
        public static string UnEscapeURL(string s) { return UnEscapeURL(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            var bytes = new List<byte>();
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '+') bytes.Add((byte)' ');
                else if (c == '%' && i + 2 < s.Length && Uri.IsHexDigit(s[i + 1]) && Uri.IsHexDigit(s[i + 2]))
                {
                    bytes.Add(Convert.ToByte(s.Substring(i + 1, 2), 16));
                    i += 2;
                }
                else bytes.AddRange(e.GetBytes(c.ToString()));
            }
            return e.GetString(bytes.ToArray());
        }
    }
}
