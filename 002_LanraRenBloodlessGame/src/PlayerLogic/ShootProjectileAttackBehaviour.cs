/*
 * At the shoot keyframe, spawns the configured number of projectiles spread evenly across an arc
 * around the attack direction. Each one is placed at a pivot plus an offset along its direction.
 * Each projectile goes to the attack state's OnProjectileSpawned before Shoot is called. Its
 * hitbox is then bound to the player and, when configured, to a shared blackboard hit set that is
 * cleared before each volley.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using System;
using System.Collections.Generic;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class ShootProjectileAttackBehaviour : AttackBehaviourNode
	{
		public ShootingAttackConfigs shootingParameters;

		public override void OnShootKeyframe(AttackBehaviourContext context)
		{
			SetupSharedHitsTable(context);
			if (shootingParameters.projectileCount == 1)
			{
				ShootProjectile(context, context.direction);
				return;
			}

			//Calculate the arc's left border
			Vector2 arcLeft = Quaternion.AngleAxis(-shootingParameters.arc / 2, Vector3.forward) * context.direction;
			// For example, 3 projectiles over a 60-degree arc give a 30-degree step, placing them
			// at -30, 0 and +30 degrees from context.direction. A count of 1 takes the earlier
			// branch and so avoids dividing by zero.
			float rotationStep = shootingParameters.arc / (shootingParameters.projectileCount - 1);
			for (int i = 0; i < shootingParameters.projectileCount; i++)
			{
				Vector2 dir = Quaternion.AngleAxis(i * rotationStep, Vector3.forward) * arcLeft;
				ShootProjectile(context, dir);
			}
		}

		/// <summary>Prepares an empty hits table shared by all projectiles of this attack.</summary>
		private void SetupSharedHitsTable(AttackBehaviourContext context)
		{
			string tableId = shootingParameters.sharedHitsTable;
			if (!string.IsNullOrEmpty(tableId))
			{
				if (context.blackboard.ContainsKey(tableId))
				{
					(context.blackboard[tableId] as HashSet<Enemy>).Clear();
				}
				else
				{
					context.blackboard[tableId] = new HashSet<Enemy>();
				}
			}
		}

		private void ShootProjectile(AttackBehaviourContext context, Vector2 dir)
		{
			Vector2 spawn = context.player.Body.GetPivot(shootingParameters.pivot).position;
			spawn += dir * shootingParameters.directionOffset;
			ProjectileBase projectile = UnityEngine.Object.Instantiate(shootingParameters.projectile, (Vector3)spawn, Quaternion.identity);
			context.attackState.OnProjectileSpawned(projectile);
			projectile.Shoot(context.player.Body.transform.position + (Vector3)dir, dir);
			KiAttackHitbox hitboxBehaviour = projectile.GetComponentInChildren<KiAttackHitbox>();
			hitboxBehaviour.SetPlayer(context.player.Player);
			if (!string.IsNullOrEmpty(shootingParameters.sharedHitsTable))
			{
				hitboxBehaviour.sharedHitsTable = context.blackboard[shootingParameters.sharedHitsTable] as HashSet<Enemy>;
			}
		}
	}
}
