// Stand-in for UniRx (UniRx.ObservableWWW, WWWErrorException), written from the game's callers.
// Each subscription makes its own UnityEngine.WWW and checks it once a frame until it is done.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    public class WWWErrorException : Exception
    {
        public string RawErrorMessage { get; private set; }
        public bool HasResponse { get; private set; }
        public string Text { get; private set; }
        public System.Net.HttpStatusCode StatusCode { get; private set; }
        public Dictionary<string, string> ResponseHeaders { get; private set; }
        public WWW WWW { get; private set; }

        public WWWErrorException(WWW www, string text)
        {
            WWW = www;
            RawErrorMessage = www.error;
            ResponseHeaders = www.responseHeaders;
            Text = text;
            string[] parts = (RawErrorMessage ?? "").Split(' ');
            int code;
            if (parts.Length > 0 && int.TryParse(parts[0], out code))
            {
                HasResponse = true;
                StatusCode = (System.Net.HttpStatusCode)code;
            }
        }

        public override string ToString()
        {
            return string.IsNullOrEmpty(Text) ? RawErrorMessage : RawErrorMessage + " " + Text;
        }
    }

    public static class ObservableWWW
    {
        static IObservable<T> Fetch<T>(Func<WWW> create, Func<WWW, T> result, bool dispose, IProgress<float> progress)
        {
            return Observable.Create<T>(o =>
            {
                WWW www = create();
                bool finished = false;
                IDisposable tick = null;
                tick = FrameLoop.EveryFrame(() =>
                {
                    if (finished)
                    {
                        return;
                    }
                    progress?.Report(www.progress);
                    if (!www.isDone)
                    {
                        return;
                    }
                    finished = true;
                    tick.Dispose();
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        o.OnError(new WWWErrorException(www, www.text));
                        return;
                    }
                    o.OnNext(result(www));
                    o.OnCompleted();
                });
                return Disposable.Create(() =>
                {
                    tick.Dispose();
                    if (dispose || !finished)
                    {
                        www.Dispose();
                    }
                });
            });
        }

        public static IObservable<string> Get(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
        {
            return Fetch(() => new WWW(url, null, headers), w => w.text, true, progress);
        }

        public static IObservable<WWW> GetWWW(string url, Dictionary<string, string> headers = null, IProgress<float> progress = null)
        {
            return Fetch(() => new WWW(url, null, headers), w => w, false, progress);
        }

        public static IObservable<string> Post(string url, byte[] postData, IProgress<float> progress = null)
        {
            return Fetch(() => new WWW(url, postData), w => w.text, true, progress);
        }

        public static IObservable<string> Post(string url, byte[] postData, Dictionary<string, string> headers, IProgress<float> progress = null)
        {
            return Fetch(() => new WWW(url, postData, headers), w => w.text, true, progress);
        }

        public static IObservable<string> Post(string url, WWWForm content, IProgress<float> progress = null)
        {
            return Fetch(() => new WWW(url, content), w => w.text, true, progress);
        }

        public static IObservable<string> Post(string url, WWWForm content, Dictionary<string, string> headers, IProgress<float> progress = null)
        {
            return Fetch(() => new WWW(url, content.data, Merge(content.headers, headers)), w => w.text, true, progress);
        }

        static Dictionary<string, string> Merge(Dictionary<string, string> a, Dictionary<string, string> b)
        {
            var r = new Dictionary<string, string>(a);
            if (b != null)
            {
                foreach (KeyValuePair<string, string> kv in b)
                {
                    r[kv.Key] = kv.Value;
                }
            }
            return r;
        }
    }
}
