// Stand-in for DOTween (DG.Tweening.ShortcutExtensions: the DO... shortcuts on Transform, Component and
// SpriteRenderer), written from the game's callers.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static Vector3 Lerp3(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static Vector3 Add3(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        internal static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), Mathf.Round(v.z)) : v;
        }

        internal static Tweener Vector(Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping, object target)
        {
            return DOTween.Make(get, v => set(Snap(v, snapping)), end, duration, Lerp3, Add3, target);
        }

        internal static Tweener ColorTo(Func<Color> get, Action<Color> set, Color end, float duration, object target)
        {
            return DOTween.Make(get, set, end, duration, Color.LerpUnclamped, (a, b) => a + b, target);
        }

        internal static Tweener Fade(Func<Color> get, Action<Color> set, float end, float duration, object target)
        {
            return DOTween.Make(() => get().a, a =>
            {
                Color c = get();
                c.a = a;
                set(c);
            }, end, duration, DOTween.Lerp, DOTween.Add, target);
        }

        // Move

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.localPosition, v => target.localPosition = v, endValue, duration, snapping, target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.localPosition.x, x =>
            {
                Vector3 p = target.localPosition;
                p.x = snapping ? Mathf.Round(x) : x;
                target.localPosition = p;
            }, endValue, duration, DOTween.Lerp, DOTween.Add, target);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.localPosition.z, z => target.localPosition = new Vector3(target.localPosition.x, target.localPosition.y, snapping ? Mathf.Round(z) : z), endValue, duration, DOTween.Lerp, DOTween.Add, target);
        }

        // Rotate (normalized lerp of the rotations; the end is given in Euler angles)

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return DOTween.Make(() => target.localRotation, q => target.localRotation = q, Quaternion.Euler(endValue), duration, (a, b, t) =>
            {
                if (a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w < 0f) b = new Quaternion(-b.x, -b.y, -b.z, -b.w);
                var q = new Quaternion(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t, a.w + (b.w - a.w) * t);
                float m = Mathf.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
                return m > 0f ? new Quaternion(q.x / m, q.y / m, q.z / m, q.w / m) : b;
            }, (a, b) => a * b, target);
        }

        // Scale

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(() => target.localScale, v => target.localScale = v, endValue, duration, false, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(() => target.localScale.x, x => target.localScale = new Vector3(x, target.localScale.y, target.localScale.z), endValue, duration, DOTween.Lerp, DOTween.Add, target);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return DOTween.Make(() => target.localScale.y, y => target.localScale = new Vector3(target.localScale.x, y, target.localScale.z), endValue, duration, DOTween.Lerp, DOTween.Add, target);
        }

        /// <summary>
        /// Shakes the scale around its start by up to strength, vibrato times, dying out (fadeOut)
        /// and ending at the start scale.
        /// </summary>
        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool fadeOut = true)
        {
            Vector3 start = default;
            return DOTween.Custom(duration, target, () => start = target.localScale, (t, loop) =>
            {
                float left = t >= 1f ? 0f : (fadeOut ? 1f - t : 1f);
                float d = strength * left * (float)Math.Sin(t * vibrato * 2f * Math.PI);
                target.localScale = new Vector3(start.x + d, start.y + d, start.z + d);
            });
        }

        // Kill the tweens of a target

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // SpriteRenderer

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(() => target.color, c => target.color = c, endValue, duration, target);
        }
    }
}
