// Stand-in for DOTween (DG.Tweening.Tween, Tweener, Sequence), written from the game's callers.
// A tween runs on frame time: after its delay it moves its position by Time.deltaTime each frame,
// applies its eased value (per loop, Restart/Yoyo/Incremental) and fires its callbacks in order.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        public object id;
        public object target;
        public float timeScale = 1f;

        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease easeType = Ease.OutQuad;
        internal float easeOvershoot = 1.70158f;
        internal float easePeriod;
        internal bool isRelative;
        internal bool autoKill = true;
        internal bool ignoreTimeScale;
        internal bool isSequenced;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool startupDone;
        internal bool playedOnce;
        internal bool isComplete;
        internal bool delayComplete;
        internal float elapsedDelay;
        internal float fullPosition;
        internal int completedLoops;
        internal GameObject linkedTo;
        internal TweenCallback onStart, onPlay, onUpdate, onStepComplete, onComplete, onKill;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        /// <summary>Captures start values (first time the tween is reached, after its delay).</summary>
        internal abstract void Startup();

        /// <summary>Applies the state at a position inside the current loop.</summary>
        internal abstract void Apply(float position, bool callbacks);

        /// <summary>Called when a new loop begins.</summary>
        internal virtual void NewLoop() { }

        internal void EnsureStartup(bool callbacks)
        {
            if (startupDone)
            {
                return;
            }
            startupDone = true;
            Startup();
            if (callbacks)
            {
                onStart?.Invoke();
            }
        }

        /// <summary>
        /// Moves to a position counted after the delay over all loops. Moving forward applies each
        /// loop crossed and fires OnUpdate, OnStepComplete per loop and OnComplete; moving back
        /// only applies the state. inner says whether a sequence fires the callbacks inside it.
        /// </summary>
        internal void Goto(float to, bool callbacks, bool inner = true)
        {
            inner = inner && callbacks;
            EnsureStartup(callbacks);
            if (!active)
            {
                return;
            }
            if (to < 0)
            {
                to = 0;
            }
            if (loops >= 0 && to > FullDuration)
            {
                to = FullDuration;
            }
            if (to < fullPosition)
            {
                isComplete = false;
                int loop = duration > 0 ? (int)(to / duration) : 0;
                if (loops >= 0 && loop >= loops)
                {
                    loop = Math.Max(0, loops - 1);
                }
                completedLoops = loop;
                fullPosition = to;
                Apply(to - loop * duration, false);
                return;
            }
            if (isComplete)
            {
                return;
            }
            int crossed = 0;
            bool completedNow = false;
            while (active)
            {
                float loopStart = completedLoops * duration;
                float loopEnd = loopStart + duration;
                if (to < loopEnd)
                {
                    fullPosition = to;
                    Apply(to - loopStart, inner);
                    break;
                }
                Apply(duration, inner);
                fullPosition = loopEnd;
                completedLoops++;
                crossed++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    isComplete = true;
                    completedNow = true;
                    break;
                }
                NewLoop();
                if (duration <= 0)
                {
                    break;
                }
            }
            if (!callbacks)
            {
                return;
            }
            if (active)
            {
                onUpdate?.Invoke();
            }
            for (int i = 0; i < crossed && active; i++)
            {
                onStepComplete?.Invoke();
            }
            if (completedNow && active)
            {
                onComplete?.Invoke();
            }
        }

        /// <summary>Eased fraction of the loop at this position (Yoyo runs odd loops backwards).</summary>
        internal float EasedFraction(float position)
        {
            float t = duration > 0 ? Math.Max(0f, Math.Min(1f, position / duration)) : 1f;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1)
            {
                t = 1 - t;
            }
            return EaseCurves.Evaluate(easeType, t, easeOvershoot, easePeriod);
        }

        internal bool TargetGone()
        {
            if (target is UnityEngine.Object o && o == null)
            {
                return true;
            }
            return !ReferenceEquals(linkedTo, null) && linkedTo == null;
        }

        /// <summary>One frame of a top-level tween.</summary>
        internal void Update(float dt)
        {
            if (!active || !isPlaying || isComplete)
            {
                return;
            }
            if (TargetGone())
            {
                DoKill();
                return;
            }
            dt *= timeScale;
            if (!delayComplete)
            {
                elapsedDelay += dt;
                if (elapsedDelay < delay)
                {
                    return;
                }
                dt = elapsedDelay - delay;
                delayComplete = true;
            }
            EnsureStartup(true);
            if (!playedOnce && active)
            {
                playedOnce = true;
                onPlay?.Invoke();
            }
            if (!active)
            {
                return;
            }
            Goto(fullPosition + dt, true);
            if (active && isComplete && autoKill)
            {
                DoKill();
            }
        }

        internal void DoComplete(bool callbacks)
        {
            if (!active || isComplete || loops < 0 || isSequenced)
            {
                return;
            }
            delayComplete = true;
            Goto(FullDuration, true, callbacks);
            if (active && autoKill)
            {
                DoKill();
            }
        }

        internal virtual void DoKill()
        {
            if (!active)
            {
                return;
            }
            active = false;
            isPlaying = false;
            onKill?.Invoke();
        }

        internal void DoRewind(bool includeDelay)
        {
            if (startupDone && fullPosition > 0)
            {
                Goto(0, false);
            }
            fullPosition = 0;
            completedLoops = 0;
            isComplete = false;
            Rewound();
            if (includeDelay)
            {
                elapsedDelay = 0;
                delayComplete = delay <= 0;
            }
        }

        internal virtual void Rewound() { }
    }

    /// <summary>A tween of one value: start captured at startup, then set from the eased fraction.</summary>
    public class Tweener : Tween
    {
        internal Action startup;
        internal Action<float, int> setter;

        internal Tweener(float duration)
        {
            this.duration = Math.Max(0, duration);
        }

        internal override void Startup()
        {
            startup?.Invoke();
        }

        internal override void Apply(float position, bool callbacks)
        {
            setter(EasedFraction(position), loopType == LoopType.Incremental ? completedLoops : 0);
        }
    }

    /// <summary>Tweens and callbacks placed on one timeline.</summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
        }

        readonly List<Item> items = new List<Item>();
        float lastLocal = -1;
        internal float lastInsertAt;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void Insert(float at, Tween t)
        {
            if (t == null || t.isSequenced || !t.active)
            {
                return;
            }
            t.isSequenced = true;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            lastInsertAt = at;
            items.Add(new Item { at = at + t.delay, tween = t });
            duration = Math.Max(duration, at + t.delay + t.FullDuration);
        }

        internal void InsertCallback(float at, TweenCallback callback)
        {
            items.Add(new Item { at = at, callback = callback });
            duration = Math.Max(duration, at);
        }

        internal void Shift(float by)
        {
            foreach (Item item in items)
            {
                item.at += by;
            }
            duration += by;
        }

        internal override void Startup() { }

        internal override void Apply(float position, bool callbacks)
        {
            float local = position;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1)
            {
                local = duration - position;
            }
            if (easeType != Ease.Linear && duration > 0)
            {
                local = EaseCurves.Evaluate(easeType, local / duration, easeOvershoot, easePeriod) * duration;
            }
            MoveTo(local, callbacks);
        }

        void MoveTo(float local, bool callbacks)
        {
            int count = items.Count;
            if (local >= lastLocal)
            {
                for (int i = 0; i < count && active; i++)
                {
                    Item item = items[i];
                    if (item.callback != null)
                    {
                        if (callbacks && lastLocal < item.at && item.at <= local)
                        {
                            item.callback();
                        }
                    }
                    else if (local >= item.at && lastLocal < item.at + item.tween.FullDuration)
                    {
                        item.tween.Goto(local - item.at, callbacks);
                    }
                    else if (local >= item.at && !item.tween.startupDone)
                    {
                        item.tween.Goto(local - item.at, callbacks);
                    }
                }
            }
            else
            {
                for (int i = count - 1; i >= 0 && active; i--)
                {
                    Item item = items[i];
                    if (item.callback != null)
                    {
                        if (callbacks && local < item.at && item.at <= lastLocal)
                        {
                            item.callback();
                        }
                    }
                    else if (item.tween.startupDone && local < item.at + item.tween.FullDuration && lastLocal > item.at)
                    {
                        item.tween.Goto(Math.Max(0, local - item.at), false);
                    }
                }
            }
            lastLocal = local;
        }

        internal override void NewLoop()
        {
            if (loopType != LoopType.Yoyo)
            {
                MoveTo(0, false);
                lastLocal = -1;
            }
        }

        internal override void Rewound()
        {
            lastLocal = -1;
        }

        internal override void DoKill()
        {
            if (!active)
            {
                return;
            }
            base.DoKill();
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.active = false;
                }
            }
        }
    }
}
