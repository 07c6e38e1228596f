using System.Collections.Generic;
using FMODUnity;
using LanraRen.BloodlessGame.Floor;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class FloorTests : EngineTest
    {
        static FloorArea Area(FloorType type, Vector3 at, float size)
        {
            var go = new GameObject(type.ToString()) { transform = { position = at } };
            Scene.Trigger<BoxCollider2D>(go, new Vector2(size, size));
            return go.AddComponent<FloorArea>().Set("type", type);
        }

        static StudioEventEmitter Emitter(GameObject parent, string path)
        {
            var e = Scene.Child(path, parent).AddComponent<StudioEventEmitter>();
            e.Event = "event:/footsteps/" + path;
            return e;
        }

        /// <summary>A walker as its prefab holds it: body collider, FloorPlacedObject, a FloorTrigger child and the footstep player.</summary>
        static (FloorPlacedObject walker, FloorTrigger trigger, FootstepSoundPlayer steps) Walker()
        {
            // The walker is built inactive and activated only after every field is set, so its
            // Awake and OnEnable see them all.
            var go = Scene.Inactive("Walker");
            go.AddComponent<Rigidbody2D>();
            go.AddComponent<CircleCollider2D>().radius = 0.2f;
            var placed = go.AddComponent<FloorPlacedObject>();
            var trigger = Scene.Child("Splash", go).AddComponent<FloorTrigger>();
            // The trigger fires only after 0.2 s standing on deep water.
            trigger.requiredType = FloorType.WaterDeep;
            trigger.requiredTime = 0.2f;
            var steps = go.AddComponent<FootstepSoundPlayer>().Set("floorPlacedObject", placed);
            // Each emitter's event sits under event:/footsteps/ and is named by its path.
            foreach (var (field, path) in new[] { ("grassFootstep", "grass"), ("rockFootstep", "rock"), ("vegetationFootstep", "vegetation"), ("woodFootstep", "wood"),
                         ("waterFootstep", "water"), ("waterPuddleFootstep", "puddle"), ("woodBridgeFootstep", "bridge") })
                steps.Set(field, Emitter(go, path));
            go.SetActive(true);
            return (placed, trigger, steps);
        }

        static StudioEventEmitter Sound(FootstepSoundPlayer steps, string field) => steps.Get<StudioEventEmitter>(field);

        [Fact]
        public void E9_EnteringDeepWaterChangesFloorFiresTriggerAndPlaysWaterStep()
        {
            Area(FloorType.WaterDeep, new Vector3(5, 0, 0), 4);
            var (walker, trigger, steps) = Walker();
            var changes = new List<(FloorType, FloorType)>();
            walker.CurrentTypeChanged += (from, to) => changes.Add((from, to));
            int fired = 0;
            trigger.trigger.AddListener(() => fired++);
            // The walker starts at the origin, outside every area, where its type is Sand.
            Engine.Step();

            walker.transform.position = new Vector3(5, 0, 0);
            Engine.Step();
            Assert.Equal(new[] { (FloorType.Sand, FloorType.WaterDeep) }, changes);
            // Not fired yet: deep water has been stood on for only one step of the required 0.2 s.
            Assert.Equal(0, fired);

            Run(0.3f);
            Assert.Equal(1, fired);
            // SendMessage calls PlayFootstepSound by name on the walker's components.
            walker.SendMessage("PlayFootstepSound");
            Assert.True(Sound(steps, "waterFootstep").IsPlaying());
            Assert.False(Sound(steps, "grassFootstep").IsPlaying());
        }

        [Fact]
        public void LatestAreaWinsLeavingRestoresAndCancelsPendingTrigger_SandFallsBackToGrassStep()
        {
            // The stone area is wide enough to contain the water area, so the walker stands in
            // both at x=8.
            Area(FloorType.Stone, new Vector3(5, 0, 0), 10);
            Area(FloorType.WaterDeep, new Vector3(8, 0, 0), 2);
            // Because of staticCheckOnly, moving into this grass does not change the floor type.
            Area(FloorType.Grass, new Vector3(20, 0, 0), 2).Set("staticCheckOnly", true);
            var (walker, trigger, steps) = Walker();
            int fired = 0;
            trigger.trigger.AddListener(() => fired++);

            walker.transform.position = new Vector3(5, 0, 0);
            Engine.Step();
            walker.transform.position = new Vector3(8, 0, 0);
            Engine.Step();
            // The latest area entered wins over the stone still around it.
            Assert.Equal(FloorType.WaterDeep, walker.CurrentType);
            walker.transform.position = new Vector3(5, 0, 0);
            Engine.Step();
            // Leaving the water restores stone.
            Assert.Equal(FloorType.Stone, walker.CurrentType);
            Run(0.5f);
            // 0.5 s passes the 0.2 s requirement, yet leaving the water cancelled the pending
            // trigger.
            Assert.Equal(0, fired);

            walker.transform.position = new Vector3(20, 0, 0);
            Engine.Step();
            // Walking from stone into the static-only grass leaves the walker on Sand.
            Assert.Equal(FloorType.Sand, walker.CurrentType);
            walker.SendMessage("PlayFootstepSound");
            // Sand has no emitter of its own and plays the grass step.
            Assert.True(Sound(steps, "grassFootstep").IsPlaying());
        }
    }
}
