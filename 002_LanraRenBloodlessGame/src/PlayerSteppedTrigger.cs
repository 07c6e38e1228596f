/*
 * Trigger for the player character: entering invokes OnEntered and activates the listed objects
 * and components, and leaving invokes OnLeft and deactivates them. OnEntered also serves as the
 * ITriggerProvider trigger.
 */
using JammerTools.Common;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Interactables;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame
{
	public class PlayerSteppedTrigger : ObjectTrigger<PlayerCharacter>, ITriggerProvider
	{
		/// <summary>
		/// FormerlySerializedAs keeps event wiring saved under the old field name "effect".
		/// </summary>
		[FormerlySerializedAs("effect")]
		public UnityEvent OnEntered;
		public UnityEvent OnLeft;
		
		public GameObject[] toToggle;
		public MonoBehaviour[] toToggleComponents;

		UnityEvent ITriggerProvider.Trigger => OnEntered;

		protected override void OnTriggered(PlayerCharacter obj)
		{
			OnEntered.Invoke();
			foreach (GameObject toggled in toToggle)
			{
				toggled.SetActive(true);
			}
			foreach (MonoBehaviour component in toToggleComponents)
			{
				component.enabled = true;
			}
		}

		protected override void OnExit(PlayerCharacter target)
		{
			OnLeft.Invoke();
			foreach (GameObject obj in toToggle)
			{
				obj.SetActive(false);
			}
			foreach (MonoBehaviour obj in toToggleComponents)
			{
				obj.enabled = false;
			}
		}
	}
}
