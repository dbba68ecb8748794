// Stand-in for UniRx (UniRx's main-thread scheduling), written from the game's callers.
// Time-based operators run on the frame loop: one hook in UnityEngine.Host.FrameHooks advances a
// scheduler by Time.deltaTime and runs the per-frame observers. Host.OnReset drops all pending work.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reactive.Concurrency;
using UnityEngine;

namespace UniRx
{
    internal static class FrameLoop
    {
        static readonly Action hook = Step;
        static bool resetHooked;
        static FrameScheduler scheduler = new FrameScheduler();
        static List<Action> perFrame = new List<Action>();
        static CoroutineHost coroutineHost;

        static void EnsureHooked()
        {
            if (!Host.FrameHooks.Contains(hook))
            {
                Host.FrameHooks.Add(hook);
            }
            if (!resetHooked)
            {
                resetHooked = true;
                Host.OnReset += () =>
                {
                    scheduler = new FrameScheduler();
                    perFrame = new List<Action>();
                    coroutineHost = null;
                };
            }
        }

        /// <summary>The scheduler of frame time that Timer, Interval, Delay, Throttle use.</summary>
        internal static IScheduler Scheduler
        {
            get
            {
                EnsureHooked();
                return scheduler;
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
            scheduler.Advance(Time.deltaTime);
        }

        /// <summary>Runs a coroutine on a hidden object that lives across scenes.</summary>
        internal static Coroutine StartCoroutine(IEnumerator routine)
        {
            EnsureHooked();
            if (coroutineHost == null)
            {
                var go = new GameObject("UniRx.MainThreadDispatcher");
                UnityEngine.Object.DontDestroyOnLoad(go);
                coroutineHost = go.AddComponent<CoroutineHost>();
            }
            return coroutineHost.StartCoroutine(routine);
        }

        internal static void StopCoroutine(Coroutine c)
        {
            if (coroutineHost != null && c != null)
            {
                coroutineHost.StopCoroutine(c);
            }
        }
    }

    /// <summary>Holds the coroutines that FromCoroutine starts.</summary>
    internal sealed class CoroutineHost : MonoBehaviour
    {
    }

    /// <summary>
    /// A scheduler on frame time: work is due after so many seconds of Time.deltaTime; due work
    /// runs in the frame hook, in time order. Errors in the work are logged, as Unity logs them.
    /// </summary>
    internal sealed class FrameScheduler : IScheduler, IServiceProvider, IStopwatchProvider
    {
        static readonly DateTimeOffset Epoch = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);

        sealed class Item
        {
            public double due;
            public long seq;
            public Action run;
            public bool cancelled;
        }

        readonly List<Item> queue = new List<Item>();
        double clock;
        long seq;

        public DateTimeOffset Now
        {
            get { return Epoch + TimeSpan.FromTicks((long)Math.Round(clock * TimeSpan.TicksPerSecond)); }
        }

        internal void Advance(float dt)
        {
            clock += dt;
            long limit = seq;
            while (true)
            {
                Item next = null;
                foreach (Item i in queue)
                {
                    if (i.seq < limit && i.due <= clock + 1e-6 && (next == null || i.due < next.due || (i.due == next.due && i.seq < next.seq)))
                    {
                        next = i;
                    }
                }
                if (next == null)
                {
                    break;
                }
                queue.Remove(next);
                if (next.cancelled)
                {
                    continue;
                }
                try
                {
                    next.run();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        IDisposable Enqueue<TState>(TState state, double due, Func<IScheduler, TState, IDisposable> action)
        {
            var item = new Item { due = due, seq = seq++ };
            var inner = new SingleAssignmentDisposable();
            item.run = () => inner.Disposable = action(this, state) ?? Disposable.Empty;
            queue.Add(item);
            return Disposable.Create(() =>
            {
                item.cancelled = true;
                inner.Dispose();
            });
        }

        public IDisposable Schedule<TState>(TState state, Func<IScheduler, TState, IDisposable> action)
        {
            return Enqueue(state, clock, action);
        }

        public IDisposable Schedule<TState>(TState state, TimeSpan dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Enqueue(state, clock + Math.Max(0, dueTime.TotalSeconds), action);
        }

        public IDisposable Schedule<TState>(TState state, DateTimeOffset dueTime, Func<IScheduler, TState, IDisposable> action)
        {
            return Enqueue(state, Math.Max(clock, (dueTime - Epoch).TotalSeconds), action);
        }

        public object GetService(Type serviceType)
        {
            return serviceType == typeof(IStopwatchProvider) ? this : null;
        }

        public IStopwatch StartStopwatch()
        {
            return new Stopwatch(this);
        }

        sealed class Stopwatch : IStopwatch
        {
            readonly FrameScheduler owner;
            readonly double start;

            public Stopwatch(FrameScheduler owner)
            {
                this.owner = owner;
                start = owner.clock;
            }

            public TimeSpan Elapsed { get { return TimeSpan.FromSeconds(owner.clock - start); } }
        }
    }
}
