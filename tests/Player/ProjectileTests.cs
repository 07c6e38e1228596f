using LanraRen.BloodlessGame.Combat;
using LanraRen.Common.Utils;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class ProjectileTests : EngineTest
    {
        static StraightLineProjectile Straight() =>
            Object.Instantiate(Resources.Load<StraightLineProjectile>("Player/Projectiles/KiProjectile"));

        [Fact]
        public void P8_StraightProjectileStopsAtItsRange()
        {
            var projectile = Straight();
            int stopped = 0, atRange = 0;
            projectile.StoppedEvent.AddListener(() => stopped++);
            projectile.HitRangeEvent.AddListener(() => atRange++);

            projectile.Shoot(Vector2.right, Vector2.right * 2);
            Run(0.45f);
            Assert.Equal(0, stopped);
            Assert.Equal(5.4f, projectile.transform.position.x, 1);
            Run(0.1f);
            Assert.Equal((1, 1), (stopped, atRange));
            Assert.Equal(6f, projectile.transform.position.x, 1);
            Assert.Equal(Vector2.zero, projectile.GetComponent<Rigidbody2D>().velocity);
            Run(0.25f);
            Assert.True(projectile == null);
        }

        [Fact]
        public void AHitStopsOnlyNonPiercingProjectiles_AndTheRangeDoesNotFireAfterIt()
        {
            var piercing = Straight();
            piercing.piercing = true;
            var plain = Straight();
            int atRange = 0;
            plain.HitRangeEvent.AddListener(() => atRange++);
            piercing.Shoot(Vector2.up, Vector2.up);
            plain.Shoot(Vector2.right, Vector2.right);
            Run(0.1f);

            piercing.OnHit();
            plain.OnHit();
            Run(0.1f);
            Assert.NotEqual(Vector2.zero, piercing.GetComponent<Rigidbody2D>().velocity);
            Assert.False(plain.GetComponent<Collider2D>().enabled);
            Run(0.5f);
            Assert.Equal(0, atRange);
            Assert.True(plain == null);
        }

        [Fact]
        public void CurveProjectileFollowsItsCurveAndStopsAtRange()
        {
            var go = new GameObject("Curve");
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            var curve = PlayerRig.Fill(go.AddComponent<CurveTrajectoryProjectile>());
            curve.preset = new CubicBezierPreset { c0 = new Vector2(1 / 3f, 0), c1 = new Vector2(2 / 3f, 0) };
            curve.range = 8;
            curve.targetMode = CurveTrajectoryProjectile.TargetMode.ToTarget;

            curve.Shoot(new Vector2(10, 0), Vector2.right);
            Run(0.25f);
            Assert.Equal(3f, go.transform.position.x, 1);
            Run(0.5f);
            Assert.Equal(8f, go.transform.position.x, 1);
            Assert.False(go.GetComponent<Collider2D>().enabled);
        }
    }
}
