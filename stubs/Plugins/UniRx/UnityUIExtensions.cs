// Stand-in for UniRx (UniRx.UnityUIComponentExtensions, UnityEventExtensions), written from the game's callers.
// The value streams of Toggle, Slider and InputField send the current value on subscribe, then each change.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
    public static class UnityEventExtensions
    {
        public static IObservable<Unit> AsObservable(this UnityEvent unityEvent)
        {
            return Observable.Create<Unit>(o =>
            {
                UnityAction action = () => o.OnNext(Unit.Default);
                unityEvent.AddListener(action);
                return Disposable.Create(() => unityEvent.RemoveListener(action));
            });
        }

        public static IObservable<T> AsObservable<T>(this UnityEvent<T> unityEvent)
        {
            return Observable.Create<T>(o =>
            {
                UnityAction<T> action = v => o.OnNext(v);
                unityEvent.AddListener(action);
                return Disposable.Create(() => unityEvent.RemoveListener(action));
            });
        }
    }

    public static class UnityUIComponentExtensions
    {
        static IObservable<T> CurrentThenChanges<T>(Func<T> current, UnityEvent<T> changed)
        {
            return Observable.Create<T>(o =>
            {
                o.OnNext(current());
                return changed.AsObservable().Subscribe(o);
            });
        }

        public static IObservable<Unit> OnClickAsObservable(this Button button)
        {
            return button.onClick.AsObservable();
        }

        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
        {
            return CurrentThenChanges(() => toggle.isOn, toggle.onValueChanged);
        }

        public static IObservable<float> OnValueChangedAsObservable(this Slider slider)
        {
            return CurrentThenChanges(() => slider.value, slider.onValueChanged);
        }

        public static IObservable<string> OnValueChangedAsObservable(this InputField inputField)
        {
            return CurrentThenChanges(() => inputField.text, inputField.onValueChanged);
        }

        public static IObservable<string> OnEndEditAsObservable(this InputField inputField)
        {
            return inputField.onEndEdit.AsObservable();
        }

        public static IDisposable SubscribeToText(this IObservable<string> source, Text text)
        {
            return source.Subscribe(x => text.text = x);
        }

        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text)
        {
            return source.Subscribe(x => text.text = x == null ? "" : x.ToString());
        }

        public static IDisposable SubscribeToInteractable(this IObservable<bool> source, Selectable selectable)
        {
            return source.Subscribe(x => selectable.interactable = x);
        }
    }
}
