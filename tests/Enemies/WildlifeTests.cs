using System.Collections.Generic;
using System.Linq;
using LanraRen.BloodlessGame.Wildlife;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class WildlifeTests : EngineTest
    {
        /// <summary>brain -> roam -> animate (timed), and the brain's runaway setup.</summary>
        static WildlifeAIGraph Graph(bool runaway)
        {
            var graph = ScriptableObject.CreateInstance<WildlifeAIGraph>();
            var brain = graph.AddNode<WildlifeAIBrainNode>();
            brain.idleAnimation = "idle";
            // Equal min and max make the idle interval a fixed 0.5 s, so the idle, walk, peck
            // cycle fits inside the 100 steps below.
            brain.idleActionIntervalMin = brain.idleActionIntervalMax = 0.5f;
            brain.defaultMovement.roamBaseDistance = 2;
            brain.defaultMovement.speed = 4;
            brain.runawaySetup.enabled = runaway;
            brain.runawaySetup.distance = 4;
            brain.runawaySetup.speed = 4;
            var roam = graph.AddNode<RoamMovementNode>();
            roam.mode = RoamMovementNode.Mode.CloseToStart;
            brain.GetOutputPort("idleActions").Connect(roam.GetInputPort("action"));
            var peck = graph.AddNode<AnimateActionNode>();
            peck.id = "peck";
            peck.mode = AnimateActionNode.Mode.Time;
            peck.timedDuration = 0.5f;
            roam.GetOutputPort("followup").Connect(peck.GetInputPort("action"));
            return Rig.Loaded(graph);
        }

        static WildlifeAnimal Animal(WildlifeAIGraph graph, Vector3 at)
        {
            // The object stays inactive until the graph is assigned, so the animal starts up with
            // its graph already set.
            var go = Scene.Inactive("Crane");
            go.transform.position = at;
            go.AddComponent<Animator>();
            go.AddComponent<CircleCollider2D>().isTrigger = true;
            // The player's start at x = -20 is far outside this radius of 2, while one unit left
            // of the animal is inside it.
            go.GetComponent<CircleCollider2D>().radius = 2;
            var animal = go.AddComponent<WildlifeAnimal>();
            animal.graph = graph;
            go.SetActive(true);
            return animal;
        }

        [Fact]
        public void E8_AnimalRoamsAndPecksBackToIdle_PlayerNearMakesItFleeAndVanish()
        {
            Rig.SceneRoot();
            var player = Rig.Player(new Vector3(-20, 0, 0));
            var home = new Vector3(5, 0, 0);
            var crane = Animal(Graph(runaway: true), home);
            var animator = crane.GetComponent<Animator>();

            var played = new List<string>();
            var farthest = 0f;
            for (int i = 0; i < 100; i++)
            {
                Engine.Step();
                // First throws if none of the three states is current, so any other animator state
                // fails the test.
                var now = new[] { "idle", "walk", "peck" }.First(a => animator.GetCurrentAnimatorStateInfo(0).IsName(a));
                // Only changes are recorded, so a state held over many steps counts once.
                if (played.Count == 0 || played[^1] != now) played.Add(now);
                farthest = Mathf.Max(farthest, Vector3.Distance(home, crane.transform.position));
            }
            Assert.Equal(new[] { "idle", "walk", "peck", "idle" }, played.Take(4));
            // CloseToStart with a roam base distance of 2 keeps the animal within 2 of home; the
            // lower bound proves that it moved at all.
            Assert.InRange(farthest, 0.01f, 2f);

            player.transform.position = crane.transform.position + Vector3.left;
            Engine.Step();
            Assert.Equal("RunAwayState", crane._DebugStateName);
            Run(2f);
            // Unity's == is true for a destroyed object, so this passes once the animal has
            // removed itself.
            Assert.True(crane == null);
        }

        [Fact]
        public void WithoutRunawayThePlayerNearIsIgnored()
        {
            Rig.SceneRoot();
            var player = Rig.Player(new Vector3(-20, 0, 0));
            var crane = Animal(Graph(runaway: false), new Vector3(5, 0, 0));
            Engine.Step();
            player.transform.position = crane.transform.position + Vector3.left;
            Run(3f);
            Assert.False(crane == null);
            Assert.NotEqual("RunAwayState", crane._DebugStateName);
        }
    }
}
