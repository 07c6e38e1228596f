/*
 * Tests how the player's action controller picks actions from a PlayerActionSetGraph built in
 * code. PlayerRig.Action adds an action node for an input command and mode and hands back its
 * attack result node. An input with no matching action leaves the state alone; a matching one
 * starts the action's attack, which takes the input's direction. The second test checks that the
 * start with the higher priority wins, and that a follow-up wins over a new start while its parent
 * action is running.
 */
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class ActionGraphTests : EngineTest
    {
        static KiAttack Attack() => new KiAttack { dashDistance = 0.5f, recoverTime = 0.1f, recoverCancelTime = 0.2f, animation = "attack" };

        [Fact]
        public void P4_InputRunsTheGraphsAttack()
        {
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            var attack = PlayerRig.Action(graph.info, InputCommand.Attack, InputMode.Press, out AttackResultNode result);
            result.attack = Attack();
            var player = PlayerRig.Scene(PlayerRig.Loaded(graph));
            Run(0.1f);
            var controller = player.impl.actionsController;

            // The graph has no dash action, so a dash input leaves the player in free move.
            controller.OnInput(new ComboInput(InputCommand.Dash, InputMode.Press, Vector2.up));
            Assert.Equal("FreeMoveState", player.ActionState);
            controller.OnInput(new ComboInput(InputCommand.Attack, InputMode.Press, Vector2.up));

            Assert.Equal("KiAttackState", player.ActionState);
            Assert.Same(attack, controller.CurrentAction);
            Assert.Equal(Vector2.up, player.DashDirection);
            // The player runs its own copy of the attack and not the instance held by the graph.
            Assert.NotSame(result.attack, player.impl.CurrentAttack);
        }

        [Fact]
        public void HigherPriorityStartsAndFollowUpsWinOverStarts()
        {
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            var low = PlayerRig.Action(graph.info, InputCommand.Attack, InputMode.Press, out AttackResultNode lowResult);
            var high = PlayerRig.Action(graph.info, InputCommand.Attack, InputMode.Press, out AttackResultNode highResult);
            // The default priority of the other start is lower than this one.
            PlayerRig.Set(high, "priority", 20);
            // This action is linked under "high" rather than the graph info, so it is only a
            // follow-up of high.
            var combo = PlayerRig.Action(high, InputCommand.Attack, InputMode.Press, out AttackResultNode comboResult);
            lowResult.attack = highResult.attack = comboResult.attack = Attack();
            var player = PlayerRig.Scene(PlayerRig.Loaded(graph));
            Run(0.1f);
            var controller = player.impl.actionsController;

            // First press: of the two starts, the higher priority one wins. Second press: the
            // follow-up wins over the starts. Third press: the combo has no follow-up, so the
            // choice falls back to starting high again.
            controller.OnInput(new ComboInput(InputCommand.Attack, InputMode.Press, Vector2.right));
            Assert.Same(high, controller.CurrentAction);
            controller.OnInput(new ComboInput(InputCommand.Attack, InputMode.Press, Vector2.right));
            Assert.Same(combo, controller.CurrentAction);
            controller.OnInput(new ComboInput(InputCommand.Attack, InputMode.Press, Vector2.right));
            Assert.Same(high, controller.CurrentAction);
            Assert.NotSame(low, controller.CurrentAction);
        }
    }
}
