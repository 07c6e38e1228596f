/*
 * Attack behaviour that fires the id trigger on the player's body at one chosen attack step, which
 * fireOn selects and which defaults to the shoot keyframe. Each of the four hooks compares fireOn
 * with its own step, so at most one hook fires for a given setting.
 */
namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class FireIdTrigger : AttackBehaviourNode
	{
		public string id;

		public PossibleTriggerSteps fireOn = PossibleTriggerSteps.ShootKeyframe;
		public override void OnAttackBegin(AttackBehaviourContext context)
		{
			if (fireOn == PossibleTriggerSteps.OnBegin)
			{
				context.player.Body.idTrigger.FireTrigger(id);
			}
		}

		public override void OnShootKeyframe(AttackBehaviourContext context)
		{
			if (fireOn == PossibleTriggerSteps.ShootKeyframe)
			{
				context.player.Body.idTrigger.FireTrigger(id);
			}
		}

		public override void OnActionKeyframe(AttackBehaviourContext context)
		{
			if (fireOn == PossibleTriggerSteps.ActionKeyframe)
			{
				context.player.Body.idTrigger.FireTrigger(id);
			}
		}

		public override void OnAttackHit(AttackBehaviourContext context)
		{
			if (fireOn == PossibleTriggerSteps.EnemyHit)
			{
				context.player.Body.idTrigger.FireTrigger(id);
			}
		}
	}
}
