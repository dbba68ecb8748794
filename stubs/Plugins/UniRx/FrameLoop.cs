// Stand-in for UniRx (UniRx's main-thread scheduling), written from the game's callers.
// Per-frame observers run on the frame loop: one hook in UnityEngine.Host.FrameHooks runs them each frame.
// Host.OnReset drops them.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx
{
    internal static class FrameLoop
    {
        static readonly Action hook = Step;
        static bool resetHooked;
        static List<Action> perFrame = new List<Action>();

        static void EnsureHooked()
        {
            if (!Host.FrameHooks.Contains(hook))
            {
                Host.FrameHooks.Add(hook);
            }
            if (!resetHooked)
            {
                resetHooked = true;
                Host.OnReset += () => perFrame = new List<Action>();
            }
        }

        /// <summary>Runs the action once every frame (from the frame hook) until disposed.</summary>
        internal static IDisposable EveryFrame(Action action)
        {
            EnsureHooked();
            List<Action> list = perFrame;
            list.Add(action);
            return Disposable.Create(() => list.Remove(action));
        }

        static void Step()
        {
            foreach (Action a in perFrame.ToArray())
            {
                if (!perFrame.Contains(a))
                {
                    continue;
                }
                try
                {
                    a();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
