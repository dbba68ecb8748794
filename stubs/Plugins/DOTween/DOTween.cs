// Stand-in for DOTween (DG.Tweening.DOTween), written from the game's callers.
// Tweens advance from a hook in UnityEngine.Host.FrameHooks (registered on the first tween);
// Host.OnReset kills them all.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Keeps one list of live tweens and steps it from a single frame hook, which the first Add
    /// registers along with a reset handler. Each frame works on a copy of the list, so tweens
    /// created during an update wait for the next frame; sequenced or inactive tweens are skipped,
    /// and dead ones are dropped afterwards. Make reads the start value from the getter at startup,
    /// not at creation. The To overloads return a plain Tweener, where DOTween returns TweenerCore.
    /// </summary>
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static readonly Action hook = Update;
        static bool resetHooked;

        internal static T Add<T>(T t) where T : Tween
        {
            if (!Host.FrameHooks.Contains(hook))
            {
                Host.FrameHooks.Add(hook);
            }
            if (!resetHooked)
            {
                resetHooked = true;
                Host.OnReset += () =>
                {
                    foreach (Tween t in tweens)
                    {
                        t.active = false;
                    }
                    tweens.Clear();
                };
            }
            tweens.Add(t);
            return t;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            float unscaled = Time.unscaledDeltaTime;
            Tween[] now = tweens.ToArray();
            foreach (Tween t in now)
            {
                if (t.isSequenced || !t.active)
                {
                    continue;
                }
                try
                {
                    t.Update(t.ignoreTimeScale ? unscaled : dt);
                }
                catch (Exception e)
                {
                    // As DOTween's safe mode: a tween whose target fails is killed and reported.
                    Debug.LogWarning("DOTween: tween killed after an error in its target or callback: " + e);
                    t.DoKill();
                }
            }
            tweens.RemoveAll(t => !t.active || t.isSequenced);
        }

        internal static Tweener Make<T>(Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp, Func<T, T, T> add, object target)
        {
            var tw = new Tweener(duration) { target = target };
            T start = default, to = default;
            tw.startup = () =>
            {
                start = get();
                to = tw.isRelative && add != null ? add(start, end) : end;
            };
            tw.setter = (t, loop) => set(lerp(start, to, loop + t));
            return Add(tw);
        }

        internal static Tweener Custom(float duration, object target, Action startup, Action<float, int> setter)
        {
            return Add(new Tweener(duration) { target = target, startup = startup, setter = setter });
        }

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static float Lerp(float a, float b, float t) { return a + (b - a) * t; }
        internal static float Add(float a, float b) { return a + b; }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return Make(() => getter(), v => setter(v), endValue, duration, Lerp, Add, null);
        }

        /// <summary>An int tween: the value rounded from the eased float.</summary>
        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            return Make<float>(() => getter(), v => setter((int)Math.Round(v)), endValue, duration, Lerp, Add, null);
        }

        /// <summary>A virtual tween: calls setter with a float going from startValue to endValue.</summary>
        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return Make(() => startValue, v => setter(v), endValue, duration, Lerp, Add, null);
        }

        /// <summary>Tweens only the alpha of a Color value.</summary>
        public static Tweener ToAlpha(DOGetter<Color> getter, DOSetter<Color> setter, float endValue, float duration)
        {
            Color start = default;
            Tweener tw = null;
            tw = Custom(duration, null,
                () => start = getter(),
                (t, loop) =>
                {
                    float to = tw.isRelative ? start.a + endValue : endValue;
                    Color c = getter();
                    c.a = Lerp(start.a, to, loop + t);
                    setter(c);
                });
            return tw;
        }

        static bool Matches(Tween t, object targetOrId)
        {
            return t.active && !t.isSequenced && targetOrId != null && (Equals(t.target, targetOrId) || Equals(t.id, targetOrId));
        }


        /// <summary>Kills the tweens with this target or id; returns how many.</summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (Matches(t, targetOrId))
                {
                    t.Kill(complete);
                    n++;
                }
            }
            return n;
        }

        /// <summary>The running tweens that are paused, or null when there are none.</summary>
        public static List<Tween> PausedTweens()
        {
            List<Tween> paused = tweens.FindAll(t => t.active && !t.isSequenced && !t.isPlaying);
            return paused.Count == 0 ? null : paused;
        }
    }
}
