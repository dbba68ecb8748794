/*
 * A WWWEx starts a Unity WWW request as soon as it is constructed and adds itself to a static list
 * that _totalProgress averages. Start passes CoroutineMngr.WaitUntil a condition and a callback:
 * the callback goes ahead once the request it started is done and not paused, or once that request
 * is no longer the current one. On success it calls _OnDone and may Dispose; on error it logs and
 * calls _OnError, which can call Retry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A WWW download that can be paused and retried. aOnDone gets the finished WWW, aOnError this
/// download; with aDispose the WWW is released after aOnDone. _totalProgress is the mean progress
/// of every download in flight, 1 when there is none.
/// </summary>
public class WWWEx : IDisposable
{
    public enum Stat
    {
        none,
        downloading,
        done,
        error,
    }

    private static readonly List<WWWEx> gDownloading = new List<WWWEx>();

    public static float _totalProgress
    {
        get
        {
            // For example, two downloads at 0.5 and 1.0 sum to 1.5, and 1.5 / 2 gives 0.75.
            if (gDownloading.Count == 0)
            {
                return 1f;
            }
            float sum = 0f;
            gDownloading.ForEach(a => sum += a._progress);
            return sum / gDownloading.Count;
        }
    }

    private readonly string _Url;
    private readonly Action<WWW> _OnDone;
    private readonly Action<WWWEx> _OnError;
    private readonly bool _Dispose;
    private WWW _WWW;
    private bool _Paused;

    public Stat _Stat;

    public float _progress
    {
        get
        {
            if (_Stat == Stat.done)
            {
                return 1f;
            }
            // Before the first Start and after Dispose, _WWW is null, so this gives 0. A finished
            // download still gives 1 after Dispose.
            return _WWW == null ? 0f : _WWW.progress;
        }
    }

    /// <summary>
    /// These need _WWW to be set. A successful download is disposed after aOnDone by default, so
    /// read them inside aOnDone or pass aDispose false.
    /// </summary>
    public byte[] bytes { get { return _WWW.bytes; } }
    public string text { get { return _WWW.text; } }

    public WWWEx(string aUrl, Action<WWW> aOnDone, Action<WWWEx> aOnError = null, bool aDispose = true)
    {
        _Url = aUrl;
        _OnDone = aOnDone;
        _OnError = aOnError;
        _Dispose = aDispose;
        Start();
    }

    private void Start()
    {
        WWW www = new WWW(_Url);
        _WWW = www;
        _Stat = Stat.downloading;
        gDownloading.Add(this);
        // A paused download is held back until it is resumed.
        CoroutineMngr.WaitUntil(() => _WWW != www || (www.isDone && !_Paused), () =>
        {
            // Retry or Dispose has replaced or cleared _WWW, so this callback belongs to a dropped
            // request and must neither report nor touch the list.
            if (_WWW != www)
            {
                return;
            }
            // The entry leaves the list before any callback runs, so _totalProgress stops counting
            // it, and a Retry made from _OnError lists it only once.
            gDownloading.Remove(this);
            if (string.IsNullOrEmpty(www.error))
            {
                _Stat = Stat.done;
                _OnDone(www);
                if (_Dispose)
                {
                    Dispose();
                }
            }
            else
            {
                // On error the WWW is not disposed, so _progress and text still read from the
                // failed request until Retry or Dispose.
                _Stat = Stat.error;
                Debug.LogError("download error " + _Url + " : " + www.error);
                if (_OnError != null)
                {
                    _OnError(this);
                }
            }
        });
    }

    public void Retry()
    {
        // Dispose removes the entry before Start adds it again. Without that step, a Retry during
        // a download would leave the entry in gDownloading twice.
        Dispose();
        Start();
    }

    public void Pause(bool aPause)
    {
        // Pausing only holds back the completion callback; the WWW itself is not stopped.
        _Paused = aPause;
    }

    public void Dispose()
    {
        if (_WWW != null)
        {
            _WWW.Dispose();
            _WWW = null;
        }
        gDownloading.Remove(this);
    }
}
