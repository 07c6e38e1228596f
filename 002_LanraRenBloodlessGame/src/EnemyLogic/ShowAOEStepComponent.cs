/*
 * Shows an area-of-effect indicator during an attack step, starting at the fraction of the step
 * given by the node's normalizedStart. Once it has fired, the indicator follows the live target
 * each frame. It keeps following until the aim-lock time has passed and the blackboard reports
 * "has-aimed". After that it freezes on the position stored in the blackboard. The node's pivot
 * offset and manual offset are added on top, and the indicator object is destroyed when the step
 * is cancelled or finishes.
 */
using NPBehave;
using LanraRen.Common.Utils;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class ShowAOEStepComponent : TimedStepComponent {
        /// <summary>
        /// Params for the projectile prep
        /// </summary>
        [Serializable]
        public class Parameters {
            public enum Mode {
                TargetPosition,
                DashResult
            }
            /// <summary>
            /// TargetPosition places the indicator on the target point. DashResult places it
            /// dashDistance along the target direction from the enemy's body.
            /// </summary>
            public Mode mode;
            public Vector2 scale = new Vector2(2f, 0.5f);
            public float dashDistance;

            public string offsetPivot;
            public Vector3 manualOffset;

            public GameObject prefabOverride;
        }

        private readonly ShowAOEPrepNode node;
        private readonly PrepHitStepNode prepNode;
        /// <summary>
        /// Seconds into the step after which the aim may lock. It is PositiveInfinity when aim lock
        /// is disabled, so the indicator keeps tracking for the whole step.
        /// </summary>
        private float lockTime;
        private GameObject instance;
        /// <summary>
        /// Latches true the first time the aim is stored, so aimPos is read from the blackboard
        /// only once.
        /// </summary>
        private bool gotAim;
        private Vector3 aimPos;

        public ShowAOEStepComponent(ShowAOEPrepNode node) {
            this.node = node;
            this.prepNode = node.GetPrepNode();
        }

        protected override float normalizedFireTimeBase => node.normalizedStart;
        protected override bool forceFire => false;

        public override void Begin() {
            // The lock time is the normalized lock point minus this component's normalized start,
            // scaled by the step duration. For example, a lock at 0.8, a start at 0.2 and a
            // 2-second step give 1.2 seconds.
            lockTime = prepNode.aimLockEnabled ? (prepNode.aimLockTimeNormalized - node.normalizedStart) * step.Duration : float.PositiveInfinity;
            base.Begin();
        }

        protected override void OnFired() {
            // The prefabOverride test uses Unity's object truth check. Without an override, the
            // body's default AOE indicator prefab is used.
            var prefab = node.parameters.prefabOverride ? node.parameters.prefabOverride : step.User.Body.aoeIndicatorPrefab;
            instance = GameObject.Instantiate(prefab);
            instance.transform.localScale = node.parameters.scale.To3D(1);
            // Publishes the spawned object on the step blackboard under
            // "projectile-prep-instance".
            step.Blackboard.Set("projectile-prep-instance", instance);
        }

        public override void Update() {
            // The base class runs first so that a fire due this frame creates the instance before
            // it is positioned below.
            base.Update();
            if (fired) {
                RefreshAOEPosition();

                // The final position is the base point plus the pivot offset plus the manual
                // offset.
                Vector3 pos = gotAim ? aimPos : CalculateInstantPos();
                Vector3 posOffset = CalculatePivotOffset() + node.parameters.manualOffset;
                instance.transform.position = pos + posOffset;
            }
        }

        /// <summary>
        /// The offset is the pivot's world position relative to the body's origin. It is zero when
        /// no pivot name is set.
        /// </summary>
        private Vector3 CalculatePivotOffset() {
            if (string.IsNullOrEmpty(node.parameters.offsetPivot)) {
                return Vector3.zero;
            } else {
                var pivot = step.User.Body.GetPivot(node.parameters.offsetPivot);
                return pivot.position - step.User.Body.transform.position;
            }
        }

        private Vector3 CalculateInstantPos() {
            switch (node.parameters.mode) {
                case ShowAOEStepComponent.Parameters.Mode.TargetPosition: {
                    var (_, pos) = step.CalculateInstantTargets();
                    return pos;
                }
                case ShowAOEStepComponent.Parameters.Mode.DashResult: {
                    var (dir, _) = step.CalculateInstantTargets();
                    // For example, with the body at (5,2,0), a direction of (1,0,0) and a
                    // dashDistance of 3, the indicator sits at (8,2,0).
                    return step.User.Body.transform.position + dir * node.parameters.dashDistance;
                }
                default:
                    throw new NotImplementedException();
            }
        }

        private Vector3 CalculateStoredPos() {
            switch (node.parameters.mode) {
                case ShowAOEStepComponent.Parameters.Mode.TargetPosition: {
                    // Reads the values stored in the blackboard rather than recomputing them, so a
                    // locked aim stays put while the target moves.
                    return step.Blackboard.Get<Vector3>("attack-pos");
                }
                case ShowAOEStepComponent.Parameters.Mode.DashResult: {
                    Vector2 dir = step.Blackboard.Get<Vector2>("attack-dir");
                    return step.User.Body.transform.position + (dir * node.parameters.dashDistance).To3D();
                }
                default:
                    throw new NotImplementedException();
            }
        }

        private void RefreshAOEPosition() {
            // All three conditions must hold. Because gotAim is checked, later "has-aimed" updates
            // cannot move a locked aim.
            if (step.ElapsedSeconds > lockTime && !gotAim &&
                step.Blackboard.Get<bool>("has-aimed")) {
                gotAim = true;
                aimPos = CalculateStoredPos();
            }
        }

        public override void Cancel() {
            // The instance can be null here, since it exists only if the fire time was reached
            // before the step ended.
            base.Cancel();
            if (instance != null) GameObject.Destroy(instance.gameObject);
        }

        public override void Finish() {
            base.Finish();
            if (instance != null) GameObject.Destroy(instance.gameObject);
        }
    }
}
