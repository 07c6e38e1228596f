/*
 * Publishes this game object under id in the referenced enemy's blackboard while active, and sets
 * that entry to null on deactivation.
 */
using JammerTools.Common;
using LanraRen.Common;
using LanraRen.Common.RefDependentBehaviours;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class TrackInEnemyBlackboard : RefDependentBehaviour<EnemyImpl> {
		public string id;
		protected override void Deactivate() {
			Ref.Blackboard.Get(id);
			Ref.Blackboard.Set(id, null);
		}

		protected override void Activate() {
			Ref.Blackboard.Set(id, gameObject);
		}
	}
}
