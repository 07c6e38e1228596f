/*
 * Pulls the chain ball stored under ball-instance back to its pivot and then destroys it, or, in
 * cancel-pulls-only mode, only cancels its pullback. In normal mode Update starts the pull once
 * the step passes normalizedStart, and LockingStep holds until the pull callback. Finish cancels
 * the pullback if the pull never began. In cancel-pulls-only mode the component never locks. With
 * cancelOnHit it cancels the pullback on the first frame that attack-has-hit reads true.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class PullBallStepComponent : HitActionStepComponentBase
    {
        [Serializable]
        public class Parameters
        {
            [FormerlySerializedAs("pullOnCancelOnly")]
            public bool cancelPullsOnlyMode;
            public bool cancelOnHit;
            [Range(0, 1)]
            public float normalizedStart;
            public float pullDuration = 0.5f;
        }

        private bool triggered;
        private Parameters parameters;
        private bool pullFinished;
        private EnemyChainBall ball;
        private bool canceled;

        public override bool LockingStep => !pullFinished && !parameters.cancelPullsOnlyMode;

        public PullBallStepComponent(Parameters parameters)
        {
            this.parameters = parameters;
        }

        public override void Begin()
        {
            // Fetched once in Begin, so Update, Cancel and Finish all act on the ball present when
            // the step started.
            ball = step.Blackboard.Get<EnemyChainBall>("ball-instance");
        }

        public override void Update()
        {
            if (!parameters.cancelPullsOnlyMode)
            {
                // Example: normalizedStart 0.25 on a 4 s step pulls on the first frame past 1 s,
                // once.
                if (step.ElapsedSeconds / step.Duration > parameters.normalizedStart && !triggered)
                {
                    triggered = true;
                    PullBall();
                }
            }
            else if (!triggered && parameters.cancelOnHit && step.Blackboard.Get<bool>("attack-has-hit"))
            {
                triggered = true;
                ball.DoCancelPullback();
            }
        }

        private void PullBall()
        {
            ball.PullToPivot(parameters.pullDuration, OnPullFinished);
        }

        private void OnPullFinished()
        {
            pullFinished = true;
            GameObject.Destroy(ball.gameObject);
            // Clears the key only if it still points at this ball, so a newer ball stored
            // meanwhile is kept.
            if (step.Blackboard.Get<EnemyChainBall>("ball-instance") == ball)
            {
                step.Blackboard.Set("ball-instance", null);
            }
        }

        public override void Cancel()
        {
            canceled = true;
            if (ball != null)
            {
                ball.DoCancelPullback();
            }
        }

        public override void Freeze()
        {
        }

        public override void Finish()
        {
            if (!parameters.cancelPullsOnlyMode)
            {
                // Unlike Cancel, this has no null check, so a ball must have been stored before
                // Begin.
                if (!triggered) ball.DoCancelPullback();
            }
        }
    }
}
