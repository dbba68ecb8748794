/*
 * Wraps Unity coroutines so that a wait for frames, seconds, end of frame or a condition, or a
 * per-frame poll, ends by calling an optional action. The extension methods run each routine on
 * the calling behaviour. The static CoroutineMngr methods run the same routines on one shared
 * hidden host, made on first use.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs waits and polls as coroutines on one hidden object that survives scene changes.
/// </summary>
public class CoroutineMngr : MonoBehaviour
{
    private static CoroutineMngr _Instance;

    private static CoroutineMngr _instance
    {
        get
        {
            // Unity's null check is also true for a destroyed object, so a lost host is rebuilt on
            // the next call.
            if (_Instance == null)
            {
                GameObject go = new GameObject("CoroutineMngr");
                // Keeps the host, and the routines it is running, alive across scene loads.
                DontDestroyOnLoad(go);
                _Instance = go.AddComponent<CoroutineMngr>();
            }
            return _Instance;
        }
    }

    /// <summary>
    /// The routine runs on the shared host, so only that host's StopCoroutine can stop it, not the
    /// caller's.
    /// </summary>
    public static IEnumerator WaitForFrames(int aFrames, Action aOnDone)
    {
        return _instance.WaitForFrames(aFrames, aOnDone);
    }

    public static IEnumerator WaitForSeconds(float aSeconds, Action aOnDone)
    {
        return _instance.WaitForSeconds(aSeconds, aOnDone);
    }

    public static IEnumerator WaitUntil(Func<bool> aCondition, Action aOnDone)
    {
        return _instance.WaitUntil(aCondition, aOnDone);
    }

    public static IEnumerator DoUntilReturnTrue(Func<bool> aDo, Action aOnDone)
    {
        return _instance.DoUntilReturnTrue(aDo, aOnDone);
    }
}

/// <summary>
/// Waits run as coroutines of the calling behaviour; each returns the routine it started, so it
/// can be stopped with StopCoroutine.
/// </summary>
public static class MonoBehaviourExtension
{
    public static IEnumerator WaitForFrames(this MonoBehaviour aMono, int aFrames, Action aOnDone)
    {
        return Run(aMono, Frames(aFrames, aOnDone));
    }

    public static IEnumerator WaitForSeconds(this MonoBehaviour aMono, float aSeconds, Action aOnDone)
    {
        return Run(aMono, Seconds(aSeconds, aOnDone));
    }

    public static IEnumerator WaitForEndOfFrame(this MonoBehaviour aMono, Action aOnDone)
    {
        return Run(aMono, EndOfFrame(aOnDone));
    }

    public static IEnumerator WaitUntil(this MonoBehaviour aMono, Func<bool> aCondition, Action aOnDone)
    {
        return Run(aMono, Until(aCondition, aOnDone));
    }

    /// <summary>
    /// Calls aDo once a frame, starting now, until it returns true; then aOnDone, if given.
    /// </summary>
    public static IEnumerator DoUntilReturnTrue(this MonoBehaviour aMono, Func<bool> aDo, Action aOnDone = null)
    {
        return Run(aMono, DoUntil(aDo, aOnDone));
    }

    public static void Log(this MonoBehaviour aMono)
    {
        Debug.Log(aMono);
    }

    private static IEnumerator Run(MonoBehaviour aMono, IEnumerator aRoutine)
    {
        // StartCoroutine runs the routine up to its first yield before returning, so the callback
        // may already have run here.
        aMono.StartCoroutine(aRoutine);
        // Returning the very enumerator that was started lets the caller pass it to StopCoroutine
        // on the same behaviour.
        return aRoutine;
    }

    private static IEnumerator Frames(int aFrames, Action aOnDone)
    {
        // With aFrames 0 or less nothing is yielded, so aOnDone runs inside StartCoroutine; with 2
        // it runs two frames after the start.
        for (int i = 0; i < aFrames; i++)
        {
            yield return null;
        }
        if (aOnDone != null)
        {
            aOnDone();
        }
    }

    private static IEnumerator Seconds(float aSeconds, Action aOnDone)
    {
        yield return new WaitForSeconds(aSeconds);
        if (aOnDone != null)
        {
            aOnDone();
        }
    }

    private static IEnumerator EndOfFrame(Action aOnDone)
    {
        yield return new WaitForEndOfFrame();
        if (aOnDone != null)
        {
            aOnDone();
        }
    }

    private static IEnumerator Until(Func<bool> aCondition, Action aOnDone)
    {
        yield return new WaitUntil(aCondition);
        if (aOnDone != null)
        {
            aOnDone();
        }
    }

    private static IEnumerator DoUntil(Func<bool> aDo, Action aOnDone)
    {
        // aDo is first called inside StartCoroutine; if it already returns true, aOnDone runs
        // before that call returns.
        while (!aDo())
        {
            yield return null;
        }
        if (aOnDone != null)
        {
            aOnDone();
        }
    }
}
