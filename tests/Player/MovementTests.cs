using System.Collections.Generic;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Movement;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class MovementTests : EngineTest
    {
        static PlayerCharacter DashAndSprintPlayer()
        {
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            var dash = PlayerRig.Action(graph.info, InputCommand.Dash, InputMode.Press, out DashResultNode dashResult);
            dashResult.dash = new DashConfigs { startTriggers = new string[0], tags = new string[0], dashDistance = 3, dashVel = 10 };
            var cost = graph.AddNode<DashStaminaCostNode>();
            dash.GetOutputPort("costs").Connect(cost.GetInputPort("parent"));
            PlayerRig.Action(graph.info, InputCommand.Sprint, InputMode.Press, out SprintResultNode _);
            var player = PlayerRig.Scene(PlayerRig.Loaded(graph));
            Engine.Run(0.1f);
            return player;
        }

        [Fact]
        public void P2_MoveDashAndSprintSpendStamina()
        {
            var player = DashAndSprintPlayer();
            var input = BloodlessInputManager.Instance.Input.Ingame;
            input.Move.SetValue(Vector2.right);
            Run(2f);
            Assert.Equal(5f, player.body.rb.velocity.x, 1);

            var fired = new List<string>();
            player.body.idTrigger.Register("dash-moving-start", () => fired.Add("dash-moving-start"));
            var stamina = player.body.stamina;
            var full = stamina.Current;
            input.SimpleDash.Press();
            Engine.Step();
            input.SimpleDash.Release();
            Assert.Equal("PlayerDashState", player.ActionState);
            Assert.Equal(new[] { "dash-moving-start" }, fired);
            Assert.Equal(full - 20, stamina.Current);
            Run(0.35f);
            Assert.Equal("DashRecoverState", player.ActionState);
            Run(1.5f);
            Assert.Equal("FreeMoveState", player.ActionState);

            var beforeSprint = stamina.Current;
            input.Sprint.Press();
            Run(1f);
            Assert.Equal("PlayerSprintState", player.ActionState);
            Assert.True(stamina.Current < beforeSprint - 10);
            input.Sprint.Release();
            Run(0.05f);
            Assert.Equal("FreeMoveState", player.ActionState);
        }
    
        [Fact]
        public void TheSprintBlendTakesTheTargetsSwitchesPastTheMidpoint()
        {
            var start = ScriptableObject.CreateInstance<CharMovementPresetAsset>();
            var target = ScriptableObject.CreateInstance<CharMovementPresetAsset>();
            start.frictionSettings = target.frictionSettings = new CharacterMovement.FrictionSettings();
            target.useBraking = true;

            Assert.False(CharacterMovement.FromLerp(start, target, 0.1f).useBraking);
            Assert.True(CharacterMovement.FromLerp(start, target, 0.9f).useBraking);
        }

        [Fact]
        public void StunnedStaminaRefusesTheDash_AndAStillDashCostsLess()
        {
            var player = DashAndSprintPlayer();
            var input = BloodlessInputManager.Instance.Input.Ingame;
            var fired = new List<string>();
            foreach (var id in new[] { "stamina-spend-fail", "dash-stationary-start" })
                player.body.idTrigger.Register(id, () => fired.Add(id));
            var stamina = player.body.stamina;

            stamina.Deplete(stamina.Max);
            input.SimpleDash.Press();
            Engine.Step();
            input.SimpleDash.Release();
            Assert.Equal("FreeMoveState", player.ActionState);
            Assert.Equal(new[] { "stamina-spend-fail" }, fired);

            Run(2f);
            player.impl.Configs.stillDisarmEnabledVariable.Raise();
            var before = stamina.Current;
            input.SimpleDash.Press();
            Engine.Step();
            Assert.Equal("PlayerDashState", player.ActionState);
            Assert.Equal("dash-stationary-start", fired[1]);
            Assert.InRange(before - stamina.Current, 9.5f, 10.5f);
        }
    }
}
