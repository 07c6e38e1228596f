/*
 * Relays the parent chain ball's spin event to this object's own UnityEvent, so child objects can
 * react to spins.
 */
using LanraRen.BloodlessGame.Combat;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class ChainBallSpinTrigger : MonoBehaviour {
		public UnityEvent trigger;
		
		EnemyChainBall owner;
		void Awake() {
			owner = GetComponentInParent<EnemyChainBall>();
			owner.spinEvent.AddListener(trigger.Invoke);
		}

	}
}
