// Stand-in for DOTween (DG.Tweening, the UI module's DO... shortcuts on RectTransform, Graphic,
// Image, Text, CanvasGroup, Slider), written from the game's callers.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleUI
    {
        static Tweener Anchored(RectTransform target, Vector2 endValue, float duration, bool snapping)
        {
            return DOTween.Make(() => target.anchoredPosition, v => target.anchoredPosition = snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v,
                endValue, duration, Vector2.LerpUnclamped, (a, b) => a + b, target);
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return Anchored(target, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.anchoredPosition.x, v =>
            {
                Vector2 p = target.anchoredPosition;
                p.x = snapping ? Mathf.Round(v) : v;
                target.anchoredPosition = p;
            }, endValue, duration, DOTween.Lerp, DOTween.Add, target);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return DOTween.Make(() => target.anchoredPosition.y, v =>
            {
                Vector2 p = target.anchoredPosition;
                p.y = snapping ? Mathf.Round(v) : v;
                target.anchoredPosition = p;
            }, endValue, duration, DOTween.Lerp, DOTween.Add, target);
        }

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.ColorTo(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(() => target.fillAmount, v => target.fillAmount = Mathf.Clamp(v, 0, 1), Mathf.Clamp(endValue, 0, 1), duration, target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return ShortcutExtensions.Float(() => target.alpha, v => target.alpha = v, endValue, duration, target);
        }

        public static Tweener DOValue(this Slider target, float endValue, float duration, bool snapping = false)
        {
            return ShortcutExtensions.Float(() => target.value, v => target.value = snapping ? Mathf.Round(v) : v, endValue, duration, target);
        }

        /// <summary>
        /// Types the end text in over the duration: the first characters come from endValue, the
        /// rest from the text it started with (or scrambled characters when asked).
        /// </summary>
        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled = true, ScrambleMode scrambleMode = ScrambleMode.None, string scrambleChars = null)
        {
            string start = "";
            string end = endValue ?? "";
            return DOTween.Custom(duration, target, () => start = target.text ?? "", (t, loop) =>
            {
                int n = (int)Math.Round(Math.Max(0, Math.Min(1, t)) * end.Length);
                string rest;
                if (scrambleMode == ScrambleMode.None)
                {
                    rest = start.Length > n ? start.Substring(n) : "";
                }
                else
                {
                    rest = Scramble(end.Length - n, scrambleMode, scrambleChars);
                }
                target.text = end.Substring(0, n) + rest;
            });
        }

        static string Scramble(int count, ScrambleMode mode, string chars)
        {
            string set;
            switch (mode)
            {
                case ScrambleMode.Uppercase: set = "ABCDEFGHIJKLMNOPQRSTUVWXYZ"; break;
                case ScrambleMode.Lowercase: set = "abcdefghijklmnopqrstuvwxyz"; break;
                case ScrambleMode.Numerals: set = "0123456789"; break;
                case ScrambleMode.Custom: set = string.IsNullOrEmpty(chars) ? "*" : chars; break;
                default: set = "ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz0123456789"; break;
            }
            var c = new char[Math.Max(0, count)];
            for (int i = 0; i < c.Length; i++)
            {
                c[i] = set[ShortcutExtensions.random.Next(set.Length)];
            }
            return new string(c);
        }
    }
}
