/*
 * Turns any of the listed input actions into a two-step skip: the first press reveals the
 * instruction prompt, and a later press raises skipEvent once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.InputSystem;

namespace LanraRen.Common.UI
{
    public class SkipTrigger : MonoBehaviour
    {
        public GameObject instruction;
        public UnityEvent skipEvent;
        public InputActionReference[] skipInputs;
        private bool skipped;

        private void Start()
        {
            instruction.gameObject.SetActive(false);
            
            foreach (var input in skipInputs)
            {
                // Actions are enabled here, and they are disabled with the handler removed in
                // OnDestroy.
                input.action.Enable();
                input.action.performed += InputReceived;
            }
        }

        private void OnDestroy()
        {
            foreach (var input in skipInputs)
            {
                input.action.Disable();
                input.action.performed -= InputReceived;
            }
        }

        private void InputReceived(InputAction.CallbackContext obj)
        {
            if (!instruction.activeSelf)
            {
                instruction.gameObject.SetActive(true);
                return;
            }
            // The skipped flag keeps later presses from invoking skipEvent again.
            if (!skipped)
            {
                skipped = true;
                skipEvent.Invoke();
            }
        }
    }
}
