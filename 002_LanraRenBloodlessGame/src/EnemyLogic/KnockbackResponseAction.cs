/*
 * Enemy response that fires while the player is knocked back, or only while shoved when the node
 * sets triggerOnShoveOnly.
 */
using LanraRen.BloodlessGame.StanceNodes;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
	
	public class KnockbackResponseAction : EnemyResponse<PlayerCharacter, KnockbackResponseNode>
	{
		public KnockbackResponseAction(KnockbackResponseNode description, EnemyImpl user) : base(description, user) {}

		protected override bool Check(PlayerCharacter target) {
			if (!node.triggerOnShoveOnly) {
				return target.IsKnockedBack;
			}
			return target.IsShoved;
		}
	}
}
