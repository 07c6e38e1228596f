using System;
using DG.Tweening;
using Febucci.UI.Core;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.Common.Dialogue
{
    /// <summary>
    /// A text bubble outside of any Yarn dialogue (notifications, floating, inspect and flavour
    /// texts): it scales in, types its text, and scales out when hidden. Its tweens ignore the
    /// time scale, so it still opens and closes while the game is frozen.
    /// </summary>
    public class SimpleTextBox : MonoBehaviour
    {
        /// <summary>
        /// Falls back to the first typewriter among the children; with none, the text goes
        /// straight into the first TMP text and counts as typed at once.
        /// </summary>
        public TypewriterCore typewriter;

        public UnityEvent onShowDialogueBox = new UnityEvent();
        public UnityEvent onFinishedTyping = new UnityEvent();
        public UnityEvent onHideDialogueBox = new UnityEvent();

        [SerializeField] private float showTime = 0.25f;
        [SerializeField] private float hideTime = 0.25f;
        [SerializeField] private bool destroyOnHide;

        private TMP_Text label;
        private Tween showTween;
        private Tween hideTween;
        private Action hiddenCallback;
        private bool typing;

        private void Awake()
        {
            if (typewriter == null)
                typewriter = GetComponentInChildren<TypewriterCore>(true);
            if (typewriter != null)
                typewriter.onTextShowed.AddListener(OnFinishedTyping);
            else
                label = GetComponentInChildren<TMP_Text>(true);

            transform.localScale = Vector3.zero;
        }

        /// <summary>
        /// Shows the text for duration seconds from now, then hides.
        /// </summary>
        public void ShowTextForTime(string text, float duration)
        {
            ShowTextIndefinetly(text, false);
            Hide(duration, null);
        }

        /// <summary>
        /// Shows the text until Hide is called; a pending hide is cancelled. With instant set, the
        /// box opens at full size and the whole text shows at once.
        /// </summary>
        public void ShowTextIndefinetly(string text, bool instant)
        {
            hideTween?.Kill();
            hideTween = null;
            hiddenCallback = null;
            showTween?.Kill();
            showTween = null;
            onShowDialogueBox.Invoke();
            if (instant)
                transform.localScale = Vector3.one;
            else
                showTween = transform.DOScale(1, showTime).SetUpdate(true);

            typing = true;
            if (typewriter == null)
            {
                if (label != null) label.text = text;
                OnFinishedTyping();
            }
            else if (instant)
            {
                typewriter.TextAnimator.SetText(text);
                OnFinishedTyping();
            }
            else
            {
                typewriter.ShowText(text);
                typewriter.StartShowingText(true);
            }
        }

        /// <summary>
        /// Scales the box out after delay seconds; onHidden and onHideDialogueBox run once it is
        /// closed. A later Show or Hide replaces a hide still pending.
        /// </summary>
        public void Hide(float delay, Action onHidden)
        {
            hideTween?.Kill();
            hiddenCallback = onHidden;
            // The close starts from wherever the box is once the delay is over, stopping an
            // opening still under way.
            hideTween = DOTween.Sequence()
                .AppendInterval(delay)
                .AppendCallback(() =>
                {
                    showTween?.Kill();
                    showTween = null;
                    hideTween = transform.DOScale(0, hideTime).SetUpdate(true).OnComplete(OnHidden);
                })
                .SetUpdate(true);
        }

        private void OnHidden()
        {
            hideTween = null;
            typing = false;
            Action callback = hiddenCallback;
            hiddenCallback = null;
            onHideDialogueBox.Invoke();
            callback?.Invoke();
            if (destroyOnHide) Destroy(gameObject);
        }

        private void OnFinishedTyping()
        {
            // Raised once per shown text, however the typewriter reports it.
            if (!typing) return;
            typing = false;
            onFinishedTyping.Invoke();
        }

        private void OnDestroy()
        {
            showTween?.Kill();
            hideTween?.Kill();
        }
    }
}
