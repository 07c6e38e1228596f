/*
 * At the shoot keyframe, pulls each enemy recorded in the blackboard hit list toward a named pivot
 * on the player's body, using the enemy's knockback. Distinct makes sure an enemy hit through
 * several hurtboxes is pulled only once. The speed override is passed only when overrideSpeed is
 * set.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Xnode;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class PullHitEnemiesOnKeyframe : AttackBehaviourNode
	{
		public enum Mode
		{
			PullToPivot
		}

		public string varId = "hits";
		public int power = 3;
		public float stunDuration = 1;
		public float stopDistance = 0.5f;
		public float pullMax = 99;
		public bool overrideSpeed = false;
		public float speedOverrideValue = 20;
		public string targetPivot = "throw";
		public Mode mode;


		public override void OnShootKeyframe(AttackBehaviourContext context)
		{
			List<EnemyHurtbox> hits = context.blackboard[varId] as List<EnemyHurtbox>;
			foreach (Enemy enemy in hits.Select(t => t.owner).Distinct())
			{
				Pull(context, enemy);
			}
		}

		private void Pull(AttackBehaviourContext context, Enemy enemy)
		{
			Vector2 delta = GetDelta(context, enemy);
			// The pull stops stopDistance short of the pivot and is clamped to between 0.01 and
			// pullMax. For example, an enemy 3 units away with stopDistance 0.5 is pulled 2.5
			// units, and one already within 0.5 still gets 0.01.
			float distance = delta.magnitude - stopDistance;
			distance = Mathf.Clamp(distance, 0.01f, pullMax);
			enemy.Impl.TryKnockback(power, delta.normalized, distance, stunDuration, overrideSpeed ? speedOverrideValue : (float?)null);
		}

		private Vector2 GetDelta(AttackBehaviourContext context, Enemy enemy)
		{
			if (mode == Mode.PullToPivot)
			{
				return context.player.Body.GetPivot(targetPivot).position - enemy.Impl.Body.transform.position;
			}
			throw new System.NotImplementedException();
		}
	}
}
