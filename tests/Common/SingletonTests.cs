using LanraRen.Basics;
using LanraRen.SteamIntegration;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class SingletonTests : EngineTest
    {
        public class SceneProbe : ConfigurableSingleton<SceneProbe, SteamIntegrationConfigs>
        {
            protected override Mode InstanceMode => Mode.Scene;
            public SteamIntegrationConfigs Config => config;
        }

        public class ApplicationProbe : MonoSingleton<ApplicationProbe>
        {
            protected override Mode InstanceMode => Mode.Application;
        }

        [Fact]
        public void C1_InstanceBuildsUnderScopeParentWithConfig_AndResetRebuildsIt()
        {
            var first = SceneProbe.Instance;

            Assert.Equal("Singleton - SceneProbe", first.gameObject.name);
            Assert.Equal("[SINGLETONS - SCENE]", first.transform.parent.name);
            Assert.Equal("SteamIntegrationConfigs", first.Config.name);
            Assert.Same(first, SceneProbe.Instance);

            MonoSingleton.ResetsSession();
            Engine.Step();
            var rebuilt = SceneProbe.Instance;

            Assert.True(first == null);
            Assert.False(rebuilt == null);
            Assert.Equal("[SINGLETONS - SCENE]", rebuilt.transform.parent.name);
        }

        [Fact]
        public void ApplicationSingletonSurvivesSessionReset()
        {
            var app = ApplicationProbe.Instance;
            Assert.Equal("[SINGLETONS - APPLICATION]", app.transform.parent.name);

            MonoSingleton.ResetsSession();
            Engine.Step();

            Assert.Same(app, ApplicationProbe.Instance);
            Assert.False(app == null);
        }
    }
}
