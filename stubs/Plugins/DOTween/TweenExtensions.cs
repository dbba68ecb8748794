// Stand-in for DOTween (DG.Tweening.TweenSettingsExtensions, TweenExtensions), written from the game's callers.
using System;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            t.easeType = ease == Ease.Unset ? Ease.OutQuad : ease;
            return t;
        }

        /// <summary>The end value is taken as an offset from the start.</summary>
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween
        {
            t.isRelative = isRelative;
            return t;
        }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        {
            if (!t.startupDone)
            {
                t.delay = Math.Max(0, delay);
                t.delayComplete = t.delay <= 0;
            }
            return t;
        }

        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops < 0 ? -1 : Math.Max(1, loops);
            return t;
        }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            t.SetLoops(loops);
            t.loopType = loopType;
            return t;
        }

        public static T SetTarget<T>(this T t, object target) where T : Tween
        {
            t.target = target;
            return t;
        }

        /// <summary>The end value is taken as an offset from the start value.</summary>
        public static T SetRelative<T>(this T t) where T : Tween
        {
            if (!t.startupDone)
            {
                t.isRelative = true;
            }
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }

        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
    }

    public static class TweenExtensions
    {
        /// <summary>Moves to that time (after the delay); with andPlay false it stays paused there.</summary>
        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            if (t == null)
            {
                return;
            }
            t.Goto(to, false);
            if (!andPlay)
            {
                t.Pause();
            }
        }

        public static bool IsPlaying(this Tween t) { return t.active && t.isPlaying && !t.isComplete; }

        /// <summary>Jumps to the end, firing OnComplete.</summary>
        public static void Complete(this Tween t)
        {
            if (t != null)
            {
                t.DoComplete(true);
            }
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            if (t == null || !t.active || t.isSequenced)
            {
                return;
            }
            if (complete)
            {
                t.DoComplete(true);
            }
            t.DoKill();
        }

        /// <summary>Jumps to the end (firing OnComplete when withCallbacks); nothing for a null tween.</summary>
        public static void Complete(this Tween t, bool withCallbacks)
        {
            if (t == null)
            {
                return;
            }
            t.DoComplete(withCallbacks);
        }

        /// <summary>Plays again from the start (after its delay).</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t == null)
            {
                return;
            }
            t.Goto(0, false);
            t.fullPosition = 0;
            t.completedLoops = 0;
            t.isComplete = false;
            t.elapsedDelay = 0;
            t.delayComplete = !includeDelay || t.delay <= 0;
            if (!t.active)
            {
                t.active = true;
                DOTween.Add(t);
            }
            t.isPlaying = true;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isPlaying = false;
            }
            return t;
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t != null && t.active)
            {
                t.isPlaying = true;
            }
            return t;
        }
    }
}
