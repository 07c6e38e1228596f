/*
 * Engine tests for the projectile components. They drive simulated time with Run and check
 * positions, events, collider state and destruction. Straight shots come from an instantiated
 * resource prefab, while the curve and redirect projectiles are built by hand from components on
 * new GameObjects. Each test subscribes to UnityEvents before shooting, so the counters start at
 * zero.
 */
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Utils;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class ProjectileTests : EngineTest
    {
        /// <summary>
        /// Instantiates a fresh copy so each test shoots its own object and never the loaded prefab
        /// asset itself.
        /// </summary>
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
            // After 0.45 s the shot has not stopped and sits near x 5.4. The float asserts compare
            // to one decimal place.
            Run(0.45f);
            Assert.Equal(0, stopped);
            Assert.Equal(5.4f, projectile.transform.position.x, 1);
            // Another 0.1 s carries it past its range. Both events fire exactly once, x settles at
            // 6, and the body is halted rather than destroyed at that moment.
            Run(0.1f);
            Assert.Equal((1, 1), (stopped, atRange));
            Assert.Equal(6f, projectile.transform.position.x, 1);
            Assert.Equal(Vector2.zero, projectile.GetComponent<Rigidbody2D>().velocity);
            // Unity's overloaded equality reports a destroyed object as null, so this confirms the
            // projectile removes itself within a further 0.25 s.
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
            // The total is now 0.7 s, longer than the 0.55 s the first test needed to reach range.
            // The range event still stays at zero because the hit ended the flight first, and the
            // plain shot has been destroyed.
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
            var curve = go.AddComponent<CurveTrajectoryProjectile>();
            // With endpoints 0 and 1, control points at 1/3 and 2/3 on the x axis reduce the cubic
            // to B(t) = t. The path is therefore a straight line traversed evenly.
            curve.preset = new CubicBezierPreset { c0 = new Vector2(1 / 3f, 0), c1 = new Vector2(2 / 3f, 0) };
            curve.range = 8;
            curve.targetMode = CurveTrajectoryProjectile.TargetMode.ToTarget;

            // ToTarget aims the curve at (10, 0), but range 8 cuts the flight short. x is about 3
            // at 0.25 s and 8 at 0.75 s, after which the collider is off.
            curve.Shoot(new Vector2(10, 0), Vector2.right);
            Run(0.25f);
            Assert.Equal(3f, go.transform.position.x, 1);
            Run(0.5f);
            Assert.Equal(8f, go.transform.position.x, 1);
            Assert.False(go.GetComponent<Collider2D>().enabled);
            // On this straight curve a sub-path of length 3.5 ends at x 3.5, so GetSubPath is
            // measured by distance along the path.
            Assert.Equal(3.5f, curve.preset.GenerateTrajectory(Vector2.zero, new Vector2(10, 0)).GetSubPath(3.5f)[^1].x, 1);
        }
    
        [Fact]
        public void RedirectProjectileAimsAtThePlayerUntilItLocksThenFliesThere()
        {
            var player = PlayerRig.Scene();
            var go = new GameObject("Redirect");
            // The object stays inactive while components are added and wired. Their Awake and
            // OnEnable therefore run only after every reference below is set.
            go.SetActive(false);
            go.transform.position = new Vector3(0, 3);
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            var redirect = go.AddComponent<RedirectToTargetProjectile>();
            redirect.sr = go.AddComponent<SpriteRenderer>();
            redirect.hitbox = Child(go, "Hitbox").AddComponent<CounterableHitbox>();
            redirect.prepParticles = Child(go, "Particles").AddComponent<ParticleSystem>();
            redirect.indicator = Child(go, "Indicator").AddComponent<ProjectileIndicator>();
            redirect.indicator.lrPrefab = Child(go, "Line").AddComponent<LineRenderer>();
            redirect.indicator.lrPrefab.positionCount = 3;
            redirect.indicator.colorPresets = new GenericDictionary<ProjectileIndicator.ColorPreset, Color>();
            redirect.indicator.colorPresets[ProjectileIndicator.ColorPreset.Counter] = Color.white;
            // The prep covers 0.5 units at speed 2, which takes 0.25 s. The throw then flies up to
            // 6 units at speed 12.
            redirect.prepMovement = new RedirectToTargetProjectile.MoveParams { range = 0.5f, speed = 2 };
            redirect.throwMovement = new RedirectToTargetProjectile.MoveParams { range = 6, speed = 12 };
            go.SetActive(true);
            int redirected = 0;
            redirect.redirectEvent.AddListener(() => redirected++);

            // Starting at (0, 3), the prep lifts the shot toward (0, 3.5) with its collider off.
            redirect.Shoot(Vector2.zero, Vector2.up);
            Run(0.3f);
            Assert.False(go.GetComponent<Collider2D>().enabled);
            // The player is level with the shot at (3, 3.5) when the aim locks, giving direction
            // (1, 0). Moving the player to (-5, 0) afterwards does not change it, so the single
            // redirect yields velocity (12, 0).
            player.transform.position = new Vector3(3, 3.5f);
            Run(0.3f);
            player.transform.position = new Vector3(-5, 0);
            Run(0.2f);
            Assert.Equal(1, redirected);
            Assert.True(go.GetComponent<Collider2D>().enabled);
            var velocity = go.GetComponent<Rigidbody2D>().velocity;
            Assert.Equal((12f, 0f), ((float)System.Math.Round(velocity.x, 2), (float)System.Math.Round(velocity.y, 2)));
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            // Passing false for worldPositionStays keeps the child at zero local offset on its
            // parent.
            child.transform.SetParent(parent.transform, false);
            return child;
        }
    }
}
