/*
 * Shows or hides a chain-ball visual depending on whether the ball's hitbox parameters pass a
 * configured check. It raises the up or down event only when the result changes.
 */
using System;
using LanraRen.BloodlessGame.Combat;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class EnemyChainballVisualItem : MonoBehaviour {
		public UnityEvent upEvent;
		public UnityEvent downEvent;
		public HitboxPropertyCheck check;
		public bool toggleSelf = true;
		
		EnemyChainBall chainball;
		/// <summary>
		/// Null until the first check, so the call in Start always raises one of the two events.
		/// </summary>
		bool? isUp;
		void Awake() {
			chainball = GetComponentInParent<EnemyChainBall>();
			chainball.hitboxParametersChanged += OnHitboxParametersChanged;
		}

		void Start() {
			// Applies the current state once at start, because a change event may never arrive.
			OnHitboxParametersChanged(chainball.hitboxParameters);
		}

		void OnHitboxParametersChanged(CounterableHitbox.Action parameters) {
			var currentStatus = check.Perform(parameters);
			if (isUp != currentStatus) {
				isUp = currentStatus;
				if (toggleSelf)
					gameObject.SetActive(isUp == true);
				(isUp.Value ? upEvent : downEvent).Invoke();
			}
		}
	}
}
