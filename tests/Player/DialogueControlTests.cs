/*
 * Checks the player as a dialogue actor. MoveTo walks to a point and reports arrival through a
 * callback, and a second MoveTo cancels the first. Override presets swap the character's look,
 * identity and health, and null restores the defaults. A chat takes control, and combo input is
 * ignored for a short while after it ends.
 */
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.Common.Dialogue;
using UnityEngine;
using Xunit;

namespace LanraRen.Tests.Player
{
    public class DialogueControlTests : EngineTest
    {
        [Fact]
        public void P10_ScriptedWalkArrivesAndPresetSwapsTheCharacter()
        {
            var player = PlayerRig.Scene();
            Run(0.1f);
            bool? arrived = null;

            // At speed 4 the 2-unit walk takes 0.5 s, so x is about 1 after 0.25 s with no
            // callback yet, and arrival has been reported by 0.55 s. The target's z of 5 is not
            // kept: the player ends at z 0.
            player.MoveTo(new Vector3(2, 0, 5), r => arrived = r, speed: 4);
            Assert.True(((IDialogueMover)player).IsMoving);
            Run(0.25f);
            Assert.Null(arrived);
            Assert.Equal(1f, player.transform.position.x, 1);
            Run(0.3f);
            Assert.True(arrived);
            Assert.Equal(new Vector3(2, 0, 0), player.transform.position);
            Assert.Equal("FreeMoveState", player.ActionState);

            var preset = BloodlessGlobalVarRefs.Instance.TokichiroPreset;
            // The Tokichiro preset sets the animator controller, the dialogue id, the default
            // mover and its flag, and raises max health to 11.
            player.impl.ApplyOverridePreset(preset);
            Assert.Same(preset.animationController, player.body.animator.runtimeAnimatorController);
            Assert.Equal("Tokichiro", player.body.dialogueCharacter.Id);
            Assert.Same(preset.mover, player.impl.DefaultMover);
            Assert.True(preset.flag.IsUp);
            Assert.Equal(11, player.Health.Max);

            // Passing null restores Tomoe, clears the controller, lowers the flag and returns max
            // health to 5.
            player.impl.ApplyOverridePreset(null);
            Assert.Equal("Tomoe", player.body.dialogueCharacter.Id);
            Assert.Null(player.body.animator.runtimeAnimatorController);
            Assert.False(preset.flag.IsUp);
            Assert.Equal(5, player.Health.Max);
        }

        [Fact]
        public void ASecondWalkCancelsTheFirst_AndALockDoesNotStopIt()
        {
            var player = PlayerRig.Scene();
            Run(0.1f);
            bool? first = null, second = null;

            player.MoveTo(new Vector3(2, 0), r => first = r, speed: 4);
            // Starting a second walk reports false to the first walk's callback immediately.
            player.MoveTo(new Vector3(0, 1), r => second = r, speed: 4);
            Assert.False(first);
            // A control lock taken during the walk neither stops it nor changes the state: the
            // second walk still arrives and the player remains in PuppetState.
            player.AddDisableControlCondition();
            Run(0.3f);
            Assert.True(second);
            Assert.Equal("PuppetState", player.ActionState);
        }

        [Fact]
        public void AChatLocksThePlayerAndInputWaitsAfterIt()
        {
            var graph = ScriptableObject.CreateInstance<PlayerActionSetGraph>();
            PlayerRig.Action(graph.info, InputCommand.Attack, InputMode.Press, out AttackResultNode attack);
            attack.attack = new KiAttack { dashDistance = 0.5f, recoverTime = 0.1f, animation = "attack" };
            var player = PlayerRig.Scene(PlayerRig.Loaded(graph));
            Run(0.1f);

            DialogueManager.Instance.StartChat("Hello");
            Assert.False(player.HasControl);
            // Control is back after one Step.
            Engine.Step();
            Assert.True(player.HasControl);
            // An attack right after the chat is ignored and the state stays FreeMoveState; the
            // same input 0.5 s later starts KiAttackState.
            player.TryReceiveComboInput(new ComboInput(InputCommand.Attack, InputMode.Press, Vector2.right));
            Assert.Equal("FreeMoveState", player.ActionState);
            Run(0.5f);
            player.TryReceiveComboInput(new ComboInput(InputCommand.Attack, InputMode.Press, Vector2.right));
            Assert.Equal("KiAttackState", player.ActionState);
        }
    }
}
