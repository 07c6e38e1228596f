using System.Collections.Generic;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Input;
using LanraRen.Tests.Enemies;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.UI;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class InputSchemeTests : EngineTest
    {
        /// <summary>
        /// This flag is raised when the pad the player input is using goes away.
        /// </summary>
        static FlagVariable Disconnect => Resources.Load<FlagVariable>("Variables/Input/DisconnectTrigger");

        /// <summary>A pad the player input is using, then unplugged.</summary>
        static void UnplugPadInUse(BloodlessInputManager input)
        {
            // Switching the scheme onto this pad makes it the device in use. Only then does
            // removing it count as a disconnect.
            var pad = InputSystem.AddDevice<Gamepad>();
            input.GetComponentInChildren<PlayerInput>().SwitchCurrentControlScheme("Gamepad", pad);
            InputSystem.RemoveDevice(pad);
        }

        /// <summary>A prompt as a scene holds it: icon, text, result label and the result's localize event.</summary>
        static InputInstructionElement Prompt(out TextMeshProUGUI text)
        {
            // The object stays inactive until every field is set, so the components' start-up sees
            // them wired.
            var go = new GameObject("Prompt", typeof(RectTransform));
            go.SetActive(false);
            text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
            var prompt = go.AddComponent<InputInstructionElement>().Set("img", new GameObject("Icon").AddComponent<Image>()).Set("textContainer", text.gameObject)
                .Set("textBox", text).Set("resultTextBox", go.AddComponent<TextMeshProUGUI>()).Set("localizeEvent", go.AddComponent<LocalizeStringEvent>());
            go.SetActive(true);
            return prompt;
        }

        [Fact]
        public void P16_GamepadSchemeSetsVariableRefreshesPromptsAndRaisesChanged_LostPadRaisesDisconnect()
        {
            var input = BloodlessInputManager.Instance;
            var prompt = Prompt(out var text);
            var changes = 0;
            input.ControlSchemeChanged += () => changes++;
            prompt.Show(Resources.Load<InputActionReference>("Input/Actions/UISubmit"), new LocalizedString());
            // The prompt starts on the keyboard label.
            Assert.Equal("Enter", text.text);

            input.ChangeControlScheme("Gamepad");

            Assert.Equal(ControlSchemeId.Gamepad, Resources.Load<ControlSchemeIdVar>("Variables/Input/ControlScheme").Value);
            Assert.Equal(ControlSchemeId.Gamepad, input.ActiveControlScheme);
            // The prompt already shown changes to the pad label without a second Show call.
            Assert.Equal("A", text.text);
            // One scheme change raises the event exactly once.
            Assert.Equal(1, changes);

            UnplugPadInUse(input);
            // The disconnect is noticed on the next step, not inside RemoveDevice.
            Engine.Step();
            Assert.True(Disconnect.IsUp);
        }

        [Fact]
        public void DisconnectFlagDropsAfterItsCountdownOrOnReset_AndAnUnknownSchemeThrows()
        {
            var input = BloodlessInputManager.Instance;
            Engine.Step();
            UnplugPadInUse(input);
            // The flag is still up at 4.9 s and down by 5.1 s, so its countdown ends between the
            // two.
            Run(4.9f);
            Assert.True(Disconnect.IsUp);
            Run(0.2f);
            Assert.False(Disconnect.IsUp);

            UnplugPadInUse(input);
            Engine.Step();
            // A reset drops the flag at once, without waiting for the countdown.
            input.ResetDisconnectTrigger();
            Engine.Step();
            Assert.False(Disconnect.IsUp);

            // An unknown scheme name throws and leaves the active scheme at Gamepad, the one
            // UnplugPadInUse last switched to.
            Assert.Throws<KeyNotFoundException>(() => input.ChangeControlScheme("Joystick"));
            Assert.Equal(ControlSchemeId.Gamepad, input.ActiveControlScheme);
        }
    }
}
