using System;
using DG.Tweening;
using LanraRen.Basics;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.UI
{
    /// <summary>
    /// Full-screen colour overlay that covers scene changes. It lives for the whole application, so
    /// a fade shown before a scene load is still shown when the next scene starts and hides it.
    /// </summary>
    public class FadeOutOverlay : MonoSingleton<FadeOutOverlay>
    {
        public float fadeTime = 0.5f;
        public Color color = Color.black;
        public int sortingOrder = 1000;

        private CanvasGroup group;
        private Tween transition;

        protected override Mode InstanceMode => Mode.Application;

        /// <summary>
        /// True from FadeShow until the next FadeHide, so it is already true while the overlay is
        /// still fading in.
        /// </summary>
        public bool IsShown { get; private set; }

        public bool IsInTransition => transition != null;

        private void Awake()
        {
            // An overlay placed in a scene brings its own canvas; one built as a singleton makes
            // a canvas with a single full-screen image.
            if (!TryGetComponent(out group))
            {
                gameObject.AddComponent<Canvas>().sortingOrder = sortingOrder;
                group = gameObject.AddComponent<CanvasGroup>();

                var image = new GameObject("Fade").AddComponent<Image>();
                image.transform.SetParent(transform, false);
                image.rectTransform.anchorMin = Vector2.zero;
                image.rectTransform.anchorMax = Vector2.one;
                image.rectTransform.sizeDelta = Vector2.zero;
                image.color = color;
            }

            group.alpha = 0.0f;
            group.interactable = false;
            group.blocksRaycasts = false;
        }

        /// <summary>
        /// Fades to fully covered. A timeOverride of 0 covers at once and calls back right away.
        /// With blockInput the overlay also takes the pointer until it is hidden again.
        /// </summary>
        public void FadeShow(Action callback = null, float? timeOverride = null, bool blockInput = false)
        {
            IsShown = true;
            group.blocksRaycasts = blockInput;
            FadeTo(1.0f, callback, timeOverride);
        }

        public void FadeHide(Action callback = null, float? timeOverride = null)
        {
            IsShown = false;
            group.blocksRaycasts = false;
            FadeTo(0.0f, callback, timeOverride);
        }

        /// <summary>
        /// A new fade replaces a running one from its current alpha, and the replaced fade's
        /// callback is dropped. Fades run on unscaled time, so they also finish while the game is
        /// paused.
        /// </summary>
        private void FadeTo(float alpha, Action callback, float? timeOverride)
        {
            transition?.Kill();
            transition = null;

            float time = timeOverride ?? fadeTime;
            if (time <= 0.0f)
            {
                group.alpha = alpha;
                callback?.Invoke();
                return;
            }

            Tween tween = null;
            tween = group.DOFade(alpha, time)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    if (transition == tween)
                    {
                        transition = null;
                    }

                    callback?.Invoke();
                });
            transition = tween;
        }

        private void OnDestroy()
        {
            transition?.Kill();
        }
    }
}
