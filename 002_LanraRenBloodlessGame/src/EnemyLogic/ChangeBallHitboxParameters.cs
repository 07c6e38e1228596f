/*
 * Once the step passes a set fraction of its duration, changes the hitbox actions and critical
 * flag of the chain ball stored under ball-instance. Cancel instead asks that ball, if any, to
 * cancel its pullback.
 */
using LanraRen.BloodlessGame.Combat;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class ChangeBallHitboxParameters : HitActionStepComponentBase
    {
        [System.Serializable]
        public class Parameters
        {
            [Range(0f, 1f)]
            public float time;
            public CounterableHitbox.Action hitboxActions = CounterableHitbox.Action.Hit | CounterableHitbox.Action.TakeCounter;
            public bool isCritical;
        }

        private bool triggered;
        private Parameters parameters;

        public ChangeBallHitboxParameters(Parameters parameters)
        {
            this.parameters = parameters;
        }

        public override void Update()
        {
            // Example: time 0.5 on a 2 s step fires on the first frame past 1 s. triggered limits
            // this to once.
            if (step.ElapsedSeconds / step.Duration > parameters.time && !triggered)
            {
                triggered = true;
                TriggerEffect();
            }
        }

        public override void Cancel()
        {
            var ball = step.Blackboard.Get<EnemyChainBall>("ball-instance");
            if (ball != null)
            {
                ball.DoCancelPullback();
            }
        }

        private void TriggerEffect()
        {
            // Unlike Cancel, there is no null check here, so a ball must already be stored.
            var ball = step.Blackboard.Get<EnemyChainBall>("ball-instance");
            ball.SetParameters(parameters.hitboxActions, parameters.isCritical);
        }
    }
}
