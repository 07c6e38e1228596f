/*
 * Shared logic for scene pausers. A pause request opens a popup of the requested type and adds a
 * pause to PauseController, and the pause is removed only when that popup raises Closed.
 * Subclasses supply their input wiring through StartListening and StopListening, which run in
 * Start and OnDestroy. A short safety countdown, restarted in OnEnable, makes pause and unpause
 * requests do nothing just after the component is enabled.
 */
using JammerTools.Common;
using LanraRen.Common.UI;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;

namespace LanraRen.TimeManipulation
{
    public abstract class ScenePauserBase : SceneComponent
    {
        private const float safetyDelay = 0.1f; 
        
        private PauseController controller;
        public UnityEvent OnPause;
        public UnityEvent OnUnpause;
        /// <summary>
        /// True while this pauser holds a pause request; it guards against adding or removing that
        /// request twice.
        /// </summary>
        private bool pauseUp;
        private Popup popup;
        private Timer safetyTimer;

        private void Start()
        {
            controller = PauseController.Instance;
            StartListening();
        }

        protected override void OnAwake()
        {
            
        }
        
        private void OnEnable()
        {
            // Recreated on every enable, so each enable starts a fresh 0.1 second window in which
            // requests are ignored.
            safetyTimer = Timer.CreateWithCountdown(safetyDelay, false);
        }

        private void OnDestroy()
        {
            // Releases a request still held at destruction so PauseController is not left paused
            // by this object.
            if (controller != null && pauseUp)
            {
                Unpause();
            }
            StopListening();
        }
        
        protected abstract void StopListening();
        protected abstract void StartListening();

        protected void Toggle<T>() where T : Popup 
        {
            // Reads the controller's global request state, so a pause held by another source sends
            // this toggle down the unpause branch, which only closes a popup of type T.
            if (!controller.HasPauseRequest)
            {
                TriggerPause<T>();
            }
            else
            {
                TriggerUnpause<T>();
            }
        }

        protected void TriggerUnpause<T>() where T : Popup
        {
            if (!isActiveAndEnabled)
            {
                return;
            }

            if (!safetyTimer.CoutdownOver)
            {
                return;
            }
            
            if (!controller.HasPauseRequest)
            {
                Debug.LogWarning("Triggering Unpause without pause. Ignored");
                return;
            }

            // Unpausing works by closing the popup; its Closed event then calls Unpause.
            if (popup != null && popup is T)
            {
                popup.Close();
            }
        }
        
        

        protected void TriggerPause<T>() where T : Popup
        {
            if (!isActiveAndEnabled)
            {
                return;
            }
            if (!safetyTimer.CoutdownOver)
            {
                return;
            }

            if (controller.HasPauseRequest)
            {
                Debug.LogWarning("Triggering Pause When Already Paused. Ignored");
                return;
            }

            Pause<T>();
        }

        private void Pause<T>() where T : Popup
        {
            if (pauseUp)
            {
                return;
            }
            pauseUp = true;
            controller.AddPause();
            OnPause.Invoke();
            // Closed is hooked to Unpause, so closing the popup by any other route also releases
            // the pause.
            popup = Popup.Spawn<T>(true);
            popup.Closed += Unpause;
        }

        private void Unpause()
        {
            if (!pauseUp)
            {
                return;
            }
            pauseUp = false;
            controller.RemovePause();
            OnUnpause.Invoke();
        }

        protected void ResetSafetyTimer()
        {
            safetyTimer = Timer.CreateWithInfiniteElapsed(false);
        }
    }
}
