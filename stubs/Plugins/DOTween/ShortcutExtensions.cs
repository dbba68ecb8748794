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

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.position, v => target.position = v, 2, endValue, duration, snapping, target);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.position, v => target.position = v, endValue, duration, snapping, target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping, target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.localPosition, v => target.localPosition = v, 1, endValue, duration, snapping, target);
        }

        // Rotate (Euler angles; without SetRelative each angle takes the short way round)

        static Tweener Rotate(Func<Quaternion> get, Action<Quaternion> set, Vector3 endValue, float duration, object target)
        {
            Vector3 start = default, to = default;
            Tweener tw = null;
            tw = DOTween.Custom(duration, target,
                () =>
                {
                    start = get().eulerAngles;
                    to = tw.isRelative ? Add3(start, endValue) : new Vector3(Near(start.x, endValue.x), Near(start.y, endValue.y), Near(start.z, endValue.z));
                },
                (t, loop) => set(Quaternion.Euler(Lerp3(start, to, loop + t))));
            return tw;
        }

        static float Near(float from, float to)
        {
            float d = (to - from) % 360f;
            if (d > 180f) d -= 360f;
            if (d < -180f) d += 360f;
            return from + d;
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return Rotate(() => target.rotation, q => target.rotation = q, endValue, duration, target);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            return Rotate(() => target.rotation, q => target.rotation = q, endValue.eulerAngles, duration, target);
        }

        // The mode's full-turn and axis variants are not told apart: the angles are tweened as above.
        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return target.DORotate(endValue, duration);
        }

        // Shake and punch: an offset that swings vibrato times and dies down, back at the start at the end

        static Tweener Swing(Func<Vector3> get, Action<Vector3> set, Vector3 strength, float duration, int vibrato, float elasticity, bool shake, object target)
        {
            Vector3 start = default;
            return DOTween.Custom(duration, target,
                () => start = get(),
                (t, loop) =>
                {
                    float fade = 1f - t;
                    float a = (float)Math.Sin(t * vibrato * Math.PI);
                    Vector3 o;
                    if (shake)
                    {
                        // Each axis swings on its own phase, so the offset wanders in every direction.
                        o = new Vector3(strength.x * a, strength.y * (float)Math.Sin(t * vibrato * Math.PI + 2.1), strength.z * (float)Math.Sin(t * vibrato * Math.PI + 4.2)) * fade;
                    }
                    else
                    {
                        // Punch: out toward strength, back past the start by elasticity, dying down.
                        o = strength * (a > 0 ? a : a * elasticity) * fade;
                    }
                    set(Add3(start, o));
                });
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10)
        {
            return target.DOShakePosition(duration, new Vector3(strength, strength, strength), vibrato);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10)
        {
            return Swing(() => target.localPosition, v => target.localPosition = v, strength, duration, vibrato, 1f, true, target);
        }

        public static Tweener DOShakeRotation(this Transform target, float duration, float strength = 90f, int vibrato = 10, float randomness = 90f)
        {
            return Swing(() => target.localEulerAngles, v => target.localEulerAngles = v, new Vector3(strength, strength, strength), duration, vibrato, 1f, true, target);
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f, bool snapping = false)
        {
            return Swing(() => target.localPosition, v => target.localPosition = Snap(v, snapping), punch, duration, vibrato, elasticity, false, target);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Swing(() => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), punch, duration, vibrato, elasticity, false, target);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1f)
        {
            return Swing(() => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity, false, target);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.localPosition, v => target.localPosition = v, 2, endValue, duration, snapping, target);
        }

        // One axis of a position; the others are left as they are each frame.
        static Tweener Axis(Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration, bool snapping, object target)
        {
            return DOTween.Make(() => get()[axis], a =>
            {
                Vector3 v = get();
                v[axis] = snapping ? Mathf.Round(a) : a;
                set(v);
            }, end, duration, DOTween.Lerp, DOTween.Add, target);
        }

        // Path: from where the target is through the points, at even speed along the segments
        // (every path type is followed as straight segments).

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(() => target.position, v => target.position = v, path, duration, target);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(() => target.localPosition, v => target.localPosition = v, path, duration, target);
        }

        static Tweener Path(Func<Vector3> get, Action<Vector3> set, Vector3[] path, float duration, object target)
        {
            Vector3[] points = null;
            float[] lengths = null;
            float total = 0;
            return DOTween.Custom(duration, target, () =>
            {
                points = new Vector3[path.Length + 1];
                points[0] = get();
                path.CopyTo(points, 1);
                lengths = new float[path.Length];
                total = 0;
                for (int i = 0; i < path.Length; i++)
                {
                    lengths[i] = Vector3.Distance(points[i], points[i + 1]);
                    total += lengths[i];
                }
            }, (t, loop) =>
            {
                float d = Mathf.Clamp01(t) * total;
                for (int i = 0; i < lengths.Length; i++)
                {
                    if (d <= lengths[i] || i == lengths.Length - 1)
                    {
                        set(Lerp3(points[i], points[i + 1], lengths[i] > 0 ? Mathf.Clamp01(d / lengths[i]) : 1f));
                        return;
                    }
                    d -= lengths[i];
                }
            });
        }

        // Shake and punch: offsets about the start that die away; the target ends where it started.

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = default(Vector3);
            var rng = new System.Random(0);
            return DOTween.Custom(duration, target, () => start = target.localPosition, (t, loop) =>
            {
                if (t >= 1f)
                {
                    target.localPosition = start;
                    return;
                }
                float s = strength * (fadeOut ? 1f - t : 1f);
                var offset = new Vector3((float)(rng.NextDouble() * 2 - 1), (float)(rng.NextDouble() * 2 - 1), (float)(rng.NextDouble() * 2 - 1)) * s;
                target.localPosition = Snap(start + offset, snapping);
            });
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.localPosition, v => target.localPosition = v, endValue, duration, snapping, target);
        }

        // Rotate (normalized lerp of the rotations; the end is given in Euler angles)

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode)
        {
            return target.DOLocalRotate(endValue, duration);
        }

        /// <summary>Local position to endValue in numJumps hops of jumpPower height.</summary>
        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            Vector3 start = default(Vector3);
            return DOTween.Custom(duration, target, () => start = target.localPosition, (t, loop) =>
            {
                float hop = (float)Math.Abs(Math.Sin(t * Math.PI * Math.Max(1, numJumps))) * jumpPower;
                target.localPosition = Snap(Lerp3(start, endValue, t) + new Vector3(0, t >= 1f ? 0 : hop, 0), snapping);
            });
        }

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

        /// <summary>Sends the target's tweens to their end (their OnComplete runs) and ends them.</summary>
        public static int DOComplete(this Component target)
        {
            return DOTween.Kill(target, true);
        }

        // SpriteRenderer

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return Fade(() => target.color, c => target.color = c, endValue, duration, target);
        }
    }
}
