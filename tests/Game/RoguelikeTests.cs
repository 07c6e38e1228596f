using LanraRen.BakuEngine.Utils;
using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.Persistence;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class RoguelikeTests : EngineTest
    {
        static RoguelikeRunner Runner => RoguelikeRunner.Instance;
        static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>The player dies; the host sends the death animation's end event.</summary>
        static void Die(PlayerCharacter player)
        {
            player.Health.TakeDamage(99);
            Run(0.5f);
            player.OnDeathAnimationOver();
            Run(3f);
        }

        [Fact]
        public void G5_ADeathInTheTutorialRespawnsThereWithoutEndingTheRun()
        {
            EnterSlot(0, true, BloodlessGameMode.Roguelike);
            SceneManager.SceneBuilders["RoguelikeTutorial"] = _ => BuildIngameScene();
            IngameScene();
            Runner.TutorialRunner.BeginTutorial();
            Run(1f);
            Assert.Equal("RoguelikeTutorial", Scene);
            var player = Object.FindObjectOfType<PlayerCharacter>();

            Die(player);
            Assert.Equal("RoguelikeTutorial", Scene);
            Assert.True(player == null);
            Assert.NotNull(Object.FindObjectOfType<PlayerCharacter>());
            Assert.True(Runner.TutorialRunner.IsTutorialActive);
            Assert.Null(Runner.LastResult);
            Assert.Null(Object.FindObjectOfType<RoguelikeResultPopup>());
        }
    
        /// <summary>A room scene as its file holds it: a roguelike gameplay scene, and a portal to the next room two units right of the player.</summary>
        static void BuildRoom()
        {
            BuildIngameScene();
            Object.FindObjectOfType<IngameScene>().isRoguelike = true;
            var portal = new GameObject("Portal");
            portal.transform.position = new Vector3(2, 0, 0);
            portal.AddComponent<BoxCollider2D>().isTrigger = true;
            portal.AddComponent<ScenePortal>().behaviourOverride = new RoguelikeTransitionBehaviour();
        }

        [Fact]
        public void G3_RunStartsInTheFirstRoom_PortalLeadsToTheNextFloor_DeathShowsDefeatAndReturnsToHub()
        {
            EnterSlot(0, true, BloodlessGameMode.Roguelike);
            SceneManager.SceneBuilders["RoguelikeRoom1"] = SceneManager.SceneBuilders["RoguelikeRoom2"] = _ => BuildRoom();
            var guide = IngameScene().gameObject.AddComponent<DialogueStarterTrigger>();
            guide.node = "RunStart";
            new RoguelikeStarterTrigger { dialogueTrigger = guide }.Fire(new CallbackContext(guide.gameObject, guide.gameObject, null), () => { });
            Run(3f);
            Assert.Equal("RoguelikeRoom1", Scene);
            Assert.Equal(0, Runner.RoguelikeProgressionStatus.LastEnteredFloorIndex);

            Object.FindObjectOfType<PlayerCharacter>().transform.position = new Vector3(2, 0, 0);
            Run(3f);
            Assert.Equal("RoguelikeRoom2", Scene);
            Assert.Equal(1, Runner.RoguelikeProgressionStatus.LastEnteredFloorIndex);

            Die(Object.FindObjectOfType<PlayerCharacter>());
            Assert.False(Runner.LastResult.WasVictory);
            Assert.Equal(1, Runner.LastResult.Floor);
            var submit = MonoSingleton<BloodlessInputManager>.Instance.Input.UI.Submit;
            submit.Press();
            Run(1f);
            Assert.Equal("RoguelikeHub", Scene);
            Assert.Equal(-1, Runner.RoguelikeProgressionStatus.LastEnteredFloorIndex);
        }
    }
}
