/*
 * Opens and closes the debug menu popup each time the referenced input action is performed.
 */
using LanraRen.Basics;
using LanraRen.Common.UI;
using LanraRen.TimeManipulation;
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.BloodlessGame.Debugging
{
    public class DebugMenuTrigger : MonoBehaviour
    {
        public InputActionReference input;
        private bool started;

        private DebugMenuPopup popup;

        private void Start()
        {
            started = true;
            input.action.Enable();
            input.action.performed += OnAction;
        }

        private void OnDestroy()
        {
            // The handler is removed only if Start ran and added it.
            if (started)
                input.action.performed -= OnAction;
            input.action.Disable();
        }

        private void OnAction(InputAction.CallbackContext obj)
        {
            if (!isActiveAndEnabled)
                return;

            // A new popup opens only while the game is not paused. A press while one is open
            // closes it, paused or not.
            if (popup == null && !PauseController.Instance.IsPaused)
            {
                popup = Popup.Spawn<DebugMenuPopup>();
                // Clearing the field when the popup reports Closed lets the next press spawn a
                // fresh popup.
                popup.Closed += () => { popup = null; };
            }
            else if (popup != null)
            {
                popup.Close();
            }
        }
    }
}
