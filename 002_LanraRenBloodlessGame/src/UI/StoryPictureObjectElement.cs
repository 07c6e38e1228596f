/*
 * One layer of a story picture that slides in from an offset while fading in, then follows the pan
 * offset. Its anchored position is its authored position plus the offset scaled by its depth and
 * the owner's depthScale, so deeper layers move further for the same pan. Elements not marked
 * startShown begin hidden and displaced by appearDirection. Appear animates them to zero offset
 * and full opacity, then runs the completion steps.
 */
using System;
using System.Linq;
using DG.Tweening;
using FMODUnity;
using LanraRen.Common.Audio;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.UI
{
    public class StoryPictureObjectElement : MonoBehaviour
    {
        public float appearTime = 1f;
        public Vector2 appearDirection = Vector2.right;
        public float depth = 2f;

        public bool startShown;

        public Image image;
        public CanvasGroup cg;

        public float appearDelay;

        [EventRef] public string appearSfx;

        public UnityEvent onStartedAppearing;
        public UnityEvent onAppeared;
        
        private RectTransform _rectTransform;
        private Vector2 _basePosition;
        
        private StoryPicture _owner;

        private Vector2 _currentOffset;

        private bool _shown;
        
        private void Awake()
        {
            _owner = GetComponentInParent<StoryPicture>();
            _rectTransform = GetComponent<RectTransform>();
            // Captured once on Awake; every later SetOffset is relative to this position.
            _basePosition = _rectTransform.anchoredPosition;
            
            if (!startShown)
            {
                Hide();
            }
            else
            {
                _shown = true;
            }
        }

        private void Hide()
        {
            if (cg != null)
            {
                cg.alpha = 0f;
            }
            if (image != null)
            {
                image.color = image.color.WithAlpha(0f);
            }
            
            SetOffset(appearDirection);

            _shown = false;
        }

        public void Appear(Action callback)
        {
            // Runs the caller's callback, the optional sound and onAppeared, both after the tween
            // and immediately for an element already shown.
            void Finish()
            {
                callback?.Invoke();
                
                if (!string.IsNullOrEmpty(appearSfx))
                {
                    SFXHelper.PlaySound(appearSfx);
                }
                
                onAppeared?.Invoke();
            }

            onStartedAppearing?.Invoke();

            // Already shown elements skip the tween, so calling Appear again still completes the
            // caller's command.
            if  (_shown)
            {
                Finish();
                return;
            }

            _shown = true;

            SetOffset(appearDirection);

            var seq = DOTween.Sequence();
            seq.Append(DoOffset(this, Vector2.zero, appearTime));

            if (image != null)
            {
                seq.Join(image.DOFade(1f, appearTime));
            }

            if (cg != null)
            {
                seq.Join(cg.DOFade(1f, appearTime));
            }

            // Prepending delays the whole sequence, including movement and fades, by appearDelay
            // seconds.
            seq.PrependInterval(appearDelay);

            seq.OnComplete(Finish);
        }

        public void SetOffset(Vector2 offset)
        {
            _currentOffset = offset;
            // Example: offset (1, 0), depth 2 and depthScale 50 place the element 100 units right
            // of its base.
            _rectTransform.anchoredPosition = _basePosition + offset * (depth * _owner.depthScale);
        }

        private static Tween DoOffset(StoryPictureObjectElement el, Vector2 target, float duration)
        {
            return DOTween.To(()=> el._currentOffset, el.SetOffset, target, duration)
                .SetUpdate(UpdateType.Fixed);
        }
    }
}
