/*
 * Shield behaviour that marks the attack as blocking and reacts when a hit is blocked.
 * OnAttackBegin resets the blackboard block flag and a stopwatch. Each block sets the flag and, if
 * configured, disables cancelling. It restarts the stopwatch so ExtendState holds for
 * blockExtension seconds, and places the shield-contacts pivot one unit from center. It then fires
 * a trigger and, for non-projectile hits from a found enemy, schedules a delayed knockback.
 */
using JammerTools.Common;
using LanraRen.Common.Timers;
using LanraRen.Common.Xnode;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class ShieldAttackBehaviour : AttackBehaviourNode
	{
		public string counterVarId = "blocked";
		public string blockedTriggerId = "shield-block";
		public int knockbackPower = 3;
		public float knockbackDistance = 0.5f;
		public float stunDuration = 0.5f;
		public float knockbackDelay = 0.2f;
		public float blockExtension = 0.2f;
		public bool disableCancel = true;

		private Stopwatch lastBlock;

		/// <summary>Gets a value indicating whether this instance is currently blocking.</summary>
		public override bool IsBlocking => true;
		/// <summary>Gets a value indicating wheter the current attack state should be extended (like after blocking an attack).</summary>
		public override bool ExtendState => lastBlock.ElapsedSeconds < blockExtension;


		public override void OnAttackBegin(AttackBehaviourContext context)
		{
			// OnAttackBegin has to run before OnHitBlocked or ExtendState, because lastBlock is
			// created here.
			lastBlock = Stopwatch.CreateWithInfiniteElapsed();
			context.blackboard[counterVarId] = false;
		}

		public override void OnHitBlocked(AttackBehaviourContext context)
		{
			context.blackboard[counterVarId] = true;
			if (disableCancel) context.attackState.CancelDisabled = true;
			lastBlock.Restart();
			Transform center = context.player.Body.GetPivot("center");
			Transform contacts = context.player.Body.GetPivot("shield-contacts");
			Vector2 dir = context.blockedHitbox.GetDirectionTo(center.position).normalized * -1;
			contacts.position = center.position + (Vector3)dir * 1;
			contacts.rotation = Quaternion.LookRotation(dir);
			context.player.Body.idTrigger.FireTrigger(blockedTriggerId);

			Debug.DrawLine(center.position, contacts.position, Color.red);
			if (!context.blockedHitbox.IsProjectile && context.hitboxOwner != null)
			{
				var enemy = context.hitboxOwner.FindEnemy();
				if (enemy != null)
				{
					// The lambda captures enemy and dir, so the knockback uses the direction
					// computed at the moment of the block.
					Wait.ForSecondsThenDo(knockbackDelay, () =>
					{
						enemy.TryKnockback(knockbackPower, dir, knockbackDistance, stunDuration);
					});
				}
			}
		}
	}
}
