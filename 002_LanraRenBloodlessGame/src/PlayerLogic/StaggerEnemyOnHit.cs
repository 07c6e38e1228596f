/*
 * On every attack hit, asks the hit enemy to stagger with the configured power and duration.
 */
namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class StaggerEnemyOnHit : AttackBehaviourNode
	{
		public int power = 2;
		public float duration = 1;

		public override void OnAttackHit(AttackBehaviourContext context)
		{
			context.lastHit.owner.Impl.TryStagger(power, duration);
		}
	}
}
