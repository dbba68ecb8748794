// Stand-in for DOTween (DG.Tweening.ShortcutExtensions: the DO... shortcuts on Transform, Camera,
// Material, SpriteRenderer, AudioSource), written from the game's callers.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static readonly System.Random random = new System.Random(1);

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

        internal static Tweener Float(Func<float> get, Action<float> set, float end, float duration, object target)
        {
            return DOTween.Make(get, set, end, duration, DOTween.Lerp, DOTween.Add, target);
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

        // Scale

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vector(() => target.localScale, v => target.localScale = v, endValue, duration, false, target);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        // Shake: random offsets within the strength (fading out if asked), back at the start when done.

        internal static Tweener Shake(Func<Vector3> get, Action<Vector3> set, Vector3 strength, float duration, int vibrato, bool snapping, bool fadeOut, object target)
        {
            Vector3 start = default;
            int n = Math.Max(1, (int)Math.Round(Math.Max(1, vibrato) * Math.Max(duration, 0.1f)));
            var points = new Vector3[n + 1];
            for (int i = 1; i < n; i++)
            {
                float fade = fadeOut ? 1 - (float)i / n : 1;
                points[i] = new Vector3(
                    strength.x * fade * (float)(random.NextDouble() * 2 - 1),
                    strength.y * fade * (float)(random.NextDouble() * 2 - 1),
                    strength.z * fade * (float)(random.NextDouble() * 2 - 1));
            }
            return DOTween.Custom(duration, target, () => start = get(), (t, loop) =>
            {
                float f = Mathf.Clamp(t, 0, 1) * n;
                int i = Math.Min(n - 1, (int)f);
                set(Snap(start + Lerp3(points[i], points[i + 1], f - i), snapping));
            });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool snapping = false, bool fadeOut = true)
        {
            return Shake(() => target.localPosition, v => target.localPosition = v, strength, duration, vibrato, snapping, fadeOut, target);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return target.DOShakeRotation(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(() => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), strength, duration, vibrato, false, fadeOut, target);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return target.DOShakeScale(duration, new Vector3(strength, strength, strength), vibrato, randomness, fadeOut);
        }

        public static Tweener DOShakeScale(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            return Shake(() => target.localScale, v => target.localScale = v, strength, duration, vibrato, false, fadeOut, target);
        }

        // Kill the tweens of a target

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // Camera

        public static Tweener DOColor(this Camera target, Color endValue, float duration)
        {
            return ColorTo(() => target.backgroundColor, c => target.backgroundColor = c, endValue, duration, target);
        }

        public static Tweener DOShakePosition(this Camera target, float duration, float strength = 3, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Transform tr = target.transform;
            return Shake(() => tr.localPosition, v => tr.localPosition = v, new Vector3(strength, strength, strength), duration, vibrato, false, fadeOut, target);
        }

        // Material

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return ColorTo(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOFade(this Material target, float endValue, float duration)
        {
            return Fade(() => target.color, c => target.color = c, endValue, duration, target);
        }

        // SpriteRenderer

        public static Tweener DOColor(this SpriteRenderer target, Color endValue, float duration)
        {
            return ColorTo(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(() => target.color, c => target.color = c, endValue, duration, target);
        }

        // AudioSource

        public static Tweener DOFade(this AudioSource target, float endValue, float duration)
        {
            return Float(() => target.volume, v => target.volume = Mathf.Clamp(v, 0, 1), endValue, duration, target);
        }
    }
}
