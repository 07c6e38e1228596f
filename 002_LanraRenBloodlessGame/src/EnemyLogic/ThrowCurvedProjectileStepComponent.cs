/*
 * Fires one or more curved projectiles once the step passes a normalized throw time, or at Finish
 * if that time was never reached. Each projectile follows a cubic Bezier built from the parameter
 * pattern. With several shots, successive pairs alternate upward and downward bends, and the bends
 * grow with each pair. Every projectile is given the enemy as a reference and shot at the step's
 * target position.
 */
using NPBehave;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.RefDependentBehaviours;
using LanraRen.Common.Utils;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class ThrowCurvedProjectileStepComponent : HitActionStepComponentBase {

        [Serializable]
        public class Parameters {
            [Range(0, 1)]
            public float throwTime;
            public EnemyAttackProjectile projectile;

            /// <summary>
            /// Scales both control points by the scaling step and negates their y when flip is set.
            /// For example, with scaling 1 and the default values, c0 = (0.1,0.1) + (0,0.1) =
            /// (0.1,0.2), which becomes (0.1,−0.2) when flipped.
            /// </summary>
            public CubicBezierPreset GetPreset(int scaling, bool flip) {
                var preset = new CubicBezierPreset() {
                    c0 = baseControlPoint0 + controlPointScaling0 * scaling,
                    c1 = baseControlPoint1 + controlPointScaling1 * scaling,
                    c0Offset = offset0,
                    c1Offset = offset1,
                };
                if (flip) {
                    preset.c0.y = -preset.c0.y;
                    preset.c1.y = -preset.c1.y;
                }
                return preset;
            }

            /// <summary>
            /// This is looked up on the projectile prefab's children at each access, not cached.
            /// </summary>
            public bool takesCounter => projectile.GetComponentInChildren<CounterableHitbox>().HasAction(CounterableHitbox.Action.TakeCounter);
            public float range => projectile.GetComponentInChildren<CurveTrajectoryProjectile>().displayRange;

            [Min(1)]
            public int howMany = 1;
            [Header("Pattern")]
            public Vector2 baseControlPoint0 = new Vector2(0.1f, 0.1f);
            public Vector2 baseControlPoint1 = new Vector2(0.9f, 0.1f);
            public Vector2 controlPointScaling0 = new Vector2(0f, 0.1f);
            public Vector2 controlPointScaling1 = new Vector2(0f, 0.1f);
            public Vector2 offset0;
            public Vector2 offset1;
        }

        private bool shotProjectiles;
        private Parameters parameters;

        public ThrowCurvedProjectileStepComponent(Parameters parameters) {
            this.parameters = parameters;
        }

        public override void Update() {
            // Fires once the elapsed fraction of the step exceeds throwTime. With a throwTime of
            // 0.5 in a 2-second step, that is after 1 second.
            if (step.ElapsedSeconds / step.Duration > parameters.throwTime
                && !shotProjectiles) ShootProjectiles();
        }

        public override void Finish() {
            // Fires even when the step ends before throwTime is reached.
            if (!shotProjectiles) ShootProjectiles();
        }

        private void ShootProjectiles() {
            // Set first so that Update and Finish cannot fire twice.
            shotProjectiles = true;
            if (parameters.howMany == 1) {
                ShootProjectile(step.TargetDirection, parameters.GetPreset(0, false));
            } else {
                for (int i = 0; i < parameters.howMany; i++) {
                    // The integer scaling is i/2 rounded down, and odd i is flipped. So i =
                    // 0,1,2,3 give (0,no flip), (0,flip), (1,no flip), (1,flip), which makes
                    // mirrored pairs of growing height.
                    ShootProjectile(step.TargetDirection, parameters.GetPreset((int)(i * 0.5f), i % 2 == 1));
                }
            }
            OnShot();
        }

        private void OnShot() {

        }

        private void ShootProjectile(Vector2 dir, CubicBezierPreset curve) {
            var projectile = GameObject.Instantiate(parameters.projectile, step.User.Body.transform.position, Quaternion.identity);
            RefDependentBehaviour.ProvideReference(projectile.gameObject, step.User);

            var trajectory = projectile.GetComponent<CurveTrajectoryProjectile>();
            // Keeps the prefab's lookupSize, because the whole preset is replaced on the next
            // line.
            curve.lookupSize = trajectory.preset.lookupSize;
            trajectory.preset = curve;

            // The target's z is matched to the projectile's z so that only x and y drive the shot.
            trajectory.Shoot(step.TargetPosition.WithZ(projectile.transform.position.z), dir);
        }
    }
}
