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

        internal static Tweener Axis(Func<Vector3> get, Action<Vector3> set, int axis, float end, float duration, bool snapping, object target)
        {
            return DOTween.Make(() => get()[axis], v =>
            {
                Vector3 p = get();
                p[axis] = snapping ? Mathf.Round(v) : v;
                set(p);
            }, end, duration, DOTween.Lerp, DOTween.Add, target);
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

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.position, v => target.position = v, endValue, duration, snapping, target);
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.position, v => target.position = v, 0, endValue, duration, snapping, target);
        }

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.position, v => target.position = v, 1, endValue, duration, snapping, target);
        }

        public static Tweener DOMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.position, v => target.position = v, 2, endValue, duration, snapping, target);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vector(() => target.localPosition, v => target.localPosition = v, endValue, duration, snapping, target);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping, target);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.localPosition, v => target.localPosition = v, 1, endValue, duration, snapping, target);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(() => target.localPosition, v => target.localPosition = v, 2, endValue, duration, snapping, target);
        }

        // Rotate

        static Tweener Rotate(Transform target, bool local, Vector3 endValue, float duration, RotateMode mode)
        {
            Quaternion startQ = default;
            Vector3 start = default, change = default;
            Tweener tw = null;
            tw = DOTween.Custom(duration, target,
                () =>
                {
                    startQ = local ? target.localRotation : target.rotation;
                    start = local ? target.localEulerAngles : target.eulerAngles;
                    if (mode == RotateMode.Fast && !tw.isRelative)
                    {
                        change = new Vector3(Mathf.DeltaAngle(start.x, endValue.x), Mathf.DeltaAngle(start.y, endValue.y), Mathf.DeltaAngle(start.z, endValue.z));
                    }
                    else if (mode == RotateMode.FastBeyond360 && !tw.isRelative)
                    {
                        change = endValue - start;
                    }
                    else
                    {
                        change = endValue;
                    }
                },
                (t, loop) =>
                {
                    float k = loop + t;
                    Quaternion q;
                    if (mode == RotateMode.WorldAxisAdd)
                    {
                        q = Quaternion.Euler(change * k) * startQ;
                    }
                    else if (mode == RotateMode.LocalAxisAdd)
                    {
                        q = startQ * Quaternion.Euler(change * k);
                    }
                    else
                    {
                        q = Quaternion.Euler(start + change * k);
                    }
                    if (local)
                    {
                        target.localRotation = q;
                    }
                    else
                    {
                        target.rotation = q;
                    }
                });
            return tw;
        }

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, false, endValue, duration, mode);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, true, endValue, duration, mode);
        }

        public static Tweener DORotateQuaternion(this Transform target, Quaternion endValue, float duration)
        {
            Quaternion start = default;
            return DOTween.Custom(duration, target, () => start = target.rotation, (t, loop) => target.rotation = Quaternion.SlerpUnclamped(start, endValue, t));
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
            return Axis(() => target.localScale, v => target.localScale = v, 0, endValue, duration, false, target);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(() => target.localScale, v => target.localScale = v, 1, endValue, duration, false, target);
        }

        // Punch: a damped back-and-forth around the start, back at the start when done.

        internal static Tweener Punch(Func<Vector3> get, Action<Vector3> set, Vector3 punch, float duration, int vibrato, float elasticity, bool snapping, object target)
        {
            Vector3 start = default;
            return DOTween.Custom(duration, target, () => start = get(), (t, loop) =>
            {
                float s = (float)Math.Sin(Math.Max(1, vibrato) * Math.PI * t);
                if (s < 0)
                {
                    s *= Mathf.Clamp(elasticity, 0, 1);
                }
                set(Snap(start + punch * (s * (1 - t)), snapping));
            });
        }

        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1, bool snapping = false)
        {
            return Punch(() => target.localPosition, v => target.localPosition = v, punch, duration, vibrato, elasticity, snapping, target);
        }

        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Punch(() => target.localScale, v => target.localScale = v, punch, duration, vibrato, elasticity, false, target);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
        {
            return Punch(() => target.localEulerAngles, v => target.localRotation = Quaternion.Euler(v), punch, duration, vibrato, elasticity, false, target);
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

        // Path: from the current position through the waypoints at constant speed.

        static Tweener Path(Func<Vector3> get, Action<Vector3> set, Vector3[] path, float duration, PathType pathType, int resolution, object target)
        {
            var poly = new List<Vector3>();
            var lengths = new List<float>();
            return DOTween.Custom(duration, target,
                () =>
                {
                    var pts = new List<Vector3> { get() };
                    pts.AddRange(path ?? new Vector3[0]);
                    poly.Clear();
                    poly.Add(pts[0]);
                    for (int i = 0; i + 1 < pts.Count; i++)
                    {
                        if (pathType == PathType.Linear)
                        {
                            poly.Add(pts[i + 1]);
                            continue;
                        }
                        Vector3 p0 = pts[Math.Max(0, i - 1)], p1 = pts[i], p2 = pts[i + 1], p3 = pts[Math.Min(pts.Count - 1, i + 2)];
                        int steps = Math.Max(1, resolution);
                        for (int k = 1; k <= steps; k++)
                        {
                            float u = (float)k / steps, u2 = u * u, u3 = u2 * u;
                            poly.Add((p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * u2 + (p1 * 3 - p0 - p2 * 3 + p3) * u3) * 0.5f);
                        }
                    }
                    lengths.Clear();
                    lengths.Add(0);
                    for (int i = 1; i < poly.Count; i++)
                    {
                        lengths.Add(lengths[i - 1] + (poly[i] - poly[i - 1]).magnitude);
                    }
                },
                (t, loop) =>
                {
                    float total = lengths[lengths.Count - 1];
                    if (poly.Count == 1 || total <= 0)
                    {
                        set(poly[poly.Count - 1]);
                        return;
                    }
                    float d = Mathf.Clamp(t, 0, 1) * total;
                    int i = 1;
                    while (i < poly.Count - 1 && lengths[i] < d)
                    {
                        i++;
                    }
                    float seg = lengths[i] - lengths[i - 1];
                    set(Lerp3(poly[i - 1], poly[i], seg > 0 ? (d - lengths[i - 1]) / seg : 1));
                });
        }

        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(() => target.position, v => target.position = v, path, duration, pathType, resolution, target);
        }

        public static Tweener DOLocalPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
        {
            return Path(() => target.localPosition, v => target.localPosition = v, path, duration, pathType, resolution, target);
        }

        // Jump: straight to the end value while hopping up numJumps times.

        internal static Sequence Jump(Func<Vector3> get, Action<Vector3> set, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping, object target)
        {
            Vector3 start = default;
            int jumps = Math.Max(1, numJumps);
            Tweener tw = DOTween.Custom(duration, target, () => start = get(), (t, loop) =>
            {
                float u = t * jumps;
                u -= (float)Math.Floor(u);
                if (t >= 1)
                {
                    u = 0;
                }
                Vector3 p = Lerp3(start, endValue, t);
                p.y += jumpPower * 4 * u * (1 - u);
                set(Snap(p, snapping));
            }).SetEase(Ease.Linear);
            Sequence s = DOTween.Sequence().Append(tw);
            s.target = target;
            return s;
        }

        public static Sequence DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(() => target.position, v => target.position = v, endValue, jumpPower, numJumps, duration, snapping, target);
        }

        public static Sequence DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return Jump(() => target.localPosition, v => target.localPosition = v, endValue, jumpPower, numJumps, duration, snapping, target);
        }

        // Kill / complete the tweens of a target

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOComplete(this Component target, bool withCallbacks = false)
        {
            return DOTween.Complete(target, withCallbacks);
        }

        // Camera

        public static Tweener DOColor(this Camera target, Color endValue, float duration)
        {
            return ColorTo(() => target.backgroundColor, c => target.backgroundColor = c, endValue, duration, target);
        }

        public static Tweener DOOrthoSize(this Camera target, float endValue, float duration)
        {
            return Float(() => target.orthographicSize, v => target.orthographicSize = v, endValue, duration, target);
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
