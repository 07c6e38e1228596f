/*
 * Closes its Popup, or deactivates its own GameObject, when cancel, submit or any extra input
 * action is performed. Start subscribes the handler and OnDestroy unsubscribes it. Each accepted
 * input invokes onFired before closing. With requireFocus, input is ignored unless the focus
 * manager's current target lies under this popup, or under the same FocusTarget as this object in
 * toggle mode.
 */
using System;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Input;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;
using UnityEngine.Events;

namespace LanraRen.Common.UI
{
	public class ClosePopupWithInput : MonoBehaviour
	{
		public enum Mode {
			Popup,
			ObjectToggle
		}
		
		public bool closeWithCancel = true;
		public bool closeWithSubmit = false;
		public InputActionReference[] extraCloseInputs;

		public Mode mode;
		public bool requireFocus;
		public UnityEvent onFired; 
		Popup popup;
		BloodlessInput BloodlessInput;
		void Start() {
			if (mode == Mode.Popup) {
				popup = GetComponent<Popup>();
			}

			BloodlessInput = MonoSingleton<BloodlessInputManager>.Instance.Input;
			
			foreach (var r in extraCloseInputs) {
				r.action.Enable();
				r.action.performed += OnCloseInput;
			}
			if (closeWithCancel) {
				BloodlessInput.UI.Cancel.performed += OnCloseInput;
			}

			if (closeWithSubmit) {
				BloodlessInput.UI.Submit.performed += OnCloseInput;
			}
		}

		private void OnDestroy() {
			// BloodlessInput is only set in Start, so a component destroyed before Start has
			// subscribed nothing.
			if(BloodlessInput==null) return;
			foreach (var r in extraCloseInputs) {
				r.action.Enable();
				r.action.performed -= OnCloseInput;
			}

			// Removing a handler that was never added leaves a C# event unchanged, so both are
			// removed whatever the flags were.
			BloodlessInput.UI.Cancel.performed -= OnCloseInput;
			BloodlessInput.UI.Submit.performed -= OnCloseInput;
		}

		void OnCloseInput(InputAction.CallbackContext obj) {
			if(!enabled) return;
			if (requireFocus && !HasFocus) return;
			onFired.Invoke();
			switch (mode) {
				case Mode.Popup:
					popup.Close();
					break;
				case Mode.ObjectToggle:
					gameObject.SetActive(false);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public bool HasFocus {
			get {
				var t = MonoSingleton<FocusManager>.Instance.CurrentTarget;
				if (mode == Mode.Popup) {
					// With no current target the left side is null.
					return (t ? t.GetComponentInParent<Popup>() : null) == popup;
				}
				else {
					return (t ? t.GetComponentInParent<FocusTarget>() : null) == GetComponentInParent<FocusTarget>();
				}
			}
		}
	}
}
