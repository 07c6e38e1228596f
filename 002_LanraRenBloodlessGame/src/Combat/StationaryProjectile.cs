/*
 * Projectile that never moves: Shoot only turns it toward the given direction, then stops it after
 * duration seconds, disabling its collider and, with autoCleanup, destroying it.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Utils;
using UnityEngine;
using JammerTools.Common;

namespace LanraRen.BloodlessGame.Combat
{
    public class StationaryProjectile : ProjectileBase
    {
        public float duration = 2f;
        public bool faceDirection = true;
        public Vector3 spriteDirection = Vector3.left;
        public bool autoShoot;

        protected override void OnAwake()
        {
            if (autoShoot)
            {
                // Shooting along spriteDirection itself leaves the rotation at identity.
                Shoot(Vector2.zero, spriteDirection);
            }
        }

        public override void Shoot(Vector2 targetPos, Vector2 dir)
        {
            if (faceDirection)
            {
                transform.rotation = Quaternion.FromToRotation(spriteDirection, dir);
            }
            StartCoroutine(Wait.Coroutine(duration, Stop));
        }
    }
}
