/*
 * Enemy response that fires while the player character's last missed attack happened less than the
 * node's miss timer ago.
 */
using LanraRen.BloodlessGame.StanceNodes;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class AttackMissedResponseAction : EnemyResponse<PlayerCharacter, AttackMissedResponseNode> {
		public AttackMissedResponseAction(AttackMissedResponseNode description, EnemyImpl user) : base(description, user) { }

		protected override bool Check(PlayerCharacter target) {
			return target.TimeSinceLastMiss < node.missTimer;
		}
	}
}
