/*
 * Passes an EnemyBody's defeated, counter and stun-on callbacks to UnityEvents on this component.
 * It subscribes while the component is enabled, falls back to the parent EnemyBody when none is
 * assigned, and unsubscribes on disable.
 */
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.EnemyLogic
{
	public class EnemyTriggers : MonoBehaviour
	{
		public EnemyBody enemy;
		public UnityEvent OnDefeated;
		public UnityEvent Countered;
		public UnityEvent Stunned;
		private void OnEnable()
		{
			if (enemy == null)
				enemy = GetComponentInParent<EnemyBody>();
			enemy.callbacks.defeated.AddListener(OnDefeated.Invoke);
			enemy.callbacks.anyCounter.AddListener(Countered.Invoke);
			enemy.callbacks.stunOn.AddListener(Stunned.Invoke);
		}

		private void OnDisable()
		{
			enemy.callbacks.defeated.RemoveListener(OnDefeated.Invoke);
			enemy.callbacks.anyCounter.RemoveListener(Countered.Invoke);
			enemy.callbacks.stunOn.RemoveListener(Stunned.Invoke);
		}
	}
}
