using System.Collections.Generic;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Input;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class InputSchemeTests : EngineTest
    {
        static FlagVariable Disconnect => Resources.Load<FlagVariable>("Variables/Input/DisconnectTrigger");

        /// <summary>A pad the player input is using, then unplugged.</summary>
        static void UnplugPadInUse(BloodlessInputManager input)
        {
            var pad = InputSystem.AddDevice<Gamepad>();
            input.GetComponentInChildren<PlayerInput>().SwitchCurrentControlScheme("Gamepad", pad);
            InputSystem.RemoveDevice(pad);
        }

        [Fact]
        public void P16_GamepadSchemeSetsVariableRefreshesPromptsAndRaisesChanged_LostPadRaisesDisconnect()
        {
            var input = BloodlessInputManager.Instance;
            var prompt = new GameObject("Prompt");
            var label = prompt.AddComponent<TextMeshProUGUI>();
            var texts = prompt.AddComponent<ControlSchemeDependentText>().textTable;
            texts[ControlSchemeId.Keyboard] = "Press J";
            texts[ControlSchemeId.Gamepad] = "Press X";
            var changes = 0;
            input.ControlSchemeChanged += () => changes++;
            Engine.Step();
            Assert.Equal("Press J", label.text);

            input.ChangeControlScheme("Gamepad");

            Assert.Equal(ControlSchemeId.Gamepad, Resources.Load<ControlSchemeIdVar>("Variables/Input/ControlScheme").Value);
            Assert.Equal(ControlSchemeId.Gamepad, input.ActiveControlScheme);
            Assert.Equal("Press X", label.text);
            Assert.Equal(1, changes);

            UnplugPadInUse(input);
            Engine.Step();
            Assert.True(Disconnect.IsUp);
        }

        [Fact]
        public void DisconnectFlagDropsAfterItsCountdownOrOnReset_AndAnUnknownSchemeThrows()
        {
            var input = BloodlessInputManager.Instance;
            Engine.Step();
            UnplugPadInUse(input);
            Run(4.9f);
            Assert.True(Disconnect.IsUp);
            Run(0.2f);
            Assert.False(Disconnect.IsUp);

            UnplugPadInUse(input);
            Engine.Step();
            input.ResetDisconnectTrigger();
            Engine.Step();
            Assert.False(Disconnect.IsUp);

            Assert.Throws<KeyNotFoundException>(() => input.ChangeControlScheme("Joystick"));
            Assert.Equal(ControlSchemeId.Gamepad, input.ActiveControlScheme);
        }
    }
}
