/*
 * On each attack hit, instantiates the prefab as a child of the hit enemy's transform, so it moves
 * with that enemy. Where currently offers only the Enemy option.
 */
using LanraRen.BloodlessGame.EnemyLogic;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class SpawnObjectOnHit : AttackBehaviourNode
	{
		public enum Where
		{
			Enemy
		}

		public Where whereToSpawn;

		public GameObject prefab;

		public override void OnAttackHit(AttackBehaviourContext context)
		{
			if (whereToSpawn == Where.Enemy)
			{
				SpawnOnEnemy(context);
				return;
			}
			throw new System.NotImplementedException();
		}

		private void SpawnOnEnemy(AttackBehaviourContext context)
		{
			Enemy enemy = context.lastHit.owner;
			Object.Instantiate(prefab, enemy.transform);
		}
	}
}
