/*
 * While the attack state's time is strictly between minTime and maxTime, direction input longer
 * than the 0.1 deadzone redirects the attack. This is checked again on every update.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class RedirectAttackBehaviour : AttackBehaviourNode
	{
		private const float deadzone = 0.1f;

		public float minTime = 0.1f;
		public float maxTime = 0.3f;

		public override void OnAttackBegin(AttackBehaviourContext context)
		{
		}

		public override void OnUpdate(AttackBehaviourContext context)
		{
			float time = context.attackState.TimeInState;
			if (time > minTime && time < maxTime)
			{
				Vector2 dir = context.player.DirectionInput;
				if (dir.magnitude > deadzone)
				{
					context.attackState.Redirect(dir);
				}
			}
		}
	}
}
