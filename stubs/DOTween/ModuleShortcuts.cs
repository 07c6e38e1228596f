// Working replacement of the DOTween library: the module shortcut tweens on sprite and UI types (DOFade, DOColor, DOFillAmount, DOAnchorPos..., DOSizeDelta, DOVerticalNormalizedPos).
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class DOTweenModuleSprite
    {
        /// <summary>
        /// The library's DOFade shortcuts return a Color tweener. Here the tweened value is the
        /// alpha float alone, so startValue, endValue and From all work in alpha.
        /// </summary>
        public static TweenerCore<float> DOFade(this SpriteRenderer target, float endValue, float duration) =>
            DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);
    }

    public static class DOTweenModuleUI
    {
        public static TweenerCore<float> DOFade(this CanvasGroup target, float endValue, float duration) =>
            DOTween.To(() => target.alpha, a => target.alpha = a, endValue, duration).SetTarget(target);
        public static TweenerCore<float> DOFade(this Graphic target, float endValue, float duration) =>
            DOTween.ToAlpha(() => target.color, c => target.color = c, endValue, duration).SetTarget(target);
        public static TweenerCore<float> DOFillAmount(this Image target, float endValue, float duration) =>
            DOTween.To(() => target.fillAmount, f => target.fillAmount = f, Mathf.Clamp01(endValue), duration).SetTarget(target);

        public static TweenerCore<Vector2> DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.anchoredPosition, v => target.anchoredPosition = Snap(v, snapping), endValue, duration).SetTarget(target);
        public static TweenerCore<float> DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.anchoredPosition.x, x => target.anchoredPosition = Snap(new Vector2(x, target.anchoredPosition.y), snapping), endValue, duration).SetTarget(target);
        public static TweenerCore<Vector2> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.sizeDelta, v => target.sizeDelta = Snap(v, snapping), endValue, duration).SetTarget(target);

        public static Tweener DOVerticalNormalizedPos(this ScrollRect target, float endValue, float duration, bool snapping = false) =>
            DOTween.To(() => target.verticalNormalizedPosition, v => target.verticalNormalizedPosition = snapping ? Mathf.Round(v) : v, endValue, duration).SetTarget(target);

        static Vector2 Snap(Vector2 v, bool snapping) => snapping ? new Vector2(Mathf.Round(v.x), Mathf.Round(v.y)) : v;
    }
}
