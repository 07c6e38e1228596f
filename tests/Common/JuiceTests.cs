/*
 * Checks camera screenshake and gamepad rumble, and how each reacts to time freeze, pause and the
 * rumble option. Rig builds a main camera with a Cinemachine brain, one virtual camera and a
 * Screenshake, then steps the engine once before any shake is fired. Fading builds a rumble
 * pattern whose curve falls linearly from 1 to 0, which lets the facts predict motor speeds at
 * given times.
 */
using Cinemachine;
using LanraRen.Blackboards;
using LanraRen.Common.Rumble;
using LanraRen.TimeManipulation;
using LanraRen.Tweens;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace LanraRen.Tests.Common
{
    public class JuiceTests : EngineTest
    {
        // The scene's camera rig: the main camera with its brain, and one virtual camera.
        static (Screenshake shake, Transform vcam, Transform camera) Rig(bool ignoreTimescale)
        {
            // The MainCamera tag is what marks this camera as the scene's main camera.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            camera.AddComponent<CinemachineBrain>();
            var vcam = new GameObject("VCam").AddComponent<CinemachineVirtualCamera>();
            var shake = new GameObject("Juice").AddComponent<Screenshake>();
            shake.ignoreTimescale = ignoreTimescale;
            // One step lets the new components start before Fire is called.
            Engine.Step();
            return (shake, vcam.transform, camera.transform);
        }

        static RumblePattern Fading(float low, float high, float duration)
        {
            var pattern = ScriptableObject.CreateInstance<RumblePattern>();
            pattern.lowFrequency = low;
            pattern.highFrequency = high;
            pattern.duration = duration;
            // The curve runs from (0,1) to (1,0). Halfway through a 1 s pattern it is 0.5, so 0.4
            // and 0.8 become 0.2 and 0.4.
            pattern.curve = AnimationCurve.Linear(0, 1, 1, 0);
            return pattern;
        }

        [Fact]
        public void C6_ScreenshakeShakesActiveCamera_RumbleFollowsPatternCurves()
        {
            var (shake, vcam, camera) = Rig(false);
            shake.Fire();
            Run(0.1f);
            Assert.NotEqual(Vector3.zero, vcam.position);
            // The shake moves the virtual camera, and the brain copies that position onto the main
            // camera.
            Assert.Equal(vcam.position, camera.position);
            Run(0.5f);
            // By 0.6 s the shake has ended and the virtual camera is back at the origin.
            Assert.Equal(Vector3.zero, vcam.position);

            var pad = InputSystem.AddDevice<Gamepad>();
            RumbleManager.Instance.BeginRumble(Fading(0.4f, 0.8f, 1f));
            Run(0.5f);
            Assert.Equal(0.2f, pad.lowFrequencyMotorSpeed, 1);
            Assert.Equal(0.4f, pad.highFrequencyMotorSpeed, 1);
            Run(0.6f);
            // Past the 1 s duration, the motor has stopped.
            Assert.Equal(0f, pad.highFrequencyMotorSpeed);
        }

        [Fact]
        public void ShakeIgnoresFreezeOnlyWhenAskedTo()
        {
            var (shake, vcam, _) = Rig(false);
            var unscaled = shake.gameObject.AddComponent<Screenshake>();
            unscaled.ignoreTimescale = true;
            Engine.Step();
            // The freeze halts scaled time, so only the Screenshake with ignoreTimescale set moves
            // the camera.
            TimeManipulationController.Instance.AddFreeze();

            shake.Fire();
            Run(0.1f);
            Assert.Equal(Vector3.zero, vcam.position);
            unscaled.Fire();
            Run(0.1f);
            Assert.NotEqual(Vector3.zero, vcam.position);
        }

        [Fact]
        public void RumbleStopsWhilePaused_AndWhenTheSettingIsTurnedOff()
        {
            var pad = InputSystem.AddDevice<Gamepad>();
            var rumble = RumbleManager.Instance;
            rumble.BeginRumble(Fading(1f, 1f, 10f));
            Engine.Step();
            Assert.True(pad.lowFrequencyMotorSpeed > 0f);

            // Pausing zeroes the motors on the next step. Removing the pause restores them without
            // a step.
            PauseController.Instance.AddPause();
            Engine.Step();
            Assert.Equal(0f, pad.lowFrequencyMotorSpeed);
            PauseController.Instance.RemovePause();
            Assert.True(pad.lowFrequencyMotorSpeed > 0f);

            // Turning the option off zeroes the motors at once, and a rumble begun afterwards
            // stays silent.
            Resources.Load<BoolVariable>("Variables/Options/RumbleEnabled").Value = false;
            Assert.Equal(0f, pad.lowFrequencyMotorSpeed);
            rumble.BeginRumble(Fading(1f, 1f, 10f));
            Engine.Step();
            Assert.Equal(0f, pad.lowFrequencyMotorSpeed);
        }
    }
}
