/*
 * Companion to TabPanel on the same object that moves its tab forward or back when the next or
 * prev action fires; both actions must be assigned.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.Common.UI
{
	[RequireComponent(typeof(TabPanel))]
	public class TabSwitcher : MonoBehaviour
	{
		public InputActionReference next;
		public InputActionReference prev;

		private TabPanel tabPanel;
		private bool started;

		private void Start()
		{
			tabPanel = GetComponent<TabPanel>();
			next.action.Enable();
			prev.action.Enable();
			next.action.performed += OnNext;
			prev.action.performed += OnPrev;
			started = true;
		}

		private void OnDestroy()
		{
			// Unsubscribes only if Start ran, since the actions are not enabled or subscribed
			// before then.
			if (started)
			{
				next.action.Disable();
				prev.action.Disable();
				next.action.performed -= OnNext;
				prev.action.performed -= OnPrev;
			}
		}

		void OnPrev(InputAction.CallbackContext obj)
		{
			tabPanel.ChangeTabBy(-1);
		}

		private void OnNext(InputAction.CallbackContext obj)
		{
			tabPanel.ChangeTabBy(1);
		}
	}
}
