/*
 * Base for action cost nodes: CanCollect runs the subclass's CollectCheck and, when the cost can't
 * be paid, reports the failure by firing an id trigger on the player's body. Failure reports are
 * held back twice, by frame spacing and by a quarter-second countdown. The trigger used is the
 * per-node override if set, otherwise DefaultTriggerOverride.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public abstract class ActionCostNodeBase : CostNodeBase, IActionCost
	{
		public string failedAttemptTriggerOverride;
		private const float FAILED_ATTEMPT_COUNTDOWN = 0.25f;
		private Timer failedCostTimer;
		private int failedAttemptFrame;
		private const int MinFrameInterval = 3;

		protected abstract bool CollectCheck(ActionContext context);
		public abstract void Collect(ActionContext context);

		public bool CanCollect(ActionContext context)
		{
			bool res = CollectCheck(context);
			if (!res)
			{
				OnFailedAttemptByCost(context);
			}
			return res;
		}

		private void OnFailedAttemptByCost(ActionContext context)
		{
			int prev = failedAttemptFrame;
			failedAttemptFrame = Time.frameCount;
			// Every call refreshes failedAttemptFrame, so failures on frames 10, 11 and 12 keep
			// being swallowed as long as each arrives fewer than three frames after the last.
			if ((failedAttemptFrame - prev) < MinFrameInterval)
			{
				//Only count failure for an ActionCost once every few frames
				return;
			}
			
			failedCostTimer ??= Timer.CreateWithInfiniteElapsed(false);
			if (!failedCostTimer.CoutdownOver) return;

			failedCostTimer.StartCountdown(FAILED_ATTEMPT_COUNTDOWN);
			string override_ = !string.IsNullOrEmpty(failedAttemptTriggerOverride) ? failedAttemptTriggerOverride : DefaultTriggerOverride;
			if (!string.IsNullOrEmpty(override_))
			{
				context.player.Body.idTrigger.FireTrigger(override_);
			}
		}

		public virtual string DefaultTriggerOverride => "";
	}
}
