// Stand-in for UniRx (ObserveExtensions.ObserveEveryValueChanged), written from the game's callers:
// the selected value at once, then each frame it differs from the last; done when a Unity object
// source is destroyed.
using System;
using System.Collections.Generic;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    public static class ObserveExtensions
    {
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class
        {
            return Rx.Create<TProperty>(o =>
            {
                var unityObject = source as UnityEngine.Object;
                // The captured source is held strongly, so a plain (non-Unity) object never counts
                // as gone here, unlike UniRx, which holds it weakly and completes once it is
                // garbage collected.
                Func<bool> gone = () => source == null || (unityObject is object && unityObject == null);
                if (gone())
                {
                    o.OnCompleted();
                    return Disposable.Empty;
                }
                TProperty last = propertySelector(source);
                o.OnNext(last);
                IDisposable frame = null;
                frame = FrameLoop.EveryFrame(() =>
                {
                    if (gone())
                    {
                        frame.Dispose();
                        o.OnCompleted();
                        return;
                    }
                    TProperty now = propertySelector(source);
                    if (!EqualityComparer<TProperty>.Default.Equals(now, last))
                    {
                        last = now;
                        o.OnNext(now);
                    }
                });
                return frame;
            });
        }
    }
}
