/*
 * Records each hurtbox hit during an attack in a blackboard list under varId. OnAttackBegin
 * creates the list if it is missing and empties it when clearAtStart is set. Hits from earlier
 * attacks therefore carry over only when clearAtStart is false.
 */
using LanraRen.BloodlessGame.Combat;
using System.Collections.Generic;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class RegisterAttackHitsBehaviour : AttackBehaviourNode
	{
		public string varId = "hits";
		public bool clearAtStart = true;
		public override void OnAttackBegin(AttackBehaviourContext context)
		{
			if (!context.blackboard.ContainsKey(varId))
			{
				context.blackboard[varId] = new List<EnemyHurtbox>();
			}
			if (clearAtStart)
			{
				(context.blackboard[varId] as List<EnemyHurtbox>).Clear();
			}
		}

		public override void OnAttackHit(AttackBehaviourContext context)
		{
			(context.blackboard[varId] as List<EnemyHurtbox>).Add(context.lastHit);
		}
	}
}
