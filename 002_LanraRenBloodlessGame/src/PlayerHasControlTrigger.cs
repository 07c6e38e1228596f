/*
 * Mirrors the scene player's control state into UnityEvents. On Start it subscribes to control
 * changes and fires once with the current state; it unsubscribes on destroy.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.GameStructure;
using LanraRen.Basics;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame
{
	public class PlayerHasControlTrigger : MonoBehaviour
	{
		public UnityEvent HasControlEvent;
		public UnityEvent HasNoControlEvent;

		public BoolEvent OnChange;

		PlayerCharacter player;

		void Start()
		{
			player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();

			// With no player in the scene nothing is subscribed and no event ever fires.
			if (player != null)
			{
				player.HasControlChanged += OnPlayerHasControlChanged;
				OnPlayerHasControlChanged(player.HasControl);
			}
		}

		private void OnDestroy()
		{
			if (player != null)
			{
				player.HasControlChanged -= OnPlayerHasControlChanged;
			}
		}

		void OnPlayerHasControlChanged(bool hasControl)
		{
			if (hasControl)
			{
				HasControlEvent?.Invoke();
			}
			else
			{
				HasNoControlEvent?.Invoke();
			}

			OnChange?.Invoke(hasControl);
		}
	}
}
