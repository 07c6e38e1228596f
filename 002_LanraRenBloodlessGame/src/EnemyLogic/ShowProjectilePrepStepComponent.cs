/*
 * Shows a straight-projectile aim indicator once the step reaches the node's normalized start. It
 * rotates the indicator toward the live target direction until the aim locks, and then holds the
 * stored "attack-dir". Its arc, count, range, pivot and colour come from one of three places.
 * These are the node's own custom parameters, an explicitly chosen hit node, or the first provider
 * found on a later step. The indicator is published on the blackboard and cleared on cancel or
 * finish.
 */
using NPBehave;
using LanraRen.Common.Xnode;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class ShowProjectilePrepStepComponent : TimedStepComponent {

        /// <summary>
        /// Params for the projectile prep
        /// </summary>
        [Serializable]
        public class IndicatorParameters : IProjectileIndicatorThrowParams {

            bool IProjectileIndicatorThrowParams.takesCounter => takesCounter;
            public bool takesCounter;

            float IProjectileIndicatorThrowParams.arc => arc;
            public float arc = 45f;

            int IProjectileIndicatorThrowParams.count => count;
            public int count = 1;

            float IProjectileIndicatorThrowParams.range => range;
            public float range = 6f;

            string IProjectileIndicatorThrowParams.pivotOverride => pivotOverride;
            public string pivotOverride;
        }

        private readonly ShowProjectilePrepStepNode node;
        private readonly PrepHitStepNode prepNode;
        /// <summary>
        /// Seconds after which the aim may lock. It is PositiveInfinity when aim lock is disabled.
        /// </summary>
        private float prepTime;
        private ProjectileIndicator instance;
        private bool gotAim;

        /// <summary>
        /// The stored attack direction, converted from the blackboard's Vector2, so z is 0.
        /// </summary>
        private Vector3 aimDir;

        public ShowProjectilePrepStepComponent(ShowProjectilePrepStepNode node) {
            this.node = node;
            this.prepNode = node.GetPrepNode();
        }

        protected override float normalizedFireTimeBase => node.normalizedStart;
        protected override bool forceFire => false;

        public override void Begin() {
            // The lock point is counted from this component's normalized start. For example, (0.9
            // − 0.3) × 2 seconds gives 1.2 seconds.
            prepTime = prepNode.aimLockEnabled ? (prepNode.aimLockTimeNormalized - node.normalizedStart) * step.Duration : float.PositiveInfinity;
            base.Begin();
        }

        protected override void OnFired() {
            var prefab = step.User.Body.projectileIndicatorPrefab;
            instance = GameObject.Instantiate(prefab);

            var parameters = BuildIndicatorParameters();
            // The pivot snap is configured before Run, so the indicator starts at the correct
            // pivot.
            ConfigurePivotSnap(parameters);

            instance.Run(parameters);
            // Sets an initial direction right away, before the first Update.
            instance.SetDirection((Vector2)step.CalculateInstantTargets().direction);

            step.Blackboard.Set("projectile-prep-instance", instance);
        }

        private void ConfigurePivotSnap(ProjectileIndicator.Parameters parameters) {
            var pivotSnap = instance.GetComponent<SnapToEnemyPivot>();
            pivotSnap.enemy = step.User;

            // An empty override leaves the prefab's own pivot choice untouched.
            if (!string.IsNullOrEmpty(parameters.pivotOverride)) {
                pivotSnap.pivot = parameters.pivotOverride;
            }
        }

        public override void Update() {
            // The base class runs first so the instance exists before it is aimed below.
            base.Update();
            if (fired) {
                // Once gotAim latches, later blackboard changes are ignored.
                if (step.ElapsedSeconds > prepTime && !gotAim &&
                    step.Blackboard.Get<bool>("has-aimed")) {
                    gotAim = true;
                    aimDir = step.Blackboard.Get<Vector2>("attack-dir");
                }

                var dir = gotAim ? aimDir : step.CalculateInstantTargets().direction;
                instance.SetDirection(dir);
            }
        }

        public override void Cancel() {
            base.Cancel();
            // The instance is null if the step ended before the fire time.
            if (instance != null) instance.Clear();
        }

        public override void Finish() {
            base.Finish();
            if (instance != null) instance.Clear();
        }

        /// <summary>
        /// Custom parameters take precedence. Next comes hitNodeOverride's stepComponents output.
        /// Otherwise the code walks forward through GetNext until some step's output provides the
        /// parameters, and that loop ends only when one is found.
        /// </summary>
        private IProjectileIndicatorThrowParams GetThrowParameters() {
            if (node.useCustomParameters) {
                return node.parameters;
            }

            IProjectileIndicatorThrowParamsProvider provider = null;
            if (node.hitNodeOverride != null) {
                provider = node.hitNodeOverride.GetOutput<IProjectileIndicatorThrowParamsProvider>("stepComponents");
            } else { 
                HitActionStepNodeBase next = node.GetOwner();
                while (provider == null) {
                    next = next.GetNext();
                    provider = next.GetOutput<IProjectileIndicatorThrowParamsProvider>("stepComponents");
                }
            }

            return provider.GetParams();
        }

        private ProjectileIndicator.Parameters BuildIndicatorParameters() {
            IProjectileIndicatorThrowParams parameters = GetThrowParameters();

            // A counterable throw is shown with the Counterable colours, and any other throw with
            // Avoid.
            ProjectileIndicator.ColorPreset preset =
                parameters.takesCounter ?
                ProjectileIndicator.ColorPreset.Counterable : ProjectileIndicator.ColorPreset.Avoid;

            return new ProjectileIndicator.Parameters() {
                arc = parameters.arc,
                howMany = parameters.count,
                range = parameters.range,
                pivotOverride = parameters.pivotOverride,
                prepTime = prepTime,
                lineWidth = node.lineWidth,
                preset = preset
            };
        }
    }
}
