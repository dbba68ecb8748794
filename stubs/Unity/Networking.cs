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

        public WWW(string url) { m_Request = UnityWebRequest.Get(url); m_Request.SendWebRequest(); }

        public override bool keepWaiting { get { return !m_Request.isDone; } }
        public bool isDone { get { return m_Request.isDone; } }
        public float progress { get { float p = m_Request.downloadProgress; return p < 0f ? 0f : p; } }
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
        // No image is decoded here: the texture stands for the downloaded one, named after its address.
        public Texture2D texture { get { return new Texture2D(2, 2) { name = m_Request.url }; } }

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
        public virtual void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { m_Data = data; }
    }

    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data;
        internal string m_ContentType;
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
        internal virtual void Complete(UnityWebRequest request, byte[] received, string contentType)
        {
            m_Data = received ?? new byte[0];
            m_ContentType = contentType;
        }
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        /// <summary>
        /// Progress jumps from 0 straight to 1 on completion in this stub, while Unity reports
        /// values in between as a request uploads and downloads.
        /// </summary>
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

        readonly List<KeyValuePair<string, string>> m_RequestHeaders = new List<KeyValuePair<string, string>>();
        string m_Url;
        string m_Method = kHttpVerbGET;
        bool m_Sent;
        bool m_Done;
        bool m_Disposed;
        long m_ResponseCode;
        string m_Error;
        Result m_Result = Result.InProgress;
        WebRequests.Job m_Job;
        UnityWebRequestAsyncOperation m_Op;

        public UnityWebRequest() { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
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
        public string method { get { return m_Method; } set { CheckModifiable(); m_Method = string.IsNullOrEmpty(value) ? kHttpVerbGET : value.ToUpperInvariant(); } }
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        /// <summary>
        /// Both handler properties stay settable after SendWebRequest in this stub, whereas Unity
        /// throws InvalidOperationException once the request has been sent.
        /// </summary>
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public bool isDone { get { return m_Done; } }
        public bool isNetworkError { get { return m_Result == Result.ConnectionError || m_Result == Result.DataProcessingError; } }
        public string error { get { return m_Error; } }
        public long responseCode { get { return m_ResponseCode; } }
        internal string ReasonPhrase { get; private set; }
        /// <summary>
        /// Only 0 or 1 once a handler is set, never the partial download fraction Unity reports
        /// while data arrives.
        /// </summary>
        public float downloadProgress { get { return downloadHandler == null ? -1f : m_Done ? 1f : 0f; } }

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Cannot set a Request Header with a null or empty name");
            // Any non-empty header name is accepted here; Unity throws for a set of reserved
            // headers such as Host or Transfer-Encoding.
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

        void Apply(WebRequests.Job j)
        {
            if (m_Done) return;
            m_ResponseCode = j.code;
            ReasonPhrase = j.reason;
            m_Error = j.error;
            m_Result = j.result;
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
    }
}
