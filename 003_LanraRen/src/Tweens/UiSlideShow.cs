/*
 * Plays child objects as slides, one at a time, fading an overlay image in to cover each change
 * and out again to reveal the next slide. Start hides every child and clears the overlay, so
 * BeginSlideshow needs Start to have run and at least one child to exist. Without looping, the
 * slides play once, and finishedEvent fires after the last slide's duration.
 */
using System.Collections;
using System.Collections.Generic;
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;
using UnityEngine.UI;
using LanraRen.Common.Utils;

namespace LanraRen.Tweens
{
    public class UiSlideshow : MonoBehaviour
    {
        public bool beginSlideshowAtStart = true;
        public float fadeTransitionTime = 0.5f;
        public float overlayDuration = 0.5f;
        public float slideDuration;
        public Image overlay;
        public bool loops = true;
        public UnityEvent finishedEvent;
        private List<Transform> children = new List<Transform>();

        private void Start()
        {
            overlay.color = overlay.color.WithAlpha(0);
            
            foreach (Transform child in transform)
            {
                children.Add(child);
                child.gameObject.SetActive(false);
            }
            
            if (beginSlideshowAtStart)
            {
                BeginSlideshow();
            }
        }

        public void BeginSlideshow()
        {
            StartCoroutine(SlideshowCoroutine());
        }

        IEnumerator SlideshowCoroutine()
        {
            int index = 0;
            Show(index);
            // Without looping, three children show slides 0, 1 and 2; at index 2 the test 3 < 3
            // fails and the loop ends.
            while (loops || index + 1 < children.Count)
            {
                yield return new WaitForSeconds(slideDuration);
                
                var tween = overlay.DOFade(1, fadeTransitionTime);
                // Waits for the fade tween to finish, so slides are swapped only while the overlay
                // covers them.
                yield return new WaitUntil(()=>!tween.IsActive());
                
                Hide(index);
                
                index++;
                // Wraps to the first slide only when looping; otherwise the loop condition stops
                // before the index passes the end.
                if (loops && index >= children.Count)
                {
                    index = 0;
                }
                yield return new WaitForSeconds(overlayDuration);
                
                Show(index);
                
                tween = overlay.DOFade(0, fadeTransitionTime);
                yield return new WaitUntil(()=>!tween.IsActive());
            }

            yield return new WaitForSeconds(slideDuration);
            finishedEvent.Invoke();
        }

        private void Show(int index)
        {
            children[index].gameObject.SetActive(true);
        }

        private void Hide(int index)
        {
            children[index].gameObject.SetActive(false);
        }
    }
}
