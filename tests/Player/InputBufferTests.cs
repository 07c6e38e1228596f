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

        static void Press(UnityEngine.InputSystem.InputAction action)
        {
            action.Press();
            action.Release();
        }
    }
}
