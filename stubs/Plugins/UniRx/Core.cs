// Stand-in for UniRx (UniRx: Unit, disposables, Subject), written from the game's callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UniRx
{
    [Serializable]
    public struct Unit : IEquatable<Unit>
    {
        public static Unit Default { get { return default(Unit); } }
        public bool Equals(Unit other) { return true; }
        public override bool Equals(object obj) { return obj is Unit; }
        public override int GetHashCode() { return 0; }
        public override string ToString() { return "()"; }
    }

    public static class Disposable
    {
        public static readonly IDisposable Empty = new EmptyDisposable();

        public static IDisposable Create(Action disposeAction)
        {
            return new AnonymousDisposable(disposeAction);
        }

        sealed class EmptyDisposable : IDisposable
        {
            public void Dispose() { }
        }

        sealed class AnonymousDisposable : IDisposable
        {
            Action action;

            public AnonymousDisposable(Action action)
            {
                this.action = action;
            }

            public void Dispose()
            {
                Action a = action;
                action = null;
                a?.Invoke();
            }
        }
    }

    /// <summary>Holds one disposable, set once; after Dispose a disposable set later is disposed at once.</summary>
    public sealed class SingleAssignmentDisposable : IDisposable
    {
        /// <summary>
        /// Nothing in these disposables or in Subject takes a lock, unlike UniRx, which guards
        /// their state with locks so they can be used from several threads.
        /// </summary>
        IDisposable current;
        bool disposed;

        public IDisposable Disposable
        {
            get { return current; }
            set
            {
                if (current != null)
                {
                    throw new InvalidOperationException("Disposable is already set");
                }
                current = value;
                if (disposed && value != null)
                {
                    value.Dispose();
                }
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            current?.Dispose();
        }
    }

    /// <summary>A group of disposables disposed together; adding to a disposed group disposes at once.</summary>
    public sealed class CompositeDisposable : ICollection<IDisposable>, IDisposable
    {
        readonly List<IDisposable> items = new List<IDisposable>();
        bool disposed;

        public CompositeDisposable() { }

        public int Count { get { return items.Count; } }
        public bool IsReadOnly { get { return false; } }
        public bool IsDisposed { get { return disposed; } }

        public void Add(IDisposable item)
        {
            if (item == null)
            {
                throw new ArgumentNullException(nameof(item));
            }
            if (disposed)
            {
                item.Dispose();
                return;
            }
            items.Add(item);
        }

        public bool Remove(IDisposable item)
        {
            if (disposed || !items.Remove(item))
            {
                return false;
            }
            item.Dispose();
            return true;
        }

        /// <summary>Disposes every item and empties the group; the group stays usable.</summary>
        public void Clear()
        {
            IDisposable[] now = items.ToArray();
            items.Clear();
            foreach (IDisposable d in now)
            {
                d.Dispose();
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            Clear();
        }

        /// <summary>
        /// A null item gives false here, while UniRx's CompositeDisposable throws
        /// ArgumentNullException for it.
        /// </summary>
        public bool Contains(IDisposable item) { return items.Contains(item); }
        public void CopyTo(IDisposable[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
        public IEnumerator<IDisposable> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public interface ISubject<TSource, TResult> : IObserver<TSource>, IObservable<TResult>
    {
    }

    public interface ISubject<T> : ISubject<T, T>, IObserver<T>, IObservable<T>
    {
    }

    /// <summary>Sends each value to the observers subscribed at that moment.</summary>
    public class Subject<T> : ISubject<T>, IDisposable
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();
        bool stopped;
        bool disposed;
        Exception error;

        void CheckDisposed()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("Subject");
            }
        }

        public void OnNext(T value)
        {
            CheckDisposed();
            if (stopped)
            {
                return;
            }
            foreach (IObserver<T> o in observers.ToArray())
            {
                o.OnNext(value);
            }
        }

        public void OnError(Exception e)
        {
            // A null exception is accepted here and stops the subject, so later subscribers get
            // OnCompleted; UniRx throws ArgumentNullException for it.
            CheckDisposed();
            if (stopped)
            {
                return;
            }
            stopped = true;
            error = e;
            IObserver<T>[] now = observers.ToArray();
            observers.Clear();
            foreach (IObserver<T> o in now)
            {
                o.OnError(e);
            }
        }

        public void OnCompleted()
        {
            CheckDisposed();
            if (stopped)
            {
                return;
            }
            stopped = true;
            IObserver<T>[] now = observers.ToArray();
            observers.Clear();
            foreach (IObserver<T> o in now)
            {
                o.OnCompleted();
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            CheckDisposed();
            if (stopped)
            {
                if (error != null)
                {
                    observer.OnError(error);
                }
                else
                {
                    observer.OnCompleted();
                }
                return Disposable.Empty;
            }
            observers.Add(observer);
            return Disposable.Create(() => observers.Remove(observer));
        }

        public void Dispose()
        {
            disposed = true;
            observers.Clear();
        }
    }
}
