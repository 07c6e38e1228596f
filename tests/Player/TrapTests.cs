using System.Collections.Generic;
using LanraRen.BloodlessGame.Combat;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class TrapTests : EngineTest
    {
        /// <summary>A trap set with two spike traps (each with an animator) and a button at the given place.</summary>
        static TrapSet TrapSet(Vector3 button, out Animator[] spikes, out TrapButton trapButton)
        {
            var go = new GameObject("Traps");
            // The object stays inactive until the traps and the button are set up, so their
            // start-up sees them.
            go.SetActive(false);
            var set = go.AddComponent<TrapSet>();
            // Each spike takes 0.5 s to fire after the press, and the set rearms 1 s later.
            set.rearmTime = 1f;
            spikes = new Animator[2];
            for (int i = 0; i < 2; i++)
            {
                var spike = Child(go, "Spike" + i);
                spike.AddComponent<SpikeTrap>().timeToTrigger = 0.5f;
                spikes[i] = Child(spike, "Sprite").AddComponent<Animator>();
            }
            var buttonObject = Child(go, "Button");
            buttonObject.transform.position = button;
            buttonObject.AddComponent<BoxCollider2D>().isTrigger = true;
            trapButton = buttonObject.AddComponent<TrapButton>();
            go.SetActive(true);
            return set;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.SetParent(parent.transform, false);
            return child;
        }

        [Fact]
        public void P9_ButtonFiresTheTrapsTogetherThenRearms()
        {
            var player = PlayerRig.Scene();
            var set = TrapSet(new Vector3(3, 0), out var spikes, out var button);
            var armed = new List<bool>();
            set.ArmedChanged += armed.Add;
            Run(0.1f);
            // State 0 means armed and idle.
            Assert.All(spikes, s => Assert.Equal(0, s.GetInteger("trapState")));

            player.transform.position = new Vector3(3, 0);
            // The press disarms the set, turns off the button's collider and sends every spike to
            // state 1 together.
            Run(0.1f);
            Assert.False(set.IsArmed);
            Assert.False(button.GetComponent<Collider2D>().enabled);
            Assert.All(spikes, s => Assert.Equal(1, s.GetInteger("trapState")));
            player.transform.position = Vector3.zero;
            Run(0.5f);
            // 0.5 s later, the timeToTrigger, the spikes reach state 2.
            Assert.All(spikes, s => Assert.Equal(2, s.GetInteger("trapState")));
            Run(0.8f);
            // Checks about 1.3 s and 1.6 s after the press bracket the rearm at 0.5 + 1 = 1.5 s.
            Assert.False(set.IsArmed);
            Run(0.3f);
            Assert.True(set.IsArmed);
            // ArmedChanged fires once to disarm and once to rearm, nothing more.
            Assert.Equal(new[] { false, true }, armed);
            Assert.True(button.GetComponent<Collider2D>().enabled);
        }

        [Fact]
        public void APlayerWithoutControlDoesNotPressTheButton()
        {
            var player = PlayerRig.Scene();
            var set = TrapSet(new Vector3(3, 0), out _, out var button);
            int clicks = 0;
            button.clickedEvent.AddListener(() => clicks++);
            Run(0.1f);
            // A player without control does not press the button, even while standing on it.
            player.AddDisableControlCondition();

            player.transform.position = new Vector3(3, 0);
            Run(0.1f);
            Assert.True(set.IsArmed);
            Assert.Equal(0, clicks);
        }
    }
}
