/*
 * Checks the flocking seeker's steering and two floor helpers. Seeker builds the enemy inactive,
 * fills its private serialized fields by reflection with child trigger areas and movement styles,
 * then activates it. State reads the current state name of the seeker's private state machine.
 * Facts set a target, step the engine, and read the NavMeshAgent2D destination and stopping
 * distance, or run a dash or stop and check position and facing against time. One fact checks that
 * a bridge on the player's floor disables the colliders under it, and that StairsWalker sets the
 * walker's z.
 */
using System.Reflection;
using LanraRen.Blackboards;
using LanraRen.Common.Floors2D;
using LanraRen.Common.Movement;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class SteeringTests : EngineTest
    {
        // The enemy as its prefab holds it: the seeker with its checker children wired in its private serialized fields.
        static FlockingSeeker2D Seeker(MovementStyle style, MovementStyle approach = null)
        {
            var go = new GameObject("Enemy");
            go.SetActive(false);
            var seeker = go.AddComponent<FlockingSeeker2D>();
            Set(seeker, "pushArea", Child<PushArea>(go));
            Set(seeker, "windChecker", Child<WindAreaChecker>(go));
            Set(seeker, "arenaAreaChecker", Child<ArenaAreaChecker>(go));
            Set(seeker, "defaultMovementStyle", style);
            Set(seeker, "approachStyle", approach);
            go.SetActive(true);
            return seeker;
        }

        static T Child<T>(GameObject parent) where T : Component
        {
            var go = new GameObject(typeof(T).Name);
            go.transform.SetParent(parent.transform);
            // Each checker child gets a trigger CircleCollider2D.
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            return go.AddComponent<T>();
        }

        static void Set(object target, string field, object value) =>
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

        /// <summary>The state the seeker's own state machine is in.</summary>
        static string State(FlockingSeeker2D seeker) =>
            ((FlockingSeeker2D.StateMachine)typeof(FlockingSeeker2D).GetField("stateMachine", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(seeker)).StateName;

        static Transform Player(float x, float y)
        {
            var player = new GameObject("Player").transform;
            player.position = new Vector3(x, y, 0);
            return player;
        }

        [Fact]
        public void C14_SeekerSetsDestinationEachUpdate_DashMovesAlongItsCurve()
        {
            var seeker = Seeker(ScriptableObject.CreateInstance<FlockingFollow>());
            var agent = seeker.GetComponent<NavMeshAgent2D>();
            var player = Player(6, 0);
            // With no target the seeker idles, and SetTarget switches it straight to following.
            Assert.Equal("NoTargetState", State(seeker));
            seeker.SetTarget(player);
            Assert.Equal("FlockingFollowState", State(seeker));
            Engine.Step();
            // The destination is refreshed every step to the player's current position.
            Assert.Equal(new Vector2(6, 0), agent.destination);
            player.position = new Vector3(0, 6, 0);
            Engine.Step();
            Assert.Equal(new Vector2(0, 6), agent.destination);
            // The seeker itself moved toward the first target at x 6.
            Assert.True(seeker.transform.position.x > 0);

            var start = seeker.transform.position;
            var curve = AnimationCurve.EaseInOut(0, 0, 1, 1);
            Vector3? end = null;
            // The dash covers 3 units down at speed 6, lasting 3 / 6 = 0.5 s. The callback records
            // where it ends.
            seeker.PerformDash(Vector3.down, 3, 6, () => end = seeker.transform.position, curve);
            Assert.Equal(("DashState", Vector2.down), (State(seeker), seeker.LookDirection));
            Run(0.125f);
            // At 0.125 s the distance follows the curve: 3 × curve(0.25), within 0.15.
            Assert.Equal(3 * curve.Evaluate(0.125f / 0.5f), start.y - seeker.transform.position.y, 0.15f);
            Run(0.4f);
            // By 0.525 s the dash has covered 3 units straight down and returned to following.
            Assert.Equal(3f, start.y - end.Value.y, 0.1f);
            Assert.Equal(start.x, end.Value.x, 3);
            Assert.Equal("FlockingFollowState", State(seeker));
            Run(0.2f);
            // Following resumes toward the player at (0, 6), so the seeker climbs again.
            Assert.True(seeker.transform.position.y > end.Value.y);
        }

        [Fact]
        public void ABridgeOnThePlayersFloorTurnsOffTheChildCollidersUnderIt_StairsWriteTheSpaceTheirFlagNames()
        {
            var floor = Resources.Load<IntegerVariable>("Variables/Player/Floor");
            // Floor 2 matches the bridge's floor, so the colliders under it are turned off, and so
            // is the child ledge.
            floor.Value = 2;
            var bridge = new GameObject("Bridge").AddComponent<FloorBridge>();
            (bridge.playerFloorVariable, bridge.floor) = (floor, 2);
            bridge.bridgeColliders = new Collider2D[] { bridge.gameObject.AddComponent<BoxCollider2D>() };
            var under = new GameObject("Cliff").AddComponent<BoxCollider2D>();
            var ledge = new GameObject("Ledge").AddComponent<BoxCollider2D>();
            ledge.transform.SetParent(under.transform);
            bridge.collidersUnderBridge = new Collider2D[] { under };

            var level = new GameObject("Level").transform;
            level.position = new Vector3(0, 0, 5);
            var walker = new GameObject("Walker");
            walker.transform.SetParent(level);
            var stairs = walker.AddComponent<StairsWalker>();
            (stairs.owner, stairs.floorVariable, stairs.startingFloor, stairs.useGlobalPosition) = (walker.transform, floor, 2, true);
            Engine.Step();

            Assert.False(under.enabled || ledge.enabled);
            // With useGlobalPosition set, z comes out as 1 even though the parent sits at z 5.
            Assert.Equal(1f, walker.transform.position.z);
        }

        [Fact]
        public void StopHoldsStill_ARepeatedStopAnswersTheFirstCallerAndAddsTime()
        {
            var seeker = Seeker(ScriptableObject.CreateInstance<FlockingFollow>());
            seeker.SetTarget(Player(6, 0));
            var stops = "";
            seeker.StopFor(0.5f, Vector3.left, () => stops += "1");
            Run(0.3f);
            // A second stop while the first runs answers the first callback at once and takes the
            // new look direction. It adds its 0.5 s, holding the seeker until 1.0 s.
            seeker.StopFor(0.5f, Vector3.up, () => stops += "2");
            Assert.Equal("1", stops);
            Assert.Equal(Vector2.up, seeker.LookDirection);
            Run(0.6f);
            Assert.Equal(0f, seeker.transform.position.x);
            Run(0.2f);
            Assert.Equal("12", stops);
            Engine.Step();
            // Once both stops end, following resumes toward x 6.
            Assert.True(seeker.transform.position.x > 0);
        }

        [Fact]
        public void ApproachModeStopsAtRangeAndBacksOffInside_LosingTheTargetStopsSteering()
        {
            var seeker = Seeker(ScriptableObject.CreateInstance<FlockingFollow>(), ScriptableObject.CreateInstance<DirectToTarget>());
            var agent = seeker.GetComponent<NavMeshAgent2D>();
            var player = Player(6, 0);
            seeker.SetTarget(player);
            // Approach mode with range 2 makes the stopping distance 2.
            seeker.SetToApproachMode(2);
            Engine.Step();
            Assert.Equal((new Vector2(6, 0), 2f), (agent.destination, agent.stoppingDistance));

            player.position = new Vector3(1, 0, 0);
            Engine.Step();
            // Inside the range the seeker backs off: with the player at x 1, the destination is
            // near x -1 and the stopping distance is 0.
            Assert.Equal(-1f, agent.destination.x, 2);
            Assert.Equal(0f, agent.stoppingDistance);

            seeker.Target = null;
            player.position = new Vector3(0, 9, 0);
            Engine.Step();
            // Without a target, the destination no longer follows the player.
            Assert.NotEqual(new Vector2(0, 9), agent.destination);
        }
    }
}
