// Stand-in for UniRx (UniRx.Observable, ObservableExtensions, DisposableExtensions), written from
// the game's callers. The operators hand on to System.Reactive; time runs on the frame loop
// (FrameLoop), never on threads.
using System;
using System.Collections;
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

        public static IDisposable Subscribe<T>(this IObservable<T> source)
        {
            return source.Subscribe(new Observer<T>(_ => { }, Rethrow, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new Observer<T>(onNext, Rethrow, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError)
        {
            return source.Subscribe(new Observer<T>(onNext, onError, Nop));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action onCompleted)
        {
            return source.Subscribe(new Observer<T>(onNext, Rethrow, onCompleted));
        }

        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            return source.Subscribe(new Observer<T>(onNext, onError, onCompleted));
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

        public static T AddTo<T>(this T disposable, ICollection<IDisposable> container, GameObject gameObject) where T : IDisposable
        {
            return disposable.AddTo(container).AddTo(gameObject);
        }
    }

    public static class Observable
    {
        // Factories

        public static IObservable<T> Return<T>(T value)
        {
            return Rx.Return(value);
        }

        public static IObservable<T> Empty<T>()
        {
            return Rx.Empty<T>();
        }

        public static IObservable<T> Never<T>()
        {
            return Rx.Never<T>();
        }

        public static IObservable<int> Range(int start, int count)
        {
            return Rx.Range(start, count);
        }

        /// <summary>Emits 0 after dueTime of frame time, then completes.</summary>
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return Rx.Defer(() => Rx.Timer(dueTime, FrameLoop.Scheduler));
        }

        /// <summary>Emits 0 after dueTime, then 1, 2, ... every period (frame time).</summary>
        public static IObservable<long> Timer(TimeSpan dueTime, TimeSpan period)
        {
            return Rx.Defer(() => Rx.Timer(dueTime, period, FrameLoop.Scheduler));
        }

        public static IObservable<long> Interval(TimeSpan period)
        {
            return Rx.Defer(() => Rx.Interval(period, FrameLoop.Scheduler));
        }

        /// <summary>Runs the coroutine on a hidden object; emits once when it ends, then completes.</summary>
        public static IObservable<Unit> FromCoroutine(Func<IEnumerator> coroutine, bool publishEveryYield = false)
        {
            return Rx.Create<Unit>(o =>
            {
                bool cancelled = false;
                Coroutine c = FrameLoop.StartCoroutine(Wrap(coroutine(), o, publishEveryYield, () => cancelled));
                return Disposable.Create(() =>
                {
                    cancelled = true;
                    FrameLoop.StopCoroutine(c);
                });
            });
        }

        static IEnumerator Wrap(IEnumerator inner, IObserver<Unit> o, bool publishEveryYield, Func<bool> cancelled)
        {
            while (!cancelled())
            {
                bool more;
                try
                {
                    more = inner.MoveNext();
                }
                catch (Exception e)
                {
                    o.OnError(e);
                    yield break;
                }
                if (!more)
                {
                    break;
                }
                if (publishEveryYield)
                {
                    o.OnNext(Unit.Default);
                }
                yield return inner.Current;
            }
            if (!cancelled())
            {
                if (!publishEveryYield)
                {
                    o.OnNext(Unit.Default);
                }
                o.OnCompleted();
            }
        }

        public static IObservable<T> Merge<T>(params IObservable<T>[] sources)
        {
            return Rx.Merge(sources);
        }

        public static IObservable<T> Merge<T>(this IObservable<T> first, params IObservable<T>[] seconds)
        {
            var all = new IObservable<T>[seconds.Length + 1];
            all[0] = first;
            Array.Copy(seconds, 0, all, 1, seconds.Length);
            return Rx.Merge(all);
        }

        public static IObservable<IList<T>> CombineLatest<T>(params IObservable<T>[] sources)
        {
            return Rx.CombineLatest(sources);
        }

        public static IObservable<TR> CombineLatest<TL, TRight, TR>(this IObservable<TL> left, IObservable<TRight> right, Func<TL, TRight, TR> selector)
        {
            return Rx.CombineLatest(left, right, selector);
        }

        public static IObservable<TR> CombineLatest<T1, T2, T3, TR>(this IObservable<T1> source1, IObservable<T2> source2, IObservable<T3> source3, Func<T1, T2, T3, TR> selector)
        {
            return Rx.CombineLatest(source1, source2, source3, selector);
        }

        public static IObservable<IList<T>> Zip<T>(params IObservable<T>[] sources)
        {
            return Rx.Zip(sources);
        }

        public static IObservable<TR> Zip<TL, TRight, TR>(this IObservable<TL> left, IObservable<TRight> right, Func<TL, TRight, TR> selector)
        {
            return Rx.Zip(left, right, selector);
        }

        /// <summary>When every source has completed: the last value of each.</summary>
        public static IObservable<T[]> WhenAll<T>(params IObservable<T>[] sources)
        {
            if (sources.Length == 0)
            {
                return Rx.Return(new T[0]);
            }
            var lasts = new IObservable<T>[sources.Length];
            for (int i = 0; i < sources.Length; i++)
            {
                lasts[i] = Rx.LastAsync(sources[i]);
            }
            return Rx.Select(Rx.Zip(lasts), list => new List<T>(list).ToArray());
        }

        public static IObservable<Unit> WhenAll(params IObservable<Unit>[] sources)
        {
            return Rx.Select(WhenAll<Unit>(sources), _ => Unit.Default);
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

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return Rx.Take(source, count);
        }

        public static IObservable<T> Skip<T>(this IObservable<T> source, int count)
        {
            return Rx.Skip(source, count);
        }

        public static IObservable<T> TakeWhile<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return Rx.TakeWhile(source, predicate);
        }

        public static IObservable<T> TakeUntil<T, TOther>(this IObservable<T> source, IObservable<TOther> other)
        {
            return Rx.TakeUntil(source, other);
        }

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, Component target)
        {
            return Rx.TakeUntil(source, target.OnDestroyAsObservable());
        }

        public static IObservable<T> TakeUntilDestroy<T>(this IObservable<T> source, GameObject target)
        {
            return Rx.TakeUntil(source, target.OnDestroyAsObservable());
        }

        public static IObservable<T> First<T>(this IObservable<T> source)
        {
            return Rx.FirstAsync(source);
        }

        public static IObservable<T> Throttle<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Defer(() => Rx.Throttle(source, dueTime, FrameLoop.Scheduler));
        }

        public static IObservable<T> Delay<T>(this IObservable<T> source, TimeSpan dueTime)
        {
            return Rx.Defer(() => Rx.Delay(source, dueTime, FrameLoop.Scheduler));
        }

        public static IObservable<T> DistinctUntilChanged<T>(this IObservable<T> source)
        {
            return Rx.DistinctUntilChanged(source);
        }

        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, int count)
        {
            return Rx.Buffer(source, count);
        }

        public static IObservable<IList<T>> Buffer<T>(this IObservable<T> source, TimeSpan timeSpan)
        {
            return Rx.Defer(() => Rx.Buffer(source, timeSpan, FrameLoop.Scheduler));
        }

        public static IObservable<T> StartWith<T>(this IObservable<T> source, T value)
        {
            return Rx.StartWith(source, value);
        }

        public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext)
        {
            return Rx.Do(source, onNext);
        }

        public static IObservable<T> Scan<T>(this IObservable<T> source, Func<T, T, T> accumulator)
        {
            return Rx.Scan(source, accumulator);
        }
    }
}
