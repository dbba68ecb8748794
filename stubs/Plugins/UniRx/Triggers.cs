// Stand-in for UniRx (UniRx.Triggers: trigger components (update, pointer down and up) and their ...AsObservable extensions),
// written from the game's callers. Each trigger is a MonoBehaviour added on demand to the object.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>Disposes what AddTo gave it when its object is destroyed.</summary>
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        [NonSerialized] bool calledDestroy;
        [NonSerialized] bool watching;
        [NonSerialized] CompositeDisposable disposablesOnDestroy;

        public bool IsActivated { get; private set; }

        void Awake()
        {
            IsActivated = true;
        }

        void OnDestroy()
        {
            Raise();
        }

        void Raise()
        {
            if (calledDestroy)
            {
                return;
            }
            calledDestroy = true;
            disposablesOnDestroy?.Dispose();
        }

        public void AddDisposableOnDestroy(IDisposable disposable)
        {
            if (calledDestroy || this == null)
            {
                disposable.Dispose();
                return;
            }
            if (disposablesOnDestroy == null)
            {
                disposablesOnDestroy = new CompositeDisposable();
            }
            disposablesOnDestroy.Add(disposable);
            WatchWhileInactive();
        }

        // An object never activated gets no OnDestroy: until it wakes, each frame checks whether it is gone.
        void WatchWhileInactive()
        {
            if (watching || IsActivated)
            {
                return;
            }
            watching = true;
            IDisposable tick = null;
            tick = FrameLoop.EveryFrame(() =>
            {
                if (this == null)
                {
                    tick.Dispose();
                    Raise();
                }
                else if (IsActivated)
                {
                    tick.Dispose();
                    watching = false;
                }
            });
        }
    }

    /// <summary>
    /// Unlike UniRx's base class, which also hands out awake, start and destroy streams, this one
    /// only completes its subclass's stream when destroyed.
    /// </summary>
    public abstract class ObservableTriggerBase : MonoBehaviour
    {
        protected virtual void OnDestroy()
        {
            RaiseOnCompletedOnDestroy();
        }

        protected abstract void RaiseOnCompletedOnDestroy();
    }

    public class ObservableUpdateTrigger : ObservableTriggerBase
    {
        [NonSerialized] Subject<Unit> update;

        void Update()
        {
            update?.OnNext(Unit.Default);
        }

        public IObservable<Unit> UpdateAsObservable()
        {
            return update ?? (update = new Subject<Unit>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            update?.OnCompleted();
        }
    }

    /// <summary>Hands on each end of a drag on its object.</summary>
    public class ObservableEndDragTrigger : MonoBehaviour, UnityEngine.EventSystems.IEndDragHandler
    {
        [NonSerialized] Subject<UnityEngine.EventSystems.PointerEventData> onEndDrag;

        public void OnEndDrag(UnityEngine.EventSystems.PointerEventData eventData)
        {
            onEndDrag?.OnNext(eventData);
        }

        public IObservable<UnityEngine.EventSystems.PointerEventData> OnEndDragAsObservable()
        {
            return onEndDrag ?? (onEndDrag = new Subject<UnityEngine.EventSystems.PointerEventData>());
        }

        void OnDestroy()
        {
            onEndDrag?.OnCompleted();
        }
    }

    public class ObservablePointerDownTrigger : ObservableTriggerBase, IPointerDownHandler
    {
        [NonSerialized] Subject<PointerEventData> onPointerDown;

        void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
        {
            onPointerDown?.OnNext(eventData);
        }

        public IObservable<PointerEventData> OnPointerDownAsObservable()
        {
            return onPointerDown ?? (onPointerDown = new Subject<PointerEventData>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            onPointerDown?.OnCompleted();
        }
    }

    public class ObservablePointerUpTrigger : ObservableTriggerBase, IPointerUpHandler
    {
        [NonSerialized] Subject<PointerEventData> onPointerUp;

        void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
        {
            onPointerUp?.OnNext(eventData);
        }

        public IObservable<PointerEventData> OnPointerUpAsObservable()
        {
            return onPointerUp ?? (onPointerUp = new Subject<PointerEventData>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            onPointerUp?.OnCompleted();
        }
    }

    public static class ObservableTriggerExtensions
    {
        public static IObservable<UnityEngine.EventSystems.PointerEventData> OnEndDragAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<UnityEngine.EventSystems.PointerEventData>() : GetOrAdd<ObservableEndDragTrigger>(component.gameObject).OnEndDragAsObservable();
        }

        static T GetOrAdd<T>(GameObject go) where T : Component
        {
            T t = go.GetComponent<T>();
            return t != null ? t : go.AddComponent<T>();
        }

        static bool Gone(Component c)
        {
            return c == null || c.gameObject == null;
        }

        public static IObservable<Unit> UpdateAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<Unit>() : GetOrAdd<ObservableUpdateTrigger>(component.gameObject).UpdateAsObservable();
        }

        public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<PointerEventData>() : GetOrAdd<ObservablePointerDownTrigger>(component.gameObject).OnPointerDownAsObservable();
        }

        public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<PointerEventData>() : GetOrAdd<ObservablePointerUpTrigger>(component.gameObject).OnPointerUpAsObservable();
        }
    }
}
