/*
 * Tests roguelike runs. Scene builders stand in for the hub, the rooms and the tutorial, so
 * loading a scene by name builds it in place. Helpers start a run through the guide's dialogue,
 * win a room's fight, walk to a spot and interact there, and kill the player. The tests check the
 * order from room to room: reward, portal, next floor, death, result popup and return to the hub.
 * They also check a reward choice closed without a pick, and a death in the tutorial, which must
 * not end the run.
 */
using System.Linq;
using LanraRen.BakuEngine.Utils;
using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.BloodlessGame.PlayerLogic;
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.Common.ChoiceSelection;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.UI;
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
            // 99 damage is used to kill; the 0.5 second run lets the death start before the
            // animation-end event, and the 3 second run covers the reload that follows.
            player.Health.TakeDamage(99);
            Run(0.5f);
            player.OnDeathAnimationOver();
            Run(3f);
        }

        [Fact]
        public void G5_ADeathInTheTutorialRespawnsThereWithoutEndingTheRun()
        {
            EnterSlot(0, true, BloodlessGameMode.Roguelike);
            // Loading the tutorial scene builds an in-game scene with a "tutorial-shrine"
            // checkpoint.
            SceneManager.SceneBuilders["RoguelikeTutorial"] = _ => { BuildIngameScene(); PlaceCheckpoint("tutorial-shrine"); };
            IngameScene();
            Runner.TutorialRunner.BeginTutorial();
            Run(1f);
            Assert.Equal("RoguelikeTutorial", Scene);
            Object.FindObjectOfType<Checkpoint>().Save();
            var player = Object.FindObjectOfType<PlayerCharacter>();

            Die(player);
            Assert.Equal("RoguelikeTutorial", Scene);
            // Unity's overloaded equality with null detects the destroyed object; the respawned
            // player is a new object.
            Assert.True(player == null);
            AssertStartedAtCheckpoint();
            Assert.True(Runner.TutorialRunner.IsTutorialActive);
            // A tutorial death records no run result and opens no result popup.
            Assert.Null(Runner.LastResult);
            Assert.Null(Object.FindObjectOfType<RoguelikeResultPopup>());
        }
    
        static InventoryItemBase[] Upgrades => Resources.Load<ItemPoolAsset>("Roguelike/Rewards/Upgrades").options;
        /// <summary>
        /// Spots the tests move the player to so that they can interact with the reward keeper and
        /// with the portal.
        /// </summary>
        static readonly Vector3 ByKeeper = new Vector3(-1.8f, 0, 0), ByPortal = new Vector3(3, -1.8f, 0);
        /// <summary>
        /// Single expects one portal instance and throws if there is any other count.
        /// </summary>
        static RoguelikePortal Portal => Object.FindObjectOfType<RoguelikePortalSelector>().PortalInstances.Single();
        static string[] Offered => Object.FindObjectsOfType<GenericItemElement>().Select(e => e.LocalizedItem.Name).ToArray();

        /// <summary>In the hub, loaded as a scene, the guide's dialogue starts the run; the scenes are built as their files hold them.</summary>
        static void StartRun()
        {
            EnterSlot(0, true, BloodlessGameMode.Roguelike);
            SceneManager.SceneBuilders["RoguelikeHub"] = _ => BuildIngameScene();
            SceneManager.SceneBuilders["RoguelikeRoom1"] = SceneManager.SceneBuilders["RoguelikeRoom2"] = _ => BuildRoguelikeRoom();
            SceneManager.LoadScene("RoguelikeHub");
            Run(1f);
            var guide = Object.FindObjectOfType<PlayerCharacter>().gameObject.AddComponent<DialogueStarterTrigger>();
            guide.node = "RunStart";
            // Firing the starter with the guide's dialogue trigger, then running 3 seconds,
            // carries the run through to the first room.
            new RoguelikeStarterTrigger { dialogueTrigger = guide }.Fire(new CallbackContext(guide.gameObject, guide.gameObject, null), () => { });
            Run(3f);
        }

        /// <summary>The player steps on the fight's starter and defeats what the encounter spawned; gives the enemy's name.</summary>
        static string WinFight()
        {
            // Moving the player to (0, 3) is what is expected to set off the fight; Single then
            // requires that exactly one enemy was spawned.
            Object.FindObjectOfType<PlayerCharacter>().transform.position = new Vector3(0, 3, 0);
            Run(1f);
            var enemy = Object.FindObjectOfType<Encounter>().CurrentEnemies.Single();
            var name = enemy.name;
            enemy.Defeat();
            Run(2f);
            return name;
        }

        /// <summary>The player walks next to an object and interacts with it.</summary>
        static void InteractAt(Vector3 spot)
        {
            var player = Object.FindObjectOfType<PlayerCharacter>();
            player.transform.position = spot;
            Run(0.1f);
            // Inspects whatever the player's inspect component is next to after the move.
            player.GetComponent<PlayerBody>().inspect.Inspect(() => { });
            Run(0.5f);
        }

        [Fact]
        public void G3_RunStartsInTheFirstRoom_ModsSetUpFightAndChest_RewardChoiceGivesTheItem_PortalLeadsOn_DeathShowsDefeatAndReturnsToHub()
        {
            StartRun();
            Assert.Equal("RoguelikeRoom1", Scene);
            // Floor indices count from 0: the first room is 0, the second is 1, and −1 after going
            // back to the hub means no floor has been entered.
            Assert.Equal(0, Runner.RoguelikeProgressionStatus.LastEnteredFloorIndex);
            var portal = Portal;
            Assert.False(portal.gameObject.activeSelf);

            Assert.StartsWith("Grunt", WinFight());
            InteractAt(ByKeeper);
            var options = Object.FindObjectsOfType<GenericItemElement>();
            // The keeper offers two upgrades, and only the one picked reaches a count of 1.
            Assert.Equal(2, options.Length);
            var picked = options[0].LocalizedItem.Name;
            options[0].button.onClick.Invoke();
            Run(1f);
            Assert.Equal(picked, Upgrades.Single(u => u.GetCount() == 1).displayName);
            // The portal appears only after a reward has been taken.
            Assert.True(portal.gameObject.activeSelf);

            InteractAt(ByPortal);
            Run(3f);
            Assert.Equal("RoguelikeRoom2", Scene);
            Assert.Equal(1, Runner.RoguelikeProgressionStatus.LastEnteredFloorIndex);

            Die(Object.FindObjectOfType<PlayerCharacter>());
            Assert.False(Runner.LastResult.WasVictory);
            Assert.Equal(1, Runner.LastResult.Floor);
            // The defeat popup shows one prompt: its key text and its action text.
            Assert.Equal(new[] { "Backspace", "result-retry" }, ResultPrompts);
            var submit = MonoSingleton<BloodlessInputManager>.Instance.Input.UI.Submit;
            submit.Press();
            Run(1f);
            Assert.Equal("RoguelikeHub", Scene);
            Assert.Equal(-1, Runner.RoguelikeProgressionStatus.LastEnteredFloorIndex);
        }

        /// <summary>The key and result texts of the prompts the result popup shows.</summary>
        internal static string[] ResultPrompts => Object.FindObjectsOfType<InputInstructionElement>()
            .SelectMany(e => e.GetComponentsInChildren<TMPro.TextMeshProUGUI>()).Select(t => t.text).ToArray();

        [Fact]
        public void ARewardChoiceClosedWithoutAPickGivesNothing_KeepsThePortalHidden_AndOffersTheSameItemsAgain()
        {
            StartRun();
            WinFight();
            InteractAt(ByKeeper);
            var offered = Offered;
            // Closing the choice popup without a pick gives no upgrade and keeps the portal
            // hidden.
            Object.FindObjectOfType<ChoicePopup>().Close();
            Run(0.5f);
            Assert.DoesNotContain(Upgrades, u => u.GetCount() > 0);
            Assert.False(Portal.gameObject.activeSelf);

            InteractAt(ByKeeper);
            // The second visit offers the same names in the same order, so the offer is not drawn
            // again.
            Assert.Equal(offered, Offered);
        }
    }
}
