/*
 * Scene pauser driven by one input action that toggles a popup of type T, attaching the handler in
 * StartListening and removing the same method in StopListening.
 */
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.TimeManipulation
{
    public class ScenePauserSingle<T> : ScenePauserBase
    where T : Popup
    {
        public InputActionReference pauseAction;

        protected override void StartListening()
        {
            pauseAction.action.performed += PauseToggle;
        }

        protected override void StopListening()
        {
            pauseAction.action.performed -= PauseToggle;
        }

        private void PauseToggle(InputAction.CallbackContext obj)
        {
            Toggle<T>();
        }
    }
}
