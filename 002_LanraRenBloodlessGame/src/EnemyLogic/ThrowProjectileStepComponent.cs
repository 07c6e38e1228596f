/*
 * Fires one or more straight projectiles from the enemy's body, or from a named pivot. This
 * happens once the step passes a normalized throw time, or at Finish if that time was never
 * reached. Several projectiles are fanned evenly across angleSpread, centred on the target
 * direction. The parameters also serve as indicator data through IProjectileIndicatorThrowParams.
 */
using NPBehave;
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.RefDependentBehaviours;
using LanraRen.Common.Utils;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public class ThrowProjectileStepComponent : HitActionStepComponentBase {

        [Serializable]
        public class Parameters : IProjectileIndicatorThrowParams {
            [Range(0, 1)]
            public float throwTime;

            public EnemyAttackProjectile projectile;
            public string pivotOverride;

            [Min(1)]
            public int howMany = 1;
            [Range(0, 360)]
            public float angleSpread = 90;

            public bool inheritFlip;

            /// <summary>
            /// Counterability and range are read from the projectile prefab at each access. The
            /// indicator's arc and count map to angleSpread and howMany.
            /// </summary>
            bool IProjectileIndicatorThrowParams.takesCounter => projectile.GetComponentInChildren<CounterableHitbox>().HasAction(CounterableHitbox.Action.TakeCounter);
            float IProjectileIndicatorThrowParams.arc => angleSpread;
            int IProjectileIndicatorThrowParams.count => howMany;
            float IProjectileIndicatorThrowParams.range => projectile.displayRange;
            string IProjectileIndicatorThrowParams.pivotOverride => pivotOverride;
        }

        private bool shotProjectiles;
        private Parameters parameters;

        public ThrowProjectileStepComponent(Parameters parameters) {
            this.parameters = parameters;
        }

        public override void Update() {
            // The elapsed fraction of the step must exceed throwTime. For example, 0.25 in a
            // 4-second step means after 1 second.
            if (step.ElapsedSeconds / step.Duration > parameters.throwTime
                && !shotProjectiles) ShootProjectiles();
        }

        public override void Finish() {
            // Ensures the shot happens even when the step ends before throwTime.
            if (!shotProjectiles) ShootProjectiles();
        }

        private void ShootProjectiles() {
            shotProjectiles = true;
            if (parameters.howMany == 1) {
                ShootProjectile(step.TargetDirection);
            } else {
                // Rotates about the z axis, starting half the spread to one side. Evenly spaced
                // shots then cover the full spread, so 3 shots over 90 degrees go out at −45, 0
                // and +45 degrees.
                var start = Quaternion.AngleAxis(-parameters.angleSpread / 2f, Vector3.forward) * step.TargetDirection;
                // The divisor is howMany − 1, so the first and last shots sit exactly on the
                // spread's edges. This branch runs only when howMany is not 1.
                float spacing = parameters.angleSpread / (parameters.howMany - 1);
                for (int i = 0; i < parameters.howMany; i++) {
                    Vector2 dir = Quaternion.AngleAxis(i * spacing, Vector3.forward) * start;
                    ShootProjectile(dir);
                }
            }
            OnShot();
        }

        private void OnShot() {

        }

        private void ShootProjectile(Vector2 dir) {
            Vector3 spawnPos = step.User.Body.transform.position;
            if (!string.IsNullOrEmpty(parameters.pivotOverride)) {
                spawnPos = step.User.Body.GetPivot(parameters.pivotOverride).position;
            }

            var projectile = GameObject.Instantiate(parameters.projectile, spawnPos, Quaternion.identity);

            // Mirrors the projectile on x only when inheritFlip is set and the enemy is currently
            // flipped.
            if (parameters.inheritFlip && step.User.IsFlipped)
                projectile.transform.localScale = projectile.transform.localScale.FlipX();

            RefDependentBehaviour.ProvideReference(projectile.gameObject, step.User);
            // The target's z is matched to the projectile's z before shooting along dir.
            projectile.GetComponent<ProjectileBase>().Shoot(step.TargetPosition.WithZ(projectile.transform.position.z), dir);
        }
    }
}
