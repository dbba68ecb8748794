// Stand-in for UniRx (UniRx.Triggers: trigger components and their ...AsObservable extensions),
// written from the game's callers. Each trigger is a MonoBehaviour added on demand to the object.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
    /// <summary>Sends OnDestroy, and disposes what AddTo gave it when its object is destroyed.</summary>
    public class ObservableDestroyTrigger : MonoBehaviour
    {
        [NonSerialized] bool calledDestroy;
        [NonSerialized] bool watching;
        [NonSerialized] Subject<Unit> onDestroy;
        [NonSerialized] CompositeDisposable disposablesOnDestroy;

        public bool IsActivated { get; private set; }
        public bool IsCalledOnDestroy { get { return calledDestroy; } }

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
            onDestroy?.OnNext(Unit.Default);
            onDestroy?.OnCompleted();
        }

        public IObservable<Unit> OnDestroyAsObservable()
        {
            if (this == null || calledDestroy)
            {
                return Observable.Return(Unit.Default);
            }
            WatchWhileInactive();
            return onDestroy ?? (onDestroy = new Subject<Unit>());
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

    public class ObservableEnableTrigger : ObservableTriggerBase
    {
        [NonSerialized] Subject<Unit> onEnable;
        [NonSerialized] Subject<Unit> onDisable;

        void OnEnable()
        {
            onEnable?.OnNext(Unit.Default);
        }

        void OnDisable()
        {
            onDisable?.OnNext(Unit.Default);
        }

        public IObservable<Unit> OnEnableAsObservable()
        {
            return onEnable ?? (onEnable = new Subject<Unit>());
        }

        public IObservable<Unit> OnDisableAsObservable()
        {
            return onDisable ?? (onDisable = new Subject<Unit>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            onEnable?.OnCompleted();
            onDisable?.OnCompleted();
        }
    }

    /// <summary>One pointer event of the UI event system as a stream.</summary>
    public abstract class ObservablePointerTriggerBase : ObservableTriggerBase
    {
        [NonSerialized] Subject<PointerEventData> events;

        protected void Raise(PointerEventData eventData)
        {
            events?.OnNext(eventData);
        }

        internal IObservable<PointerEventData> AsObservable()
        {
            return events ?? (events = new Subject<PointerEventData>());
        }

        protected override void RaiseOnCompletedOnDestroy()
        {
            events?.OnCompleted();
        }
    }

    public class ObservablePointerClickTrigger : ObservablePointerTriggerBase, IPointerClickHandler
    {
        public void OnPointerClick(PointerEventData eventData) { Raise(eventData); }
        public IObservable<PointerEventData> OnPointerClickAsObservable() { return AsObservable(); }
    }

    public class ObservablePointerDownTrigger : ObservablePointerTriggerBase, IPointerDownHandler
    {
        public void OnPointerDown(PointerEventData eventData) { Raise(eventData); }
        public IObservable<PointerEventData> OnPointerDownAsObservable() { return AsObservable(); }
    }

    public class ObservablePointerUpTrigger : ObservablePointerTriggerBase, IPointerUpHandler
    {
        public void OnPointerUp(PointerEventData eventData) { Raise(eventData); }
        public IObservable<PointerEventData> OnPointerUpAsObservable() { return AsObservable(); }
    }

    public class ObservableDragTrigger : ObservablePointerTriggerBase, IDragHandler
    {
        public void OnDrag(PointerEventData eventData) { Raise(eventData); }
        public IObservable<PointerEventData> OnDragAsObservable() { return AsObservable(); }
    }

    public class ObservableBeginDragTrigger : ObservablePointerTriggerBase, IBeginDragHandler
    {
        public void OnBeginDrag(PointerEventData eventData) { Raise(eventData); }
        public IObservable<PointerEventData> OnBeginDragAsObservable() { return AsObservable(); }
    }

    public class ObservableEndDragTrigger : ObservablePointerTriggerBase, IEndDragHandler
    {
        public void OnEndDrag(PointerEventData eventData) { Raise(eventData); }
        public IObservable<PointerEventData> OnEndDragAsObservable() { return AsObservable(); }
    }

    public static class ObservableTriggerExtensions
    {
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

        public static IObservable<Unit> UpdateAsObservable(this GameObject gameObject)
        {
            return gameObject == null ? Observable.Empty<Unit>() : GetOrAdd<ObservableUpdateTrigger>(gameObject).UpdateAsObservable();
        }

        public static IObservable<Unit> OnDestroyAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Return(Unit.Default) : component.gameObject.OnDestroyAsObservable();
        }

        public static IObservable<Unit> OnDestroyAsObservable(this GameObject gameObject)
        {
            return gameObject == null ? Observable.Return(Unit.Default) : GetOrAdd<ObservableDestroyTrigger>(gameObject).OnDestroyAsObservable();
        }

        public static IObservable<Unit> OnEnableAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<Unit>() : GetOrAdd<ObservableEnableTrigger>(component.gameObject).OnEnableAsObservable();
        }

        public static IObservable<Unit> OnDisableAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<Unit>() : GetOrAdd<ObservableEnableTrigger>(component.gameObject).OnDisableAsObservable();
        }

        public static IObservable<PointerEventData> OnPointerClickAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<PointerEventData>() : GetOrAdd<ObservablePointerClickTrigger>(component.gameObject).OnPointerClickAsObservable();
        }

        public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<PointerEventData>() : GetOrAdd<ObservablePointerDownTrigger>(component.gameObject).OnPointerDownAsObservable();
        }

        public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<PointerEventData>() : GetOrAdd<ObservablePointerUpTrigger>(component.gameObject).OnPointerUpAsObservable();
        }

        public static IObservable<PointerEventData> OnDragAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<PointerEventData>() : GetOrAdd<ObservableDragTrigger>(component.gameObject).OnDragAsObservable();
        }

        public static IObservable<PointerEventData> OnBeginDragAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<PointerEventData>() : GetOrAdd<ObservableBeginDragTrigger>(component.gameObject).OnBeginDragAsObservable();
        }

        public static IObservable<PointerEventData> OnEndDragAsObservable(this Component component)
        {
            return Gone(component) ? Observable.Empty<PointerEventData>() : GetOrAdd<ObservableEndDragTrigger>(component.gameObject).OnEndDragAsObservable();
        }
    }
}
