/*
 * Makes the player invulnerable for the length of an attack when its optional condition holds.
 * OnAttackBegin adds invulnerability and OnAttackEnd removes it. The hadInvulnerable flag ensures
 * each add is matched by exactly one remove.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class InvulnerableDuringAttack : AttackBehaviourNode
	{
		[Node.Output(connectionType = Node.ConnectionType.Override)] public GenericConnection.Boolean triggerCondition;

		private bool hadInvulnerable = false;
		public override void OnAttackBegin(AttackBehaviourContext context)
		{
			base.OnAttackBegin(context);

			if (IsConditionUp)
			{
				hadInvulnerable = true;
				context.player.Body.health.AddInvulnerable();
			}
		}
		public override void OnAttackEnd(AttackBehaviourContext context)
		{
			base.OnAttackEnd(context);
			if (hadInvulnerable)
			{
				hadInvulnerable = false;
				context.player.Body.health.RemoveInvulnerable();
			}
		}

		/// <summary>
		/// If the lookup yields null, the result falls back to true, so without a connected
		/// condition the attack grants invulnerability.
		/// </summary>
		private bool IsConditionUp => this.GetOutput<BooleanNode>("triggerCondition")?.GetValue() ?? true;
	}
}
