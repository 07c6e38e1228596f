using LanraRen.Blackboards;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Ids;
using TMPro;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class GateTests : EngineTest
    {
        /// <summary>
        /// Each access loads the same resource asset, so the key put in the inventory is the one
        /// the locks ask for.
        /// </summary>
        static KeyItem Key => Resources.Load<KeyItem>("Items/Keys/Lantern");

        /// <summary>The scene root, its dialogue manager with the chat box, and the player.</summary>
        static PlayerCharacter World()
        {
            Rig.SceneRoot();
            // The locked message is built from this prefab; the second test finds it by type.
            new GameObject("Dialogue").AddComponent<DialogueManager>().Set("chatBoxPrefab", Resources.Load<SimpleTextBox>("Notifications/FloatingText"));
            // The player starts far from the gate, so nothing is inspected until Inspect moves it.
            return Rig.Player(new Vector3(-10, 0, 0));
        }

        /// <summary>A gate as the scene holds it: id, collider, doors, and two locks that need the key.</summary>
        static Gate Gate(string id, bool startOpen = false)
        {
            var go = Scene.Inactive("Gate");
            // This id keys the gate's stored state. Lock ids follow as id-lock0 and id-lock1.
            go.AddComponent<GuidObject>().objID = id;
            go.AddComponent<BoxCollider2D>().size = new Vector2(2, 1);
            var gate = go.AddComponent<Gate>();
            gate.startOpen = startOpen;
            gate.doors = Scene.Child("Doors", go).transform;
            // Both doors start at local x 0 and slide to -1 and 1 when the gate opens.
            gate.left = Scene.Child("Left", gate.doors.gameObject).AddComponent<SpriteRenderer>();
            gate.right = Scene.Child("Right", gate.doors.gameObject).AddComponent<SpriteRenderer>();
            for (int i = 0; i < 2; i++)
            {
                var lockGo = Scene.Child("Lock" + i, go);
                lockGo.AddComponent<GuidObject>().objID = id + "-lock" + i;
                lockGo.AddComponent<SpriteRenderer>();
                var gateLock = lockGo.AddComponent<GateLock>();
                gateLock.key = Key;
                gateLock.ring = Scene.Child("Ring", lockGo).AddComponent<SpriteRenderer>();
            }
            go.SetActive(true);
            return gate;
        }

        static bool Inspect(PlayerCharacter player, Gate gate, float wait)
        {
            // The player goes one unit below the gate, then 0.1 s passes for the inspector to pick
            // the gate as its target.
            player.transform.position = gate.transform.position + Vector3.down;
            Run(0.1f);
            Assert.Same(gate, player.body.inspect.Target);
            bool done = false;
            player.body.inspect.Inspect(() => done = true);
            Run(wait);
            // This is true only if the inspection finished within the wait.
            return done;
        }

        [Fact]
        public void E10_KeyOpensBothLocksDoorsSlideAndTheOpenStateIsStored()
        {
            var player = World();
            var gate = Gate("gate-east");
            // The key must be in the inventory before the inspection.
            Key.GetInventory().Add(Key, 1);
            Engine.Step();

            Assert.True(Inspect(player, gate, wait: 2));
            Assert.All(gate.GetComponentsInChildren<GateLock>(), l => Assert.True(l.IsOpen));
            Assert.True(gate.IsOpen);
            Assert.Equal(-1f, gate.left.transform.localPosition.x, 2);
            Assert.Equal(1f, gate.right.transform.localPosition.x, 2);
            // Gate and lock states are stored in global scope under their ids.
            Assert.True(BlackboardManager.Instance.GetValue<Gate.State>("gate-east", BlackboardScope.Global).isOpen);
            Assert.True(BlackboardManager.Instance.GetValue<GateLock.State>("gate-east-lock0", BlackboardScope.Global).isOpen);
            // Once open, the gate can no longer be inspected.
            Assert.False(gate.CanBeInspected);
        }

        [Fact]
        public void WithoutTheKeyTheLocksHoldAndTheLockedMessageShows_AnOpenedGateStartsOpen()
        {
            var player = World();
            var gate = Gate("gate-west");
            Engine.Step();

            Assert.True(Inspect(player, gate, wait: 0.5f));
            Assert.False(gate.IsOpen);
            Assert.All(gate.GetComponentsInChildren<GateLock>(), l => Assert.False(l.IsOpen));
            var message = Object.FindObjectOfType<SimpleTextBox>();
            Assert.Equal("locked-gate", message.GetComponentInChildren<TMP_Text>().text);
            Assert.Equal(0f, gate.left.transform.localPosition.x, 2);

            // A new gate whose id has a stored open state starts open, with its doors already out
            // after a single step.
            BlackboardManager.Instance.SetValue("gate-west", new Gate.State { isOpen = true }, BlackboardScope.Global);
            var again = Gate("gate-west");
            Engine.Step();
            Assert.True(again.IsOpen);
            Assert.Equal(-1f, again.left.transform.localPosition.x, 2);

            // Forcing an open gate open leaves its doors where they are.
            again.ForceOpen();
            Run(1f);
            Assert.Equal(-1f, again.left.transform.localPosition.x, 2);
        }
    }
}
