/*
 * Base class for step components that act once, at a point given as a fraction of the step's
 * duration plus an offset in seconds. The fire check runs in Begin and on each Update. Finish
 * fires late only when forceFire is set. The fired flag ensures OnFired runs at most once per
 * instance.
 */
using NPBehave;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
	public abstract class TimedStepComponent : HitActionStepComponentBase
	{
		protected abstract float normalizedFireTimeBase { get; }
		protected abstract bool forceFire { get; }
		protected bool fired { get; private set; }

		public virtual float fireTimeOffset => 0f;

		public override void Begin()
		{
			// A fire time of zero, including a negative sum clamped to zero, fires immediately
			// rather than waiting for the first Update.
			if (FireTimeAbsolute == 0f)
			{
				Fire();
			}
		}

		public override void Update()
		{
			if (step.ElapsedSeconds >= FireTimeAbsolute && !fired)
			{
				Fire();
			}
			OnUpdate();
		}

		protected virtual void OnUpdate()
		{

		}

		/// <summary>
		/// For example, a 2-second step with a normalized time of 0.25 and no offset fires at 0.5
		/// seconds.
		/// </summary>
		protected float FireTimeAbsolute => Mathf.Max(fireTimeOffset + step.Duration * normalizedFireTimeBase, 0f);

		public override void Finish()
		{
			if (!fired && forceFire)
			{
				Fire();
			}
		}

		private void Fire()
		{
			fired = true;
			OnFired();
		}

		protected abstract void OnFired();
	}
}
