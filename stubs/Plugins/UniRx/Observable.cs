// Stand-in for UniRx (UniRx.Observable, ObservableExtensions, DisposableExtensions), written from
// the game's callers. The operators hand on to System.Reactive.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UniRx.Triggers;
using UnityEngine;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    internal sealed class Observer<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action<Exception> onError;
        readonly Action onCompleted;
        bool stopped;

        public Observer(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value)
        {
            if (!stopped)
            {
                onNext(value);
            }
        }

        public void OnError(Exception error)
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            onError(error);
        }

        public void OnCompleted()
        {
            if (stopped)
            {
                return;
            }
            stopped = true;
            onCompleted();
        }
    }

    public static class ObservableExtensions
    {
        static readonly Action<Exception> Rethrow = e => ExceptionDispatchInfo.Capture(e).Throw();
        static readonly Action Nop = () => { };

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new Observer<T>(onNext, Rethrow, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
        {
            return source.Subscribe(new Observer<T>(onNext, Rethrow, onCompleted));
        }
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }

        /// <summary>Disposed when the GameObject is destroyed (at once if it already is).</summary>
        public static T AddTo<T>(this T disposable, GameObject gameObject) where T : IDisposable
        {
            if (gameObject == null)
            {
                disposable.Dispose();
                return disposable;
            }
            ObservableDestroyTrigger trigger = gameObject.GetComponent<ObservableDestroyTrigger>();
            if (trigger == null)
            {
                trigger = gameObject.AddComponent<ObservableDestroyTrigger>();
            }
            trigger.AddDisposableOnDestroy(disposable);
            return disposable;
        }

        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            if (gameObjectComponent == null)
            {
                disposable.Dispose();
                return disposable;
            }
            return disposable.AddTo(gameObjectComponent.gameObject);
        }
    }

    public static class Observable
    {
        // Factories

        public static IObservable<T> Empty<T>()
        {
            return Rx.Empty<T>();
        }

        /// <summary>The frame count, once every frame on the frame loop.</summary>
        public static IObservable<long> EveryUpdate()
        {
            return Rx.Create<long>(o =>
            {
                long n = 0;
                return FrameLoop.EveryFrame(() => o.OnNext(n++));
            });
        }

        /// <summary>0, 1, 2, ... once every period of frame time.</summary>
        public static IObservable<long> Interval(TimeSpan period)
        {
            return Timer(period, period);
        }

        /// <summary>0, 1, 2, ... first after dueTime, then every period, in frame time.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period)
        {
            return Rx.Create<long>(o =>
            {
                long n = 0;
                double next = dueTime.TotalSeconds, elapsed = 0;
                IDisposable frame = null;
                Action tick = () =>
                {
                    elapsed += Time.deltaTime;
                    while (elapsed >= next)
                    {
                        o.OnNext(n++);
                        next += Math.Max(period.TotalSeconds, Time.deltaTime);
                    }
                };
                if (dueTime <= TimeSpan.Zero)
                {
                    o.OnNext(n++);
                    next = period.TotalSeconds;
                }
                frame = FrameLoop.EveryFrame(tick);
                return frame;
            });
        }

        /// <summary>One 0 after dueTime of frame time, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Rx.Create<long>(observer =>
            {
                float elapsed = 0;
                IDisposable tick = null;
                tick = FrameLoop.EveryFrame(() =>
                {
                    elapsed += Time.deltaTime;
                    if (elapsed >= (float)dueTime.TotalSeconds)
                    {
                        tick.Dispose();
                        observer.OnNext(0);
                        observer.OnCompleted();
                    }
                });
                return tick;
            });
        }

        public static IObservable<TR> CombineLatest<T1, T2, T3, TR>(IObservable<T1> source1, IObservable<T2> source2, IObservable<T3> source3, Func<T1, T2, T3, TR> selector)
        {
            return Rx.CombineLatest(source1, source2, source3, selector);
        }

        // Operators

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.Where(source, predicate);
        }

        public static IObservable<TR> Select<T, TR>(this IObservable<T> source, Func<T, TR> selector)
        {
            return Rx.Select(source, selector);
        }

        public static IObservable<TR> SelectMany<T, TR>(this IObservable<T> source, Func<T, IObservable<TR>> selector)
        {
            return Rx.SelectMany(source, selector);
        }

        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
        {
            return Rx.TakeUntil(source, other);
        }

        /// <summary>Subscribes again each time the source completes, until the component is destroyed.</summary>
        public static IObservable<T> RepeatUntilDestroy<T>(this IObservable<T> source, Component target)
        {
            return Rx.Create<T>(o =>
            {
                var current = new System.Reactive.Disposables.SerialDisposable();
                Action subscribe = null;
                subscribe = () =>
                {
                    // The target is checked only when the source completes and is subscribed
                    // again. A component destroyed mid-run leaves the current subscription running
                    // until the source ends, while UniRx also stops at once when the component is
                    // destroyed.
                    if (target == null)
                    {
                        o.OnCompleted();
                        return;
                    }
                    current.Disposable = source.Subscribe(new Observer<T>(o.OnNext, o.OnError, subscribe));
                };
                subscribe();
                return current;
            });
        }

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return Rx.Take(source, count);
        }

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
        {
            return Rx.DistinctUntilChanged(source);
        }

        public static IObservable<T> Scan<T>(this IObservable<T> source, Func<T, T, T> accumulator)
        {
            return Rx.Scan(source, accumulator);
        }

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
        {
            return Rx.Skip(source, count);
        }

        /// <summary>Passes a value on, then drops the values of the following dueTime (frame time).</summary>
        public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Create<T>(o =>
            {
                double until = double.MinValue;
                return source.Subscribe(new Observer<T>(x =>
                {
                    // The window is measured on Time.realtimeSinceStartup, which timeScale does
                    // not slow. UniRx's ThrottleFirst by default measures on its main-thread
                    // scheduler, which follows scaled time.
                    double now = Time.realtimeSinceStartup;
                    if (now < until)
                    {
                        return;
                    }
                    until = now + dueTime.TotalSeconds;
                    o.OnNext(x);
                }, o.OnError, o.OnCompleted));
            });
        }

        /// <summary>One value (0) after that many frames, on the frame loop.</summary>
        public static IObservable<long> TimerFrame(int dueTimeFrameCount, FrameCountType frameCountType = FrameCountType.Update)
        {
            // frameCountType is ignored, and every count runs on the one per-frame hook, while
            // UniRx counts FixedUpdate or end-of-frame ticks when asked.
            return Rx.Create<long>(o =>
            {
                int left = dueTimeFrameCount;
                IDisposable tick = null;
                tick = FrameLoop.EveryFrame(() =>
                {
                    if (--left > 0)
                    {
                        return;
                    }
                    tick.Dispose();
                    o.OnNext(0L);
                    o.OnCompleted();
                });
                return tick;
            });
        }
    }

    public enum FrameCountType
    {
        Update,
        FixedUpdate,
        EndOfFrame,
    }
}
