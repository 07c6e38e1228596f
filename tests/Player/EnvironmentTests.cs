/*
 * Checks foliage reactions, wind presets that drive global shader values, and PlayerFollowCam
 * targeting the player. FoliageAt builds foliage while the object is inactive and sets its fields
 * by name through PlayerRig.Set before activating it. Wind makes a preset whose total strength and
 * horizontal scroll both equal the given strength. The first test dashes through foliage both ways
 * and blends wind from 1 to 3; the second moves an enemy CounterableHitbox in and out of slashable
 * foliage.
 */
using Cinemachine;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Effects;
using LanraRen.BloodlessGame.Effects.Wind;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class EnvironmentTests : EngineTest
    {
        /// <summary>Foliage as the scene file holds it: animator, trigger box, its events.</summary>
        static Foliage FoliageAt(Vector3 spot, bool canBeSlashed = false, int slashHP = 1)
        {
            var go = new GameObject("Foliage");
            go.SetActive(false);
            go.transform.position = spot;
            go.AddComponent<Animator>();
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            var foliage = go.AddComponent<Foliage>();
            // The string must match the Foliage field name exactly as it is declared.
            PlayerRig.Set(foliage, "canBeSlahed", canBeSlashed);
            PlayerRig.Set(foliage, "slashHP", slashHP);
            go.SetActive(true);
            return foliage;
        }

        static WindPresetAsset Wind(float strength)
        {
            var asset = ScriptableObject.CreateInstance<WindPresetAsset>();
            asset.preset = new WindPreset { totalStrength = strength, scroll = new Vector2(strength, 0) };
            return asset;
        }

        [Fact]
        public void P18_DashThroughFoliageHitsItAndLootsOnce_WindPresetsBlendGlobals_FollowCamTargetsPlayer()
        {
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            PlayerRig.Action(graph.info, InputCommand.Dash, InputMode.Press, out DashResultNode dash);
            dash.dash = new DashConfigs { startTriggers = new string[0], tags = new string[0], dashDistance = 3, dashVel = 10, recoverTime = 0.2f };
            var player = PlayerRig.Scene(PlayerRig.Loaded(graph));
            var foliage = FoliageAt(new Vector3(1.5f, 0, 0));
            var (hits, loots) = (0, 0);
            foliage.hitEvent.AddListener(() => hits++);
            foliage.lootedEvent.AddListener(() => loots++);
            var cam = new GameObject("FollowCam");
            cam.SetActive(false);
            // The confiner is given a bounding box while the camera object is still inactive.
            cam.AddComponent<CinemachineConfiner>().m_BoundingShape2D = new GameObject("Bounds").AddComponent<BoxCollider2D>();
            cam.AddComponent<PlayerFollowCam>();
            cam.SetActive(true);
            var wind = new GameObject("Wind").AddComponent<WindSwitcher>();
            wind.startingItem = Wind(1);
            Run(0.1f);
            // After 0.1 s the virtual camera follows the player's transform, and the starting wind
            // has set _totalStrength to 1.
            Assert.Same(player.transform, cam.GetComponent<CinemachineVirtualCamera>().Follow);
            Assert.Equal(1f, Shader.GetGlobalFloat("_totalStrength"));

            var input = BloodlessInputManager.Instance.Input.Ingame;
            // The player dashes right and then left, crossing the foliage at x = 1.5 on each
            // 3-unit dash. That gives two hit events but only one loot.
            foreach (var way in new[] { Vector2.right, Vector2.left })
            {
                input.Move.SetValue(way);
                input.SimpleDash.Press();
                // One step between press and release lets the dash press register.
                Engine.Step();
                input.SimpleDash.Release();
                Run(1f);
            }
            Assert.Equal(2, hits);
            Assert.Equal(1, loots);

            // Blending from strength 1 to 3 reaches about 2 at 0.5 s, so 1.8 to 2.2 is accepted.
            // By 1.1 s it is complete, and the scroll reads (3, 0, 0, 0).
            wind.TransitionTo(Wind(3));
            Run(0.5f);
            Assert.InRange(Shader.GetGlobalFloat("_totalStrength"), 1.8f, 2.2f);
            Run(0.6f);
            Assert.Equal(3f, Shader.GetGlobalFloat("_totalStrength"));
            Assert.Equal(new Vector4(3, 0, 0, 0), Shader.GetGlobalVector("_windScroll"));
        }

        [Fact]
        public void WalkingInDoesNotHitFoliage_EnemyHitboxSlashesItOverItsHP_ThenItIgnoresAll()
        {
            PlayerRig.Scene();
            var foliage = FoliageAt(Vector3.zero, canBeSlashed: true, slashHP: 2);
            var (hits, slashHits, slashed) = (0, 0, 0);
            foliage.hitEvent.AddListener(() => hits++);
            foliage.slashHitEvent.AddListener(() => slashHits++);
            foliage.slashedEvent.AddListener(() => slashed++);
            // The hitbox starts 5 units away, so its first contact with the foliage happens inside
            // the loop.
            var swing = new GameObject("EnemySwing") { transform = { position = Vector3.right * 5 } };
            swing.AddComponent<BoxCollider2D>().isTrigger = true;
            swing.AddComponent<LanraRen.BloodlessGame.Combat.CounterableHitbox>();
            Run(0.1f);
            // The player created at the origin causes no hit event.
            Assert.Equal(0, hits);

            // Each pass moves the hitbox in for one step and out for one step, giving one entry
            // per pass. With slashHP 2, the three entries yield one slash hit and one slash, and
            // the third changes nothing.
            for (int i = 0; i < 3; i++)
            {
                swing.transform.position = Vector3.zero;
                Engine.Step();
                swing.transform.position = Vector3.right * 5;
                Engine.Step();
            }
            Assert.Equal((1, 1), (slashHits, slashed));
        }
    }
}
