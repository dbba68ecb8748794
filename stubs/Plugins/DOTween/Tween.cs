// Stand-in for DOTween (DG.Tweening.Tween, Tweener), written from the game's callers.
// A tween runs on frame time: after its delay it moves its position by Time.deltaTime each frame,
// applies its eased value (per loop, Restart/Yoyo/Incremental) and fires OnComplete at the end.
using System;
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
        internal bool isRelative;
        internal bool autoKill = true;
        internal bool ignoreTimeScale;
        internal bool isSequenced;
        internal bool active = true;
        internal bool isPlaying = true;
        internal bool startupDone;
        internal bool isComplete;
        internal bool delayComplete;
        internal float elapsedDelay;
        internal float fullPosition;
        internal int completedLoops;
        internal GameObject linkedTo;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        internal TweenCallback onKill;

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

        internal void EnsureStartup()
        {
            if (startupDone)
            {
                return;
            }
            startupDone = true;
            Startup();
            onStart?.Invoke();
        }

        /// <summary>
        /// Moves to a position counted after the delay over all loops. Moving forward applies each
        /// loop crossed and fires OnComplete; moving back only applies the state. inner says whether
        /// a sequence fires the callbacks inside it.
        /// </summary>
        internal void Goto(float to, bool callbacks, bool inner = true)
        {
            inner = inner && callbacks;
            EnsureStartup();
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
            if (callbacks && completedNow && active)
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
            return EaseCurves.Evaluate(easeType, t);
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
            EnsureStartup();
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
}
