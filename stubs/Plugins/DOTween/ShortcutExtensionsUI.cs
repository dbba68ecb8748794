// Stand-in for DOTween (DG.Tweening, the UI module's DO... shortcuts on RectTransform, Graphic and CanvasGroup),
// written from the game's callers.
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

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return ShortcutExtensions.ColorTo(() => target.color, c => target.color = c, endValue, duration, target);
        }

        public static Tweener DOFillAmount(this Image target, float endValue, float duration)
        {
            return DOTween.Make(() => target.fillAmount, v => target.fillAmount = Mathf.Clamp01(v), Mathf.Clamp01(endValue), duration, DOTween.Lerp, DOTween.Add, target);
        }

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return DOTween.Make(() => target.alpha, a => target.alpha = a, endValue, duration, DOTween.Lerp, DOTween.Add, target);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return ShortcutExtensions.Fade(() => target.color, c => target.color = c, endValue, duration, target);
        }
    }
}
