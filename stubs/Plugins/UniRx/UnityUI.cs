// Stand-in for UniRx (UniRx.UnityUIComponentExtensions), written from the game's callers.
using System;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class UnityUIComponentExtensions
    {
        /// <summary>The toggle's value at subscription, then each change.</summary>
        public static IObservable<bool> OnValueChangedAsObservable(this Toggle toggle)
        {
            return Rx.Create<bool>(o =>
            {
                o.OnNext(toggle.isOn);
                UnityAction<bool> handler = o.OnNext;
                toggle.onValueChanged.AddListener(handler);
                return () => toggle.onValueChanged.RemoveListener(handler);
            });
        }
    }
}
