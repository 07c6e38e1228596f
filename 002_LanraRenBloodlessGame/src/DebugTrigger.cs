/*
 * Invokes a UnityEvent when the configured input action is performed, in debug builds or wherever
 * release use is allowed.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.InputSystem;

namespace LanraRen.BloodlessGame
{
	public class DebugTrigger : MonoBehaviour
	{
		public bool worksOnReleaseBuild;
		public UnityEvent effect;
		public InputAction input;

		private void Start()
		{
			input.Enable();
			input.performed += KeyPressed;
		}

		void OnDestroy()
		{
			input.Disable();
			input.performed -= KeyPressed;
		}

		private void KeyPressed(InputAction.CallbackContext obj)
		{
			// The input subscription lasts until destruction, so presses are ignored here while
			// the component is disabled.
			if (!enabled)
			{
				return;
			}
			if (Debug.isDebugBuild || worksOnReleaseBuild)
			{
				effect.Invoke();
			}
		}
	}
}
