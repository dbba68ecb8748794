// Stand-in for UniRx (UniRx.Toolkit.ObjectPool), written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Toolkit
{
    /// <summary>Keeps returned components for reuse; Rent makes a new one when the pool is empty.</summary>
    public abstract class ObjectPool<T> : IDisposable where T : Component
    {
        Queue<T> q;
        bool disposed;

        protected int MaxPoolCount { get { return int.MaxValue; } }

        protected abstract T CreateInstance();

        protected virtual void OnBeforeRent(T instance)
        {
            instance.gameObject.SetActive(true);
        }

        protected virtual void OnBeforeReturn(T instance)
        {
            instance.gameObject.SetActive(false);
        }

        protected virtual void OnClear(T instance)
        {
            if (instance == null)
            {
                return;
            }
            UnityEngine.Object.Destroy(instance.gameObject);
        }

        public int Count { get { return q == null ? 0 : q.Count; } }

        public T Rent()
        {
            if (disposed)
            {
                throw new ObjectDisposedException("ObjectPool was already disposed.");
            }
            if (q == null)
            {
                q = new Queue<T>();
            }
            T instance = null;
            while (q.Count > 0 && instance == null)
            {
                instance = q.Dequeue();
            }
            if (instance == null)
            {
                instance = CreateInstance();
            }
            OnBeforeRent(instance);
            return instance;
        }

        public void Return(T instance)
        {
            if (disposed)
            {
                throw new ObjectDisposedException("ObjectPool was already disposed.");
            }
            if (instance == null)
            {
                throw new ArgumentNullException(nameof(instance));
            }
            if (q == null)
            {
                q = new Queue<T>();
            }
            if (q.Count + 1 == MaxPoolCount)
            {
                throw new InvalidOperationException("Reached Max PoolSize");
            }
            OnBeforeReturn(instance);
            q.Enqueue(instance);
        }

        public void Clear(bool callOnBeforeRent = false)
        {
            if (q == null)
            {
                return;
            }
            while (q.Count != 0)
            {
                T instance = q.Dequeue();
                if (callOnBeforeRent && instance != null)
                {
                    OnBeforeRent(instance);
                }
                OnClear(instance);
            }
        }

        public void Dispose()
        {
            if (disposed)
            {
                return;
            }
            disposed = true;
            Clear(false);
        }
    }
}
