// Stand-in for UniRx (UniRx.ObservableWWW), written from the game's callers: a WWW download observed on the
// frame loop.
using System;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObservableWWW
    {
        /// <summary>The finished download, then completes; an error when the download fails.</summary>
        public static IObservable<WWW> GetWWW(string url)
        {
            return Rx.Create<WWW>(o =>
            {
                var www = new WWW(url);
                IDisposable tick = null;
                tick = FrameLoop.EveryFrame(() =>
                {
                    if (!www.isDone)
                    {
                        return;
                    }
                    tick.Dispose();
                    if (!string.IsNullOrEmpty(www.error))
                    {
                        o.OnError(new Exception(www.error));
                        return;
                    }
                    o.OnNext(www);
                    o.OnCompleted();
                });
                return tick;
            });
        }
    }
}
