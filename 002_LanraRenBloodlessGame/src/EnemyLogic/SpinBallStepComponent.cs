/*
 * Spawns a chain ball at the user's pivot once the step passes throwTime, starts a spin throw, and
 * stores the ball under ball-instance for the other ball steps. The prefab is ballOverride if set,
 * else the user's default ball prefab. LockingStep holds until the ball reports reaching its
 * destination. Cancel asks the stored ball to cancel its pullback only if this component threw.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class SpinBallStepComponent : HitActionStepComponentBase
    {
        [Serializable]
        public class Parameters
        {
            [FormerlySerializedAs("ball")]
            public EnemyChainBall ballOverride;
            public Combat.CounterableHitbox.Action hitboxActions = Combat.CounterableHitbox.Action.Hit |
                                                                      Combat.CounterableHitbox.Action.TakeCounter;
            public bool isCritical = true;
            public float spinPeriod = 2;
            public float throwDuration = 2f;

            /// <summary>
            /// Defaults to a straight ramp from 0 to 1, passed to SpinThrow together with range,
            /// spin period and throw duration.
            /// </summary>
            public AnimationCurve curve = AnimationCurve.Linear(0, 0, 1, 1);

            public Vector2 range = new Vector2(2, 3);

            [Range(0, 1)]
            public float throwTime;
        }

        private bool threw;
        private Parameters parameters;
        private bool reached;

        public override bool LockingStep => !reached;

        public SpinBallStepComponent(Parameters parameters)
        {
            this.parameters = parameters;
        }

        public override void Update()
        {
            // Example: throwTime 0.5 on a 2 s step throws on the first frame past 1 s. threw keeps
            // it to a single ball.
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
            // Unity's overloaded != also counts a destroyed override object as missing.
            var ball = parameters.ballOverride != null
                ? parameters.ballOverride
                : step.User.Configs.defaultBallPrefab;
            // The pivot is picked by the ball prefab's pivotID, so each prefab chooses which body
            // point it leaves from.
            var pivot = step.User.Body.GetPivot(ball.pivotID);
            EnemyChainBall ballInstance = GameObject.Instantiate(ball,
                pivot.position,
                Quaternion.identity);

            // The owner and hitbox settings are applied before SpinThrow sets the ball moving.
            ballInstance.Init(step.User);
            ballInstance.SetParameters(parameters.hitboxActions, parameters.isCritical);
            ballInstance.SpinThrow(parameters.range, parameters.spinPeriod, parameters.throwDuration,
                parameters.curve,
                OnReachedDestinatiton);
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
            reached = true; ;
        }
    }
}
