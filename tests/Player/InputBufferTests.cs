/*
 * Checks buffered combo input. Presses made during an action are queued and run oldest first, one
 * per frame, and a press left waiting too long is dropped. ComboInputDescription.Matches is tested
 * on command, mode, modifiers and freshness. AttackAndDashPlayer builds a graph with a short
 * KiAttack on Attack and a 1-unit dash on Dash. Press presses and releases an input action in a
 * single call.
 */
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class InputBufferTests : EngineTest
    {
        /// <summary>A player whose graph has a short attack on Attack and a dash on Dash.</summary>
        static PlayerCharacter AttackAndDashPlayer()
        {
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            PlayerRig.Action(graph.info, InputCommand.Attack, InputMode.Press, out AttackResultNode attack);
            attack.attack = new KiAttack { dashDistance = 0.5f, recoverTime = 0.1f, recoverCancelTime = 0.2f, animation = "attack" };
            PlayerRig.Action(graph.info, InputCommand.Dash, InputMode.Press, out DashResultNode dash);
            dash.dash = new DashConfigs { startTriggers = new string[0], tags = new string[0], dashDistance = 1, recoverInvicibility = 0.2f };
            var player = PlayerRig.Scene(PlayerRig.Loaded(graph));
            Engine.Run(0.1f);
            return player;
        }

        [Fact]
        public void P3_BufferedInputsRunOldestFirstOnePerFrame()
        {
            var player = AttackAndDashPlayer();
            var input = BloodlessInputManager.Instance.Input.Ingame;

            // The dash starts, and the attack and second dash arrive while it is still running, so
            // both are queued.
            Press(input.SimpleDash);
            Run(0.15f);
            Press(input.Attack);
            Run(0.05f);
            Press(input.SimpleDash);
            Assert.Equal("DashRecoverState", player.ActionState);

            while (player.ActionState == "DashRecoverState") Engine.Step();
            Assert.Equal("KiAttackState", player.ActionState);
            Engine.Step();
            Assert.Equal("PlayerDashState", player.ActionState);
        }

        [Fact]
        public void APressOlderThanTheQueueTimeIsDropped()
        {
            var player = AttackAndDashPlayer();
            var input = BloodlessInputManager.Instance.Input.Ingame;

            // Both presses land in the same frame. The dash runs at once, and the attack is too
            // old by the time recovery ends, so the player returns to FreeMoveState.
            Press(input.SimpleDash);
            Press(input.Attack);
            Engine.Step();
            Assert.Equal("PlayerDashState", player.ActionState);

            while (player.ActionState != "DashRecoverState") Engine.Step();
            while (player.ActionState == "DashRecoverState") Engine.Step();
            Assert.Equal("FreeMoveState", player.ActionState);
        }

        [Fact]
        public void PatternsMatchModeModifiersAndFreshness()
        {
            var dir = Vector2.zero;
            var press = new ComboInputDescription { command = InputCommand.Attack, mode = InputMode.Press, modifiers = new[] { InputCommand.Sprint } };
            // A Press pattern that needs Sprint accepts a WaitAndPress input carrying Sprint. It
            // rejects the same input without Sprint, and rejects a different command.
            Assert.True(press.Matches(new ComboInput(InputCommand.Attack, InputMode.WaitAndPress, dir, new[] { InputCommand.Sprint })));
            Assert.False(press.Matches(new ComboInput(InputCommand.Attack, InputMode.Press, dir)));
            Assert.False(press.Matches(new ComboInput(InputCommand.Dash, InputMode.Press, dir, new[] { InputCommand.Sprint })));

            // With ignoreBufferedInput, a WaitAndPress pattern rejects a plain Press. It matches
            // an input only in the frame that input was made, so after one Step the same input no
            // longer matches.
            var wait = new ComboInputDescription { command = InputCommand.Attack, mode = InputMode.WaitAndPress, ignoreBufferedInput = true, modifiers = new InputCommand[0] };
            var waited = new ComboInput(InputCommand.Attack, InputMode.WaitAndPress, dir);
            Assert.False(wait.Matches(new ComboInput(InputCommand.Attack, InputMode.Press, dir)));
            Assert.True(wait.Matches(waited));
            Engine.Step();
            Assert.False(wait.Matches(waited));
        }

        static void Press(UnityEngine.InputSystem.InputAction action)
        {
            action.Press();
            action.Release();
        }
    }
}
