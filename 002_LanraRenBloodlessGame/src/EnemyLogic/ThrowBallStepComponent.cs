/*
 * Spawns a chain ball at the user's pivot once the step passes throwTime and throws it in a
 * straight line toward the step's target, but only as far as range. It then stores the ball under
 * ball-instance. LockingStep holds until the ball reports reaching that point. Cancel asks the
 * stored ball to cancel its pullback only if this component threw.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class ThrowBallStepComponent : HitActionStepComponentBase
    {
        [Serializable]
        public class Parameters
        {
            [FormerlySerializedAs("ball")]
            public EnemyChainBall ballOverride;
            public Combat.CounterableHitbox.Action hitboxActions = Combat.CounterableHitbox.Action.Hit |
                                                                      Combat.CounterableHitbox.Action.TakeCounter;
            public bool isCritical = true;
            public float speed = 10;
            public float range = 3;
            [Range(0, 1)]
            public float throwTime;
        }

        private bool threw;
        private Parameters parameters;
        private bool reached;

        public override bool LockingStep => !reached;

        public ThrowBallStepComponent(Parameters parameters)
        {
            this.parameters = parameters;
        }

        public override void Update()
        {
            // Example: throwTime 0.2 on a 5 s step throws on the first frame past 1 s. threw keeps
            // it to one ball.
            if (step.ElapsedSeconds / step.Duration > parameters.throwTime && !threw)
            {
                threw = true;
                ThrowBall();
            }
        }

        public override void Finish()
        {
        }

        private void ThrowBall()
        {
            // Falls back to the user's default prefab when no override is set; Unity's != also
            // treats a destroyed override as unset.
            var ball = parameters.ballOverride != null
                ? parameters.ballOverride
                : step.User.Configs.defaultBallPrefab;
            var pivot = step.User.Body.GetPivot(ball.pivotID);
            EnemyChainBall ballInstance = GameObject.Instantiate(ball,
                pivot.position,
                Quaternion.identity);
            // The aim is flattened and normalized, so the throw point is always range units from
            // the pivot in x and y. This holds whether the target is nearer or farther. Example:
            // pivot (0,0,0) and target (6,8,5) give (0.6,0.8,0); with range 3 the point is
            // (1.8,2.4,0).
            var toTarget = step.TargetPosition - pivot.transform.position;
            toTarget.z = 0;
            // If target and pivot share x and y, Normalize yields a zero vector and the throw
            // point is the pivot itself.
            toTarget.Normalize();
            Vector3 clampedTargetPos = pivot.transform.position + toTarget * parameters.range;
            ballInstance.Init(step.User);
            ballInstance.SetParameters(parameters.hitboxActions, parameters.isCritical);
            ballInstance.ThrowTo(clampedTargetPos, parameters.speed, OnReachedDestinatiton);
            // Any ball already stored under this key is replaced, so later Cancel and pull steps
            // act on this one.
            step.Blackboard.Set("ball-instance", ballInstance);
        }

        public override void Cancel()
        {
            if (threw)
            {
                var ball = step.Blackboard.Get<EnemyChainBall>("ball-instance");
                if (ball != null)
                {
                    ball.DoCancelPullback();
                }
            }
        }

        private void OnReachedDestinatiton()
        {
            reached = true;;
        }
    }
}
