/*
 * Enemy response that fires whenever the watched stamina reports a stunned state.
 */
using LanraRen.BloodlessGame.StanceNodes;

namespace LanraRen.BloodlessGame.EnemyLogic {
	public class NoStaminaResponseAction : EnemyResponse<Combat.Stamina, NoStaminaResponseNode> {
		public NoStaminaResponseAction(NoStaminaResponseNode description, EnemyImpl user) : base(description, user) { }
		protected override bool Check(Combat.Stamina target) => target.IsStunned;
	}
}
