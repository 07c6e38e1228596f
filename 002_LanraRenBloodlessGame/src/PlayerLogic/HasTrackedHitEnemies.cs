/*
 * Passes when the blackboard list under varId holds at least one enemy hurtbox. The default key
 * matches the one RegisterAttackHitsBehaviour fills, and the list must exist before Check runs.
 */
using LanraRen.BloodlessGame.Combat;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class HasTrackedHitEnemies : ConditionNodeBase, IActionCondition
	{
		public string varId = "hits";
		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		bool IActionCondition.Check(ActionContext context)
		{
			return (context.blackboard[varId] as List<EnemyHurtbox>).Count > 0;
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}
	}
}
