/*
 * Checks the scoped singletons. Each Instance is built on first access under a parent named for
 * its scope. A session reset destroys and rebuilds game-scoped singletons, while
 * application-scoped ones survive, and a scene load replaces scene-scoped ones. Destroyed objects
 * are detected with == null, which Unity reports as true for destroyed objects.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.Common.UI;
using LanraRen.SteamIntegration;
using LanraRen.TimeManipulation;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class SingletonTests : EngineTest
    {
        [Fact]
        public void C1_InstanceBuildsUnderScopeParentWithConfig_AndResetRebuildsIt()
        {
            var time = TimeManipulationController.Instance;
            var steam = SteamIntegrationManager.Instance;

            Assert.Equal("Singleton - TimeManipulationController", time.gameObject.name);
            Assert.Equal("[SINGLETONS - GAME]", time.transform.parent.name);
            Assert.Equal("[SINGLETONS - APPLICATION]", steam.transform.parent.name);
            Assert.Same(time, TimeManipulationController.Instance);
            // Its config came from Resources/SingletonConfigs: freezing writes the config's flag.
            var frozenFlag = Resources.LoadAll<TimeManipulationConfigs>("SingletonConfigs").Single().IsFrozenVar;
            time.AddFreeze();
            Assert.True(frozenFlag.Value);

            // The reset takes effect once the engine steps, and the rebuilt controller starts
            // unfrozen.
            MonoSingleton.ResetsSession();
            Engine.Step();
            var rebuilt = TimeManipulationController.Instance;

            Assert.True(time == null);
            Assert.False(rebuilt == null);
            Assert.False(rebuilt.IsFrozen);
            Assert.Equal("[SINGLETONS - GAME]", rebuilt.transform.parent.name);
            // The application-scoped Steam singleton is untouched by the reset.
            Assert.Same(steam, SteamIntegrationManager.Instance);

            // Asked for in the frame of a reset, before the old one is destroyed, a new one is built.
            MonoSingleton.ResetsSession();
            var fresh = TimeManipulationController.Instance;
            Engine.Step();
            Assert.True(rebuilt == null);
            Assert.False(fresh == null);
            Assert.Same(fresh, TimeManipulationController.Instance);
        }

        [Fact]
        public void SceneSingletonDiesWithItsScene_GameSessionOneSurvives()
        {
            var focus = FocusManager.Instance;
            var time = TimeManipulationController.Instance;
            Assert.Equal("[SINGLETONS - SCENE]", focus.transform.parent.name);

            // Loading another scene destroys scene-scoped singletons after a step, and the next
            // Instance builds a new one under the scene parent.
            SceneManager.LoadScene("Next");
            Engine.Step();

            Assert.True(focus == null);
            Assert.Same(time, TimeManipulationController.Instance);
            Assert.Equal("[SINGLETONS - SCENE]", FocusManager.Instance.transform.parent.name);
        }
    }
}
