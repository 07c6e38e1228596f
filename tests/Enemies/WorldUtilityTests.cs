using LanraRen.BloodlessGame.Common;
using LanraRen.BloodlessGame.Effects.Wind;
using LanraRen.BloodlessGame.Utils;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace LanraRen.Tests.Enemies
{
    public class WorldUtilityTests : EngineTest
    {
        static WindPresetAsset Wind(float strength)
        {
            var asset = ScriptableObject.CreateInstance<WindPresetAsset>();
            asset.preset.totalStrength = strength;
            return asset;
        }

        static Firefly Firefly(Vector3 at)
        {
            var go = Scene.Inactive("Firefly");
            go.transform.position = at;
            // The 3 by 3 trigger reaches one unit left of the firefly, where the player is moved
            // below.
            Scene.Trigger<CircleCollider2D>(go, new Vector2(3, 3));
            var body = Scene.Child("Body", go);
            body.AddComponent<DynamicWobble>();
            body.AddComponent<SpriteRenderer>();
            body.AddComponent<Animator>();
            var firefly = go.AddComponent<Firefly>();
            go.SetActive(true);
            return firefly;
        }

        static GenericConfirmationPopup.LocalizedMesage Question() => new GenericConfirmationPopup.LocalizedMesage
        {
            title = new UnityEngine.Localization.LocalizedString("UI", "to-title"),
            content = new UnityEngine.Localization.LocalizedString("UI", "to-title-body"),
        };

        [Fact]
        public void E11_WindBlendsShaderGlobals_FireflyFlees_TitleAfterConfirm_CreditsExit()
        {
            Rig.SceneRoot();
            var player = Rig.Player(new Vector3(-20, 0, 0));

            var switcher = new GameObject("Wind").AddComponent<WindSwitcher>();
            switcher.startingItem = Wind(1);
            switcher.transitionTime = 1;
            var trigger = new GameObject("Gust").AddComponent<WindPresetTrigger>();
            trigger.windSwitcher = switcher;
            trigger.preset = Wind(3);
            var home = new Vector3(5, 0, 0);
            var firefly = Firefly(home);
            Engine.Step();

            trigger.Fire();
            Run(0.5f);
            // The blend runs from 1 to 3 over 1 s, so at 0.5 s it is about 2; the range leaves
            // room for step size.
            Assert.InRange(Shader.GetGlobalFloat("_totalStrength"), 1.8f, 2.2f);
            Run(0.6f);
            // At 1.1 s the 1 s transition is over and the value is exactly the target.
            Assert.Equal(3f, Shader.GetGlobalFloat("_totalStrength"));

            player.transform.position = home + Vector3.left;
            Run(2f);
            Assert.True(Vector2.Distance(firefly.transform.position, player.transform.position) > 2f);
            player.transform.position = new Vector3(-20, 0, 0);
            Run(5f);
            // Once the player is back at -20, the firefly returns to within 0.2 of where it
            // started.
            Assert.True(Vector2.Distance(firefly.transform.position, home) < 0.2f);

            var exit = new GameObject("ToTitle").AddComponent<RespawnIngameScene>();
            exit.mode = RespawnIngameScene.Mode.TitleScreen;
            exit.requireConfirmation = true;
            exit.message = Question();
            // The title scene is a build scene only for this block and is removed in finally, so
            // other tests never see it.
            SceneManager.BuildScenes.Add("Title");
            try
            {
                exit.RunRespawn();
                var popup = Object.FindObjectOfType<GenericConfirmationPopup>();
                Assert.Equal("to-title", popup.title.text);
                // The confirm action is enabled first, because a disabled input action does not
                // trigger on a press.
                popup.confirmInput.action.Enable();
                popup.confirmInput.action.Press();
                Run(2f);
                Assert.Equal("Title", SceneManager.GetActiveScene().name);
            }
            finally { SceneManager.BuildScenes.Remove("Title"); }

            var credits = new GameObject("Credits").AddComponent<BloodlessCreditsExitTrigger>();
            credits.titleScene = "MainMenu";
            credits.Fire();
            Run(2f);
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
            // The credits trigger is disabled once it has fired.
            Assert.False(credits.enabled);
        }

        [Fact]
        public void DeclinedConfirmationStaysInTheScene_CreditsAfterAFadeSkipTheFade()
        {
            Rig.SceneRoot();
            Rig.Player();
            var scene = SceneManager.GetActiveScene().name;
            var exit = new GameObject("ToTitle").AddComponent<RespawnIngameScene>();
            exit.requireConfirmation = true;
            exit.message = Question();
            int triggered = 0;
            exit.onRespawnTriggered.AddListener(() => triggered++);
            exit.RunRespawn();
            // Closing the popup declines it: no respawn event fires and the scene stays the same.
            Object.FindObjectOfType<GenericConfirmationPopup>().Close();
            Run(1f);
            Assert.Equal(0, triggered);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);

            // With the fade already shown, the credits exit skips its own fade and loads after a
            // single step.
            LanraRen.BloodlessGame.UI.FadeOutOverlay.Instance.FadeShow(timeOverride: 0);
            var credits = new GameObject("Credits").AddComponent<BloodlessCreditsExitTrigger>();
            credits.titleScene = "MainMenu";
            credits.Fire();
            Assert.False(credits.enabled);
            Engine.Step();
            Assert.Equal("MainMenu", SceneManager.GetActiveScene().name);
        }
    }
}
