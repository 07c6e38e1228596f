/*
 * During attack setup, swaps one part of the attack state when the Boolean node on
 * triggerCondition yields true. It replaces either the whole attack, the shooting parameters, or
 * the attack's requireDirection flag.
 */
using LanraRen.Common.Xnode;
using System.Linq;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class ReplaceAttackParameter : AttackBehaviourNode
	{
		public enum Parameter
		{
			Attack,
			Projectile,
			RequireDirection
		}

		[Node.Output(connectionType = Node.ConnectionType.Override)] public GenericConnection.Boolean triggerCondition;
		public Parameter parameter;
		public KiAttack attack;
		public ShootingAttackConfigs projectile;
		public bool booleanValue = false;

		private bool isFullAttack => parameter == Parameter.Attack;
		private bool isProjectile => parameter == Parameter.Projectile;
		private bool isBoolean => new[] { Parameter.RequireDirection }.Contains(parameter);

		public override void OnAttackSetup(AttackBehaviourContext behavioursContext)
		{
			// Unlike InvulnerableDuringAttack, a null result here counts as false, so a node with
			// no connected condition never applies its effect.
			if (this.GetOutput<BooleanNode>("triggerCondition")?.GetValue() ?? false)
			{
				ApplyEffect(behavioursContext);
			}
		}

		private void ApplyEffect(AttackBehaviourContext behavioursContext)
		{
			switch (parameter)
			{
				case Parameter.Attack:
					behavioursContext.attackState.attack = attack.Copy();
					break;
				case Parameter.RequireDirection:
					// This edits whatever attack the state holds at that moment, rather than this
					// node's own attack field.
					behavioursContext.attackState.attack.requireDirection = booleanValue;
					break;
				case Parameter.Projectile:
					behavioursContext.attackState.shootingParameters = projectile.Copy();
					break;
			}
		}
	}
}
