/*
 * Checks the player's counted control lock, and that a ScenePortal loads another scene and carries
 * the player's remaining health and energy into it unless status continuity is disabled. Each test
 * registers a builder under "Next" in SceneManager.SceneBuilders that builds a fresh rig and
 * captures its player. Portal makes a trigger object at the origin, where the player stands.
 */
using System.Collections.Generic;
using LanraRen.BloodlessGame;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class ControlTests : EngineTest
    {
        [Fact]
        public void P1_ControlLockCountsAndPortalCarriesStatus()
        {
            var player = PlayerRig.Scene();
            Run(0.1f);
            var changes = new List<bool>();
            player.HasControlChanged += changes.Add;

            // The lock is counted: two adds need two removes. After one remove control is still
            // off, and HasControlChanged has fired only once, with false.
            player.AddDisableControlCondition();
            player.AddDisableControlCondition();
            player.RemoveDisableControlCondition();
            Assert.False(player.HasControl);
            Assert.Equal(new[] { false }, changes);
            player.RemoveDisableControlCondition();
            Assert.True(player.HasControl);

            // Taking 2 damage leaves 3 health, and depleting 1 energy leaves 2; the next scene's
            // player must show those same values.
            player.Health.TakeDamage(2);
            player.body.energy.Deplete(1);
            PlayerCharacter next = null;
            SceneManager.SceneBuilders["Next"] = _ => next = PlayerRig.Scene();
            Portal("Next");
            Run(2f);

            Assert.Equal("Next", SceneManager.GetActiveScene().name);
            // The old player is destroyed by the scene change, and Unity's overloaded == makes a
            // destroyed object compare equal to null.
            Assert.True(player == null);
            Assert.Equal(3, next.Health.Current);
            Assert.Equal(2f, next.body.energy.Current);
        }
    
        [Fact]
        public void PortalWaitsForControl_AndWithoutContinuityTheNextSceneStartsFull()
        {
            var player = PlayerRig.Scene();
            player.body.disableStatusContinuity = true;
            Run(0.1f);
            player.Health.TakeDamage(2);
            player.AddDisableControlCondition();
            PlayerCharacter next = null;
            SceneManager.SceneBuilders["Next"] = _ => next = PlayerRig.Scene();
            var portal = Portal("Next");
            // While the lock holds, the portal does not send the player for a full second, so the
            // builder has not run.
            Run(1f);
            Assert.Null(next);

            player.RemoveDisableControlCondition();
            // Moving the portal away and back gives the player a fresh trigger entry now that
            // control has returned.
            portal.transform.position = Vector3.right * 5;
            Run(0.1f);
            portal.transform.position = Vector3.zero;
            Run(2f);
            // With continuity disabled, the next player starts at 5 health even though this one
            // took 2 damage.
            Assert.Equal(5, next.Health.Current);
        }

        static GameObject Portal(string target)
        {
            var portal = new GameObject("Portal");
            portal.AddComponent<BoxCollider2D>().isTrigger = true;
            portal.AddComponent<ScenePortal>().targetScene = target;
            return portal;
        }
    }
}
