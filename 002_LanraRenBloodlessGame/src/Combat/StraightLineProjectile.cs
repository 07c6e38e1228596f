/*
 * Projectile that flies in a straight line at constant speed until it has covered range. Shoot
 * sets the Rigidbody2D velocity and schedules OnHitRange range / speed seconds later. Stop, from
 * that call or from a hit in ProjectileBase, halts it and clears traveling.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Utils;
using System;
using UnityEngine;
using JammerTools.Common;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Combat
{
    public class StraightLineProjectile : ProjectileBase, IRangeProjectile, ISpeedProjectile
    {
        public float range = 16f;
        public float speed = 12f;
        public bool faceDirection = true;
        public Vector3 spriteDirection = Vector3.left;

        private Rigidbody2D rb;
        private float duration;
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
            traveling = true;
            Debug.DrawRay(transform.position, dir, Color.magenta, 1f);
            if (faceDirection)
            {
                transform.rotation = Quaternion.FromToRotation(spriteDirection, dir);
            }
            rb.velocity = dir.normalized * speed;
            // With the defaults, 16 / 12 gives about 1.33 s of flight.
            duration = range / speed;
            Wait.ForSecondsThenDo(duration, OnHitRange);
        }

        private void OnHitRange()
        {
            // A hit that stopped the projectile earlier cleared traveling, so this late callback
            // does nothing and HitRangeEvent never fires.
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
