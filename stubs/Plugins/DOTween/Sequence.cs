// Stand-in for DOTween (DG.Tweening.Sequence, DOTween.Sequence, TweenSettingsExtensions.Append), written
// from the game's callers. A sequence plays its appended tweens one after another on its own time;
// the tweens in it leave the global list and run only through it. Killing it kills them.
using System.Collections.Generic;

namespace DG.Tweening
{
    public sealed class Sequence : Tween
    {
        internal readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();

        internal Sequence()
        {
        }

        internal override void Startup()
        {
        }

        internal override void Apply(float position, bool callbacks)
        {
            foreach (var item in items)
            {
                if (position >= item.Key)
                {
                    item.Value.Goto(position - item.Key, callbacks);
                }
            }
        }

        internal override void NewLoop()
        {
            foreach (var item in items)
            {
                item.Value.Goto(0, false);
            }
        }

        internal override void DoKill()
        {
            base.DoKill();
            foreach (var item in items)
            {
                item.Value.active = false;
            }
        }
    }

    public static class DOTweenSequenceExtensions
    {
        /// <summary>Adds the tween at the sequence's end; a sequence that already started takes nothing.</summary>
        public static Sequence Append(this Sequence s, Tween t)
        {
            if (s == null || t == null || !s.active || s.startupDone || t.isSequenced || !t.active)
            {
                return s;
            }
            t.isSequenced = true;
            t.delayComplete = true;
            s.items.Add(new KeyValuePair<float, Tween>(s.duration + t.delay, t));
            s.duration += t.delay + t.FullDuration;
            return s;
        }
    }
}
