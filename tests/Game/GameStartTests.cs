/*
 * Tests of how a game starts from the main menu. MainMenu builds the menu scene by hand, sets its
 * private variables by reflection, and steps frames until the menu is interactable, answering the
 * game-mode popup if it appears. The tests then fire a GameStarterTrigger for a new game, a
 * continue or a roguelike run, and check the scene, difficulty and wallet afterwards. One test
 * covers the quit confirmation and the singleton guard while quitting. Engine.Reset between phases
 * stands for a program restart, with the save folder kept.
 */
using LanraRen.Basics;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Notifications;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Blackboards;
using LanraRen.Common.UI;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static LanraRen.Tests.Game.GameRig;

namespace LanraRen.Tests.Game
{
    public class GameStartTests : EngineTest
    {
        /// <summary>The main menu scene as its file holds it, with one game starter button of the given mode.</summary>
        static GameStarterTrigger MainMenu(GameStarterTrigger.Mode mode, int slot = 0)
        {
            Engine.Boot(typeof(BloodlessGameStateManager).Assembly);
            var root = new GameObject("MainMenuScene");
            // The root stays inactive until every field is set, so MainMenuScene starts with its
            // full setup.
            root.SetActive(false);
            var scene = root.AddComponent<MainMenuScene>();
            new GameObject("EventSystem", typeof(EventSystem)).transform.SetParent(root.transform);
            scene.transitionDirector = Child("Director", root).AddComponent<PlayableDirector>();
            // With None, each clip ends instead of holding its last frame or looping.
            scene.transitionDirector.extrapolationMode = DirectorWrapMode.None;
            scene.splashClip = Resources.Load<PlayableAsset>("Timelines/MainMenuSplash");
            scene.fromSplashClip = Resources.Load<PlayableAsset>("Timelines/MainMenuFromSplash");
            scene.transitionClip = Resources.Load<PlayableAsset>("Timelines/MainMenuExit");
            scene.menu = Child("Menu", root);
            scene.menu.AddComponent<RectTransform>();
            scene.menu.AddComponent<CanvasGroup>();
            scene.optionsFocus = Child("Options", scene.menu).AddComponent<FocusTarget>();
            scene.ambientSoundsGroup = Child("Ambience", root);
            var button = Child("StartButton", scene.optionsFocus.gameObject);
            button.AddComponent<Button>();
            var starter = button.AddComponent<GameStarterTrigger>();
            starter.mode = mode;
            starter.slotIndex = slot;
            // Both variable fields are private, so they are set by reflection with the assets the
            // scene file would name.
            typeof(MainMenuScene).GetField("debugVariable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(scene, Resources.Load<BoolVariable>("Variables/System/DebugEnabled"));
            typeof(MainMenuScene).GetField("disableRoguelikeVariable", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(scene, Resources.Load<BoolVariable>("Variables/System/RoguelikeDisabled"));
            root.SetActive(true);
            // Up to 600 frames for the splash and intro timelines, ending as soon as the menu's
            // CanvasGroup turns interactable. In any frame where the mode popup is up, the button
            // for the requested mode is clicked: the roguelike button for Roguelike, the main
            // story button for every other mode.
            for (int i = 0; i < 600 && !scene.menu.GetComponent<CanvasGroup>().interactable; i++)
            {
                Engine.Step();
                var modePopup = Object.FindObjectOfType<GameModeSelectPopup>();
                if (modePopup != null) (mode == GameStarterTrigger.Mode.Roguelike ? modePopup.roguelikeButton : modePopup.mainStoryButton).onClick.Invoke();
            }
            return starter;
        }

        static GameObject Child(string name, GameObject parent)
        {
            var go = new GameObject(name);
            // false keeps the local transform values, as a child in a scene file would have.
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        [Fact]
        public void G1_MenuBoots_NewGameOnEmptySlotWithEasy_CreatesEasySlotLoadsStartingSceneWithEasyEffects()
        {
            var loadSlot = MainMenu(GameStarterTrigger.Mode.Load);
            // The menu must have finished booting within the 600 frames.
            Assert.True(Object.FindObjectOfType<MainMenuScene>().menu.GetComponent<CanvasGroup>().interactable);

            // Slot 0 is empty, so Load asks for a difficulty instead of loading.
            loadSlot.Fire();
            Run(0.1f);
            Object.FindObjectOfType<DifficultySettingSelectPopup>().easyModeButton.onClick.Invoke();
            // Three seconds cover creating the slot and loading the starting scene.
            Run(3f);

            Assert.True(Persistence.GetSaveSlotInfo(0).IsEasyMode);
            Assert.Equal("Intro", SceneManager.GetActiveScene().name);
            Assert.Equal(BloodlessDifficultySetting.Easy, State.ActiveDifficulty);
            Assert.True(State.EffectRunner.IsActive(Resources.Load<EffectAsset>("Effects/EasyMode/EasyMode")));
            // The easy-mode effect halves stamina costs, so the modifier reads 0.5.
            Assert.Equal(0.5f, BloodlessGlobalGameParameters.Instance.GetStat("StaminaCostsModifier").Value);
        }
    
        [Fact]
        public void G1_QuitAsksFirst_NoKeepsRunning_YesSendsApplicationQuitAfterWhichNoSingletonIsBuilt()
        {
            // Debug writes to Console.Error, so the singleton error below can be read back from
            // this log.
            var log = CaptureWarningsAndErrors();
            var quit = new GameObject("QuitButton").AddComponent<ApplicationQuitTrigger>();
            try
            {
                quit.Fire();
                Engine.Step();
                // Closing the popup is the No answer: the game keeps running and singletons still
                // come up.
                Object.FindObjectOfType<GenericConfirmationPopup>().Close();
                Engine.Step();
                Assert.NotNull(BlackboardManager.Instance);

                quit.Fire();
                Engine.Step();
                var confirm = Object.FindObjectOfType<GenericConfirmationPopup>().confirmInput.action;
                // The confirm action is enabled by hand before the press so that it is live.
                confirm.Enable();
                confirm.Press();
                // Once quit is confirmed, asking for a singleton returns null and logs an error
                // instead of building one.
                Assert.Null(NotificationManager.Instance);
                Assert.False(NotificationManager.HasInstance);
                Assert.Contains("Trying to create a singleton while quitting", log.ToString());
            }
            finally
            {
                // The process would end here: the next test starts a new run.
                typeof(MonoSingleton).GetProperty("_isQuitting", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, false);
            }
        }

        [Fact]
        public void ContinueRestoresTheLatestSlotAtItsCheckpoint_RoguelikeStartsAtTheHub()
        {
            // The first session gains 30 and saves at the Forest checkpoint; Reset then stands for
            // quitting, while the save folder stays.
            EnterSlot(0, true);
            State.Economy.MannenWallet.Gain(30);
            TouchCheckpoint("Forest", "forest-shrine");
            Engine.Reset();

            // The Forest builder places the same checkpoint id again, so the load has a spot to
            // put the player on.
            SceneManager.SceneBuilders["Forest"] = _ => { BuildIngameScene(); PlaceCheckpoint("forest-shrine"); };
            MainMenu(GameStarterTrigger.Mode.Continue).Fire();
            Run(3f);
            Assert.Equal("Forest", SceneManager.GetActiveScene().name);
            // The 30 from the save survives the restart.
            Assert.Equal(30, State.Economy.MannenWallet.Balance);
            AssertStartedAtCheckpoint();
            Engine.Reset();

            // After another reset, a Roguelike start goes to the hub rather than the slot's last
            // scene.
            MainMenu(GameStarterTrigger.Mode.Roguelike).Fire();
            Run(3f);
            Assert.Equal("RoguelikeHub", SceneManager.GetActiveScene().name);
            Assert.True(State.IsRoguelike);
        }
    }
}
