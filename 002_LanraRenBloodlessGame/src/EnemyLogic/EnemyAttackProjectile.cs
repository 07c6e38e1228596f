/*
 * Connects a ProjectileBase to the counter system. It reports itself as a projectile, forwards
 * hits and aiming to the projectile, and marks its attacks disabled once it is countered. Awake
 * replaces any projectile assigned in the inspector with the one on the same object.
 */
using LanraRen.BloodlessGame.Combat;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
	[RequireComponent(typeof(Rigidbody2D))]
	[RequireComponent(typeof(CounterableHitbox))]
	[RequireComponent(typeof(ProjectileBase))]
	public class EnemyAttackProjectile : MonoBehaviour, ICounterableUnit {
		public float displayRange => projectile.displayRange;
		
		public ProjectileBase projectile;

		public Transform Transform => transform;

		bool ICounterableUnit.IsProjectile => true;

		CounterableHitbox hitbox;
		bool _disabled;
		bool ICounterableUnit.AttacksDisabled => _disabled;

		void Awake() {
			projectile = GetComponent<ProjectileBase>();
			hitbox = GetComponent<CounterableHitbox>();
		}

		/// <summary>
		/// Attacks are disabled before the projectile is notified. The projectile's finish handler
		/// is then subscribed to the returned context, so it runs when the counter ends.
		/// </summary>
		public CounterContext OnCounterHitBy(ICountererUnit target, bool isCriticalFrame) {
			_disabled = true;
			projectile.OnCounterHit();
			var result = CounterContext.Common(isCriticalFrame);
			result.OnCounterFinished += projectile.OnCounterFinish;
			return result;
		}

		public void OnHit(ICountererUnit target) {
			projectile.OnHit();
		}

		Vector3 ICounterableUnit.GetDirectionTo(Vector3 target) {
			return projectile.GetDirectionTo(target);
		}

		EnemyImpl ICounterableUnit.FindEnemy() {
			return null;
		}
	}
}
