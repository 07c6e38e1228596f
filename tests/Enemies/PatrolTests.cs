using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Animation;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Movement;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class PatrolTests : EngineTest
    {
        /// <summary>An NPC as its scene object holds it: agent, seeker with a direct approach style, animation, dialogue character, and a patrol pattern of spots.</summary>
        static (NPCPatroller patroller, DialogueCharacter character) Npc(Vector3 at, params (Vector3 at, float pause)[] spots)
        {
            var go = Scene.Inactive("Villager");
            go.transform.position = at;
            // At speed 4, the 1 unit to spot a takes 0.25 s and the 8 units back to b take 2 s.
            go.AddComponent<NavMeshAgent2D>().speed = 4;
            var seeker = go.AddComponent<FlockingSeeker2D>().Set("approachStyle", ScriptableObject.CreateInstance<DirectToTarget>());
            var animation = go.AddComponent<CallbackAnimationPlayer>();
            go.AddComponent<DialogueCallbackAnimator>();
            var npc = go.AddComponent<BasicNPC>();
            npc.seeker = seeker;
            npc.callbackAnimationPlayer = animation;
            var character = go.AddComponent<DialogueCharacter>();
            var pattern = Scene.Child("Route", go).AddComponent<PatrolPattern>();
            foreach (var (p, pause) in spots)
            {
                var spot = new GameObject("Spot") { transform = { position = p } }.AddComponent<PatrolSpot>();
                spot.pauseTime = pause;
                pattern.spots.Add(spot);
            }
            var patroller = go.AddComponent<NPCPatroller>();
            patroller.pattern = pattern;
            // Each walk starts 0.2 s late, which the timings below include.
            patroller.patrolDelay = 0.2f;
            go.SetActive(true);
            return (patroller, character);
        }

        static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.1f, $"expected {expected}, was {actual}");

        [Fact]
        public void E5_PatrollerWalksToNearestSpotWaitsThenGoesOn_PausesWhileBusy()
        {
            var a = new Vector3(4, 0, 0);
            var b = new Vector3(-4, 0, 0);
            var (npc, character) = Npc(new Vector3(3, 0, 0), (b, 0.5f), (a, 1f));

            // Starting at x=3, spot a at x=4 is nearest, so it is visited first even though it is
            // listed second.
            Run(0.5f);
            Near(a, npc.transform.position);
            // Spot a's 1 s pause keeps the NPC there 1.3 s in.
            Run(0.8f);
            Near(a, npc.transform.position);
            Run(0.5f);
            // By 1.8 s it has left for b.
            Assert.True(npc.transform.position.x < 3.5f);

            character.SetBusy(true);
            // Busy disables the patroller, and it holds its place.
            Assert.False(npc.enabled);
            var stoppedAt = npc.transform.position;
            Run(1f);
            Near(stoppedAt, npc.transform.position);

            character.SetBusy(false);
            // Up to 8 units at speed 4 take 2 s, plus the 0.2 s delay.
            Run(2.2f);
            Near(b, npc.transform.position);
        }

        [Fact]
        public void SingleSpotIsStationary_NotToggledByBusyWhenOff()
        {
            var home = new Vector3(2, 0, 0);
            var (npc, character) = Npc(Vector3.zero, (home, 0f));
            // With this off, busy leaves the patroller enabled.
            npc.toggleByBusy = false;

            Run(1f);
            Near(home, npc.transform.position);
            // Moved off its only spot, the NPC walks back there.
            npc.transform.position = Vector3.zero;
            Run(1f);
            Near(home, npc.transform.position);

            character.SetBusy(true);
            Assert.True(npc.enabled);
        }
    }
}
