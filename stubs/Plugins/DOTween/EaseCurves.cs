// Stand-in for DOTween (DG.Tweening): the easing functions (the standard curves each Ease names).
using System;

namespace DG.Tweening
{
    /// <summary>
    /// Maps each Ease to a curve over normalised time t from 0 to 1, and sends Unset and any
    /// unlisted value to OutQuad. Evaluate takes only the ease, so the Back overshoot (1.70158) and
    /// the Elastic period (0.3) and amplitude (1) are fixed here, whereas DOTween's SetEase can
    /// pass other values.
    /// </summary>
    internal static class EaseCurves
    {
        const float HalfPi = (float)(Math.PI / 2);
        const float Pi = (float)Math.PI;
        const float Overshoot = 1.70158f; // DOTween's default overshoot of the Back curves

        /// <summary>Eased value of t (0..1).</summary>
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1 - (float)Math.Cos(t * HalfPi);
                case Ease.OutSine: return (float)Math.Sin(t * HalfPi);
                case Ease.InOutSine: return -0.5f * ((float)Math.Cos(Pi * t) - 1);
                case Ease.InQuad: return t * t;
                case Ease.InCubic: return t * t * t;
                case Ease.InQuart: return t * t * t * t;
                case Ease.InQuint: return t * t * t * t * t;
                case Ease.OutCubic: return 1 - Pow(1 - t, 3);
                case Ease.OutQuart: return 1 - Pow(1 - t, 4);
                case Ease.OutQuint: return 1 - Pow(1 - t, 5);
                case Ease.InOutQuad: return InOut(t, 2);
                case Ease.InOutCubic: return InOut(t, 3);
                case Ease.InOutQuart: return InOut(t, 4);
                case Ease.InOutQuint: return InOut(t, 5);
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0) return 0;
                    if (t >= 1) return 1;
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
                case Ease.InCirc: return 1 - (float)Math.Sqrt(Math.Max(0, 1 - t * t));
                case Ease.OutCirc: return (float)Math.Sqrt(Math.Max(0, 1 - (t - 1) * (t - 1)));
                case Ease.InOutCirc:
                    return t < 0.5f
                        ? (1 - (float)Math.Sqrt(Math.Max(0, 1 - 4 * t * t))) / 2
                        : ((float)Math.Sqrt(Math.Max(0, 1 - Pow(-2 * t + 2, 2))) + 1) / 2;
                case Ease.InBack: return (Overshoot + 1) * t * t * t - Overshoot * t * t;
                case Ease.OutBack:
                    float u = t - 1;
                    return 1 + (Overshoot + 1) * u * u * u + Overshoot * u * u;
                case Ease.InOutBack:
                    float c2 = Overshoot * 1.525f;
                    return t < 0.5f
                        ? (Pow(2 * t, 2) * ((c2 + 1) * 2 * t - c2)) / 2
                        : (Pow(2 * t - 2, 2) * ((c2 + 1) * (t * 2 - 2) + c2) + 2) / 2;
                case Ease.InElastic: return 1 - OutElastic(1 - t);
                case Ease.OutElastic: return OutElastic(t);
                case Ease.InOutElastic:
                    return t < 0.5f ? (1 - OutElastic(1 - 2 * t)) / 2 : (1 + OutElastic(2 * t - 1)) / 2;
                case Ease.InBounce: return 1 - OutBounce(1 - t);
                case Ease.OutBounce: return OutBounce(t);
                case Ease.InOutBounce: return t < 0.5f ? (1 - OutBounce(1 - 2 * t)) / 2 : (1 + OutBounce(2 * t - 1)) / 2;
                case Ease.Flash: return t;
                case Ease.InFlash: return t * t;
                case Ease.OutFlash: return 1 - (1 - t) * (1 - t);
                case Ease.InOutFlash: return InOut(t, 2);
                default: return 1 - (1 - t) * (1 - t); // OutQuad, DOTween's default ease
            }
        }

        static float Pow(float x, int n)
        {
            return (float)Math.Pow(x, n);
        }

        static float InOut(float t, int n)
        {
            return t < 0.5f ? (float)Math.Pow(2, n - 1) * Pow(t, n) : 1 - Pow(-2 * t + 2, n) / 2;
        }

        static float OutElastic(float t)
        {
            if (t <= 0) return 0;
            if (t >= 1) return 1;
            const float p = 0.3f;
            return (float)(Math.Pow(2, -10 * t) * Math.Sin((t - p / 4) * (2 * Math.PI) / p)) + 1;
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1 / d) return n * t * t;
            if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }
    }
}
