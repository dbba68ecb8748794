// Stand-in for DOTween (DG.Tweening.Sequence), written from the game's callers.
// A sequence holds tweens and callbacks at times on its own timeline (Append after the end so far,
// Join with the last appended, Insert at a time); moving the sequence moves each held tween to its
// own place on that timeline, and the sequence completes after the last one ends.
using System;
using System.Collections.Generic;

namespace DG.Tweening
{
    /// <summary>
    /// Holds items on its own timeline, each either a tween placed at a time or a callback. Adding
    /// a tween marks it sequenced, so the frame hook skips it, and stretches duration to cover its
    /// delay and full length. Apply moves each tween to the sequence position minus its start and
    /// delay. It fires each callback once the position passes its time, and re-arms the callback
    /// when the position goes back before it.
    /// </summary>
    public sealed class Sequence : Tween
    {
        sealed class Item
        {
            public float at;
            public Tween tween;
            public TweenCallback callback;
            public bool fired;
        }

        readonly List<Item> items = new List<Item>();
        internal float lastAppendAt;

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        internal void AddTween(float at, Tween t)
        {
            if (t == null)
            {
                return;
            }
            t.isSequenced = true;
            items.Add(new Item { at = at, tween = t });
            duration = Math.Max(duration, at + t.delay + t.FullDuration);
        }

        internal void AddCallback(float at, TweenCallback callback)
        {
            items.Add(new Item { at = at, callback = callback });
            duration = Math.Max(duration, at);
        }

        /// <summary>Moves everything held later by d, making room at the start.</summary>
        internal void Shift(float d)
        {
            foreach (Item item in items)
            {
                item.at += d;
            }
            lastAppendAt += d;
            duration += d;
        }

        internal override void Startup() { }

        internal override void Apply(float position, bool callbacks)
        {
            foreach (Item item in items.ToArray())
            {
                if (!active)
                {
                    return;
                }
                if (item.callback != null)
                {
                    if (position < item.at)
                    {
                        item.fired = false;
                    }
                    else if (!item.fired)
                    {
                        item.fired = true;
                        if (callbacks)
                        {
                            item.callback();
                        }
                    }
                    continue;
                }
                float local = position - item.at - item.tween.delay;
                if (local < 0 && !item.tween.startupDone)
                {
                    continue;
                }
                item.tween.delayComplete = true;
                item.tween.Goto(local, callbacks);
            }
        }

        internal override void NewLoop()
        {
            foreach (Item item in items)
            {
                item.fired = false;
                if (item.tween != null)
                {
                    item.tween.fullPosition = 0;
                    item.tween.completedLoops = 0;
                    item.tween.isComplete = false;
                }
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (Item item in items)
            {
                if (item.tween != null)
                {
                    item.tween.DoKill();
                }
            }
        }
    }

    public static class TweenSequenceExtensions
    {
        // As DOTween's safe mode, adding to a missing or killed sequence does nothing.
        public static Sequence Append(this Sequence s, Tween t)
        {
            // Only a missing or killed sequence is refused here; DOTween also refuses additions
            // once a sequence has started or been nested.
            if (s == null || !s.active)
            {
                return s;
            }
            s.lastAppendAt = s.duration;
            s.AddTween(s.duration, t);
            return s;
        }

        public static Sequence Join(this Sequence s, Tween t)
        {
            if (s == null || !s.active)
            {
                return s;
            }
            s.AddTween(s.lastAppendAt, t);
            return s;
        }

        public static Sequence Insert(this Sequence s, float atPosition, Tween t)
        {
            if (s == null || !s.active)
            {
                return s;
            }
            s.AddTween(atPosition, t);
            return s;
        }

        public static Sequence Prepend(this Sequence s, Tween t)
        {
            if (s == null || !s.active || t == null)
            {
                return s;
            }
            s.Shift(t.delay + t.FullDuration);
            s.AddTween(0, t);
            return s;
        }

        public static Sequence PrependInterval(this Sequence s, float interval)
        {
            s.Shift(Math.Max(0, interval));
            return s;
        }

        public static Sequence AppendInterval(this Sequence s, float interval)
        {
            s.lastAppendAt = s.duration;
            s.duration += Math.Max(0, interval);
            return s;
        }

        public static Sequence AppendCallback(this Sequence s, TweenCallback callback)
        {
            s.AddCallback(s.duration, callback);
            return s;
        }

        public static Sequence InsertCallback(this Sequence s, float atPosition, TweenCallback callback)
        {
            s.AddCallback(atPosition, callback);
            return s;
        }
    }
}
