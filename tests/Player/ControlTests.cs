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

            player.AddDisableControlCondition();
            player.AddDisableControlCondition();
            player.RemoveDisableControlCondition();
            Assert.False(player.HasControl);
            Assert.Equal(new[] { false }, changes);
            player.RemoveDisableControlCondition();
            Assert.True(player.HasControl);

            player.Health.TakeDamage(2);
            player.body.energy.Deplete(1);
            PlayerCharacter next = null;
            SceneManager.SceneBuilders["Next"] = _ => next = PlayerRig.Scene();
            var portal = new GameObject("Portal");
            portal.AddComponent<BoxCollider2D>().isTrigger = true;
            portal.AddComponent<ScenePortal>().targetScene = "Next";
            Run(2f);

            Assert.Equal("Next", SceneManager.GetActiveScene().name);
            Assert.True(player == null);
            Assert.Equal(3, next.Health.Current);
            Assert.Equal(2f, next.body.energy.Current);
        }
    }
}
