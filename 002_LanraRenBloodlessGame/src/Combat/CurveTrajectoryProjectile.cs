/*
 * Flies a projectile along a cubic Bezier curve from its start to a computed landing point. Shoot
 * picks the flight distance by targetMode, builds the trajectory from preset and starts a timer.
 * Each Update places the object at the curve point reached after elapsed time × speed, and past
 * the limit it stops and raises HitRangeEvent. Target and Direction stay readable afterwards,
 * which the area modifier uses.
 */
using JammerTools.Common;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.Combat
{
    public class CurveTrajectoryProjectile : ProjectileBase, IRangeProjectile, ISpeedProjectile
    {
        public enum TargetMode
        {
            ToTarget,
            ByRange
        }

        public float speed = 12f;
        public float range = 13f;
        public TargetMode targetMode;

        public bool overshootAllowed = true;
        public bool faceDirection = true;
        public Vector3 spriteDirection = Vector3.left;

        public Vector2 Target { get; private set; }
        public Vector2 Direction { get; private set; }

        public CubicBezierPreset preset;

        private BezierCurveTrajectory trajectory;
        private JammerTools.Common.Timer movementTimer;
        private Rigidbody2D rb;
        private bool traveling;

        public override float displayRange => range;

        float IRangeProjectile.Range { get => range; set => range = value; }
        float ISpeedProjectile.Speed { get => speed; set => speed = value; }

        private void Awake()
        {
            rb = GetComponent<Rigidbody2D>();
            col = GetComponent<Collider2D>();
        }

        public override void Shoot(Vector2 targetPos, Vector2 dir)
        {
            Debug.Log($"Throwing: {targetPos}, {dir}");
            float distance = GetDistance(targetPos);
            // dir is not normalized here, so its length scales the distance: from (0,0) with dir
            // (1,0) in ByRange mode and range 13, Target is (13,0).
            Target = (Vector2)(transform.position + distance * dir.To3D());
            Direction = dir;
            trajectory = preset.GenerateTrajectory(transform.position, Target);
            movementTimer = JammerTools.Common.Timer.CreateAndStart(false);
            traveling = true;
        }

        private float GetDistance(Vector2 targetPos)
        {
            // ToTarget flies exactly as far as targetPos, ByRange always flies range units along
            // dir.
            return targetMode switch
            {
                TargetMode.ToTarget => (targetPos - (Vector2)transform.position).magnitude,
                TargetMode.ByRange => range,
                _ => throw new InvalidOperationException(),
            };
        }

        private void Update()
        {
            if (traveling)
            {
                // Distance along the curve, not in a straight line: speed 12 after 0.5 s gives 6
                // units.
                float animDistance = movementTimer.ElapsedSeconds * speed;
                var (pos, dir) = trajectory.EvaluateByDistance(animDistance);
                transform.position = pos.To3D(transform.position.z);
                if (faceDirection)
                {
                    // Rotates the sprite's resting direction onto the curve's current direction.
                    transform.rotation = Quaternion.FromToRotation(spriteDirection, dir);
                }

                // With overshootAllowed the flight lasts until range even when the curve is
                // shorter; without it, passing the curve's total length also ends it.
                if (animDistance >= range || (!overshootAllowed && animDistance > trajectory.totalLength))
                {
                    OnHitRange();
                }
            }
        }

        private void OnHitRange()
        {
            // The guard keeps HitRangeEvent to a single raise; Stop clears traveling before the
            // event, so listeners see a stopped projectile.
            if (!traveling) return;
            Stop();
            HitRangeEvent?.Invoke();
        }

        public override void Stop()
        {
            traveling = false;
            rb.velocity = Vector2.zero;
            base.Stop();
        }
    }
}
