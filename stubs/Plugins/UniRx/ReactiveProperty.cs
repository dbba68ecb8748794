// Stand-in for UniRx (UniRx.ReactiveProperty), written from the game's callers.
// Subscribing sends the current value; setting Value notifies only when it changes.
using System;
using System.Collections.Generic;

namespace UniRx
{
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>, IDisposable
    {
        static readonly IEqualityComparer<T> comparer = EqualityComparer<T>.Default;

        [UnityEngine.SerializeField]
        T value;

        [NonSerialized]
        Subject<T> publisher;

        [NonSerialized]
        bool disposed;

        public ReactiveProperty() : this(default(T)) { }

        public ReactiveProperty(T initialValue)
        {
            value = initialValue;
        }

        protected virtual IEqualityComparer<T> EqualityComparer { get { return comparer; } }

        public T Value
        {
            get { return value; }
            set
            {
                if (EqualityComparer.Equals(this.value, value))
                {
                    return;
                }
                SetValueAndForceNotify(value);
            }
        }

        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            if (!disposed)
            {
                publisher?.OnNext(value);
            }
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            if (disposed)
            {
                observer.OnCompleted();
                return Disposable.Empty;
            }
            if (publisher == null)
            {
                publisher = new Subject<T>();
            }
            observer.OnNext(value);
            return publisher.Subscribe(observer);
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            Subject<T> p = publisher;
            publisher = null;
            if (p != null)
            {
                p.OnCompleted();
                p.Dispose();
            }
        }

        public override string ToString()
        {
            return value == null ? "(null)" : value.ToString();
        }
    }

    /// <summary>
    /// ReactiveProperty of int, as a serializable field type.
    /// </summary>
    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }

        public IntReactiveProperty(int initialValue) : base(initialValue) { }
    }

    /// <summary>
    /// ReactiveProperty of float, as a serializable field type.
    /// </summary>
    [Serializable]
    public class FloatReactiveProperty : ReactiveProperty<float>
    {
        public FloatReactiveProperty() { }

        public FloatReactiveProperty(float initialValue) : base(initialValue) { }
    }

    /// <summary>
    /// ReactiveProperty of bool, as a serializable field type.
    /// </summary>
    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty() { }

        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }
}
