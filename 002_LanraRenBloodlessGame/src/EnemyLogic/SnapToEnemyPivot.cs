/*
 * Moves this object onto a named pivot of the enemy's body each LateUpdate, and does nothing while
 * no enemy is set.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class SnapToEnemyPivot : MonoBehaviour {
		public EnemyImpl enemy;
		public string pivot = "hand";
		
		
		public void LateUpdate() {
			if (enemy != null)
				transform.position = enemy.Body.GetPivot(pivot).position;
		}
	}
}
