/*
 * Drives the shared scene-pause logic from two input actions: the main one opens or closes popup
 * T1, and the alternate one opens or closes popup T2. Each action is ignored while its enabled
 * flag is false. The main flag also gates the scripted PauseMain and UnpauseMain calls. The base
 * class attaches the input handlers in Start and detaches them in OnDestroy.
 */
using LanraRen.Common.UI;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using UnityEngine;

namespace LanraRen.TimeManipulation
{
    public class ScenePauseMulti<T1, T2> : ScenePauserBase 
        where T1 : Popup
        where T2 : Popup

    {
        public InputActionReference mainPauseAction;
        public InputActionReference altPauseAction;
        public bool AltPauseEnabled { get => altPauseEnabled; set => altPauseEnabled = value; }
        public bool MainPauseEnabled{ get => mainPauseEnabled; set => mainPauseEnabled = value; }
        /// <summary>
        /// Serialized backing fields behind the public properties; both default to true.
        /// </summary>
        [SerializeField] private bool mainPauseEnabled = true;
        [SerializeField] private bool altPauseEnabled = true;
        

        protected override void StopListening()
        {
            mainPauseAction.action.performed -= MainPauseToggle;
            altPauseAction.action.performed -= AltPauseAction;
        }

        protected override void StartListening()
        {
            mainPauseAction.action.performed += MainPauseToggle;
            altPauseAction.action.performed += AltPauseAction;
        }

        private void MainPauseToggle(InputAction.CallbackContext obj)
        {
            if (MainPauseEnabled)
            {
                Toggle<T1>();
            }
        }

        private void AltPauseAction(InputAction.CallbackContext obj)
        {
            if (AltPauseEnabled)
            {
                Toggle<T2>();
            }
        }

        public void PauseMain()
        {
            if (MainPauseEnabled)
            {
                TriggerPause<T1>();
            }
        }

        public void PauseMainForce()
        {
            // Replaces the safety timer made in OnEnable with one from
            // Timer.CreateWithInfiniteElapsed before pausing, so the countdown started on enable
            // no longer decides this call.
            ResetSafetyTimer();
            PauseMain();
        }

        public void UnpauseMain()
        {
            if (MainPauseEnabled)
            {
                TriggerUnpause<T1>();
            }
        }
    }
}
