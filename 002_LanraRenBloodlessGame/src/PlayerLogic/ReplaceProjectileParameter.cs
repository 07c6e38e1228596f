/*
 * When a projectile spawns and the triggerCondition node yields true, overwrites the projectile's
 * range, scale or speed with floatValue. Without a connected condition, nothing is applied.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Xnode;
using System.Linq;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class ReplaceProjectileParameter : AttackBehaviourNode
	{
		public enum Parameter
		{
			Range,
			Scale,
			Speed
		}

		[Node.Output(connectionType = Node.ConnectionType.Override)] public GenericConnection.Boolean triggerCondition;
		public Parameter parameter;
		public float floatValue;

		public override void OnProjectileSpawned(AttackBehaviourContext context)
		{
			if (this.GetOutput<BooleanNode>("triggerCondition")?.GetValue() ?? false)
			{
				ApplyEffect(context);
			}
		}

		private void ApplyEffect(AttackBehaviourContext context)
		{
			switch (parameter)
			{
				case Parameter.Range:
					(context.projectile as IRangeProjectile).Range = floatValue;
					break;
				case Parameter.Scale:
					Vector3 scale = context.projectile.transform.localScale;
					float minFactor = new[]
					{
						scale.x,scale.y,scale.z
					}.Min();
					// Scales uniformly so that the smallest axis becomes floatValue. For example,
					// a scale of (2, 4, 1) with floatValue 3 is multiplied by 3 and becomes (6,
					// 12, 3).
					context.projectile.transform.localScale = scale * (floatValue / minFactor);
					break;
				case Parameter.Speed:
					(context.projectile as ISpeedProjectile).Speed = floatValue;
					break;
				default:
					break;
			}
		}
	}
}
