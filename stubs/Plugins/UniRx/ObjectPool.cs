// Stand-in for UniRx (UniRx.Toolkit.ObjectPool), written from the game's callers.
// Rent hands out a kept instance or a new one (CreateInstance) and activates it; Return
// deactivates it and keeps it for the next Rent.
using System.Collections.Generic;
using UnityEngine;

namespace UniRx.Toolkit
{
    public abstract class ObjectPool<T> where T : Component
    {
        Queue<T> q;

        protected abstract T CreateInstance();

        protected virtual void OnBeforeRent(T instance)
        {
            instance.gameObject.SetActive(true);
        }

        protected virtual void OnBeforeReturn(T instance)
        {
            instance.gameObject.SetActive(false);
        }

        public T Rent()
        {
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
            if (q == null)
            {
                q = new Queue<T>();
            }
            if (q.Contains(instance))
            {
                return;
            }
            OnBeforeReturn(instance);
            q.Enqueue(instance);
        }

        // Forgets the kept instances; aDestroy destroys their objects too.
        public void Clear(bool aDestroy)
        {
            while (q != null && q.Count > 0)
            {
                T instance = q.Dequeue();
                if (aDestroy && instance != null) Object.Destroy(instance.gameObject);
            }
        }
    }
}
