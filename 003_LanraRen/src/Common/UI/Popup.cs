/*
 * Base class for popups that PopupManager spawns by type onto the canvas chosen by canvasID. A
 * popup can start hidden: HidePopup sets a CanvasGroup's alpha to zero, and Start shows it again
 * at the end of the first frame. Close destroys the object. Destruction runs OnClose and then the
 * Closed event, which WaitUntilClosedAsync awaits.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.Common.UI
{
    public abstract class Popup : MonoBehaviour
    {
        static string[] canvasNames => GlobalCanvasManager._GetCanvasIdsStatic();

        /// <summary>
        /// Id of the canvas on which PopupManager places this popup.
        /// </summary>
        public string canvasID;
        public bool startInvisible;
        protected Vector2 oldScale;
        public event System.Action Closed;

        private CanvasGroup hideCG;

        public void Close()
        {
            // Destruction, not deactivation, is what triggers OnClose and Closed.
            Destroy(gameObject);
        }

        /// <summary>
        /// Makes the popup invisible until <see cref="DelayedShowPopup"/> is called. Should not be called from <see cref="Start"/>
        /// </summary>
        public void HidePopup()
        {
            hideCG = GetComponent<CanvasGroup>();
            if (hideCG == null)
            {
                // An existing CanvasGroup is reused, and one is added only when missing.
                hideCG = gameObject.AddComponent<CanvasGroup>();
            }
            hideCG.alpha = 0.0f;
            // This sets the flag that Start reads, so HidePopup has effect only if it runs before
            // Start.
            startInvisible = true;
        }
        protected virtual void Start()
        {
            if (startInvisible)
            {
                StartCoroutine(DelayedShowPopup());
            }
        }
        private void OnDestroy()
        {
            OnClose();
            Closed?.Invoke();
        }

        protected virtual void OnClose()
        {
        }


        public static T Spawn<T>() where T : Popup
        {
            // The popup is spawned hidden by default; pass true to show it at once.
            return Spawn<T>(false);
        }
        public static T Spawn<T>(bool startEnabled) where T : Popup
        {
            return MonoSingleton<PopupManager>.Instance.SpawnPopup<T>(startEnabled);
        }
        protected virtual IEnumerator DelayedShowPopup()
        {
            // Waiting for the end of the frame keeps the popup invisible for its first frame.
            yield return new WaitForEndOfFrame();
            hideCG.alpha = 1.0f;
        }

        /// <summary>
        /// Waits for the popup to be closed and destroyed.
        /// </summary>
        public async Task WaitUntilClosedAsync()
        {
            // Unity's null check is true for a destroyed popup, so the method returns at once
            // instead of waiting for an event that has already fired.
            if (this == null) return;
            TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
            // The task completes the first time Closed fires, and TrySetResult ignores any later
            // call.
            System.Action handler = delegate { tcs.TrySetResult(null); };
            Closed += handler;
            await tcs.Task;
        }
    }
}
