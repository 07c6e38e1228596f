/*
 * Dashes the user toward the chain ball stored under ball-instance, covering dashTarget of the gap
 * at dashSpeed. Init fetches the ball, and CalculateDuration predicts the travel time. Update
 * starts the dash once the step passes normalizedStart. The dash callback clears LockingStep.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class DashToBallStepComponent : HitActionStepComponentBase
    {
        [System.Serializable]
        public class Parameters
        {
            [Range(0f, 1f)]
            public float normalizedStart;
            [Range(0f, 1f)]
            public float dashTarget = 1f;
            public float dashSpeed = 0.5f;
        }

        private bool triggered;
        private bool canceled;
        private bool hasDashFinished;
        private Parameters parameters;
        private EnemyChainBall ball;
        private Vector3 distanceToBall;

        public override bool LockingStep => !hasDashFinished;

        public DashToBallStepComponent(Parameters parameters)
        {
            this.parameters = parameters;
        }

        protected override void Init()
        {
            ball = step.Blackboard.Get<EnemyChainBall>("ball-instance");
        }

        public override float? CalculateDuration()
        {
            distanceToBall = ball.transform.position - step.User.Body.transform.position;
            // Example: a 6 unit gap with dashTarget 0.5 and dashSpeed 0.5 gives 3 / 0.5 = 6.
            return parameters.dashTarget * distanceToBall.magnitude / parameters.dashSpeed;
        }

        public override void Update()
        {
            if (step.ElapsedSeconds / step.Duration > parameters.normalizedStart && !triggered)
            {
                triggered = true;
                StartDash();
            }
        }

        public void StartDash()
        {
            // The gap is measured again here because the user or the ball may have moved since the
            // duration was computed.
            distanceToBall = ball.transform.position - step.User.Body.transform.position;
            float distanceTotal = parameters.dashTarget * distanceToBall.magnitude;
            step.User.Body.seeker.SetTarget(null);
            step.User.Body.seeker.PerformDash(distanceToBall.normalized, distanceTotal, parameters.dashSpeed, OnDashFinished);
        }

        private void OnDashFinished()
        {
            hasDashFinished = true;
        }

        public override void Cancel()
        {
            canceled = true;
        }
    }
}
