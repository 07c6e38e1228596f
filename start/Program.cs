using System;
using System.IO;
using System.Linq;
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Options;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.Common.UI;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace LanraRen.Start
{
    /// <summary>
    /// Does Unity's part of starting the game and no more: points persistentDataPath at a folder, runs the
    /// start-up methods, loads the main menu scene (its root object built here as the scene file would),
    /// and runs frames on the engine stand-in. Where the player would click (the game-mode choice on a first
    /// run, and with "new" the menu's New Game button) it clicks the same button.
    /// Usage: dotnet run --project start [-- [new] --data FOLDER] [--frames N]
    /// </summary>
    public static class Program
    {
        const string MainMenuSceneName = "MainMenu";
        const float FrameTime = 1f / 60f;

        static GameObject menu;
        static Button newGameButton;

        public static int Main(string[] args)
        {
            string data = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
            int frames = 600;
            bool newGame = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data" && i + 1 < args.Length) data = args[++i];
                else if (args[i] == "--frames" && i + 1 < args.Length) frames = int.Parse(args[++i]);
                else if (args[i] == "new") newGame = true;
            }
            Application.persistentDataPath = Path.GetFullPath(data);
            Debug.Log("Persistent data: " + Application.persistentDataPath);

            Engine.Boot(typeof(MonoSingleton).Assembly);

            // The main menu is the first scene of the build; loading it builds its root object.
            SceneManager.BuildScenes.Add(MainMenuSceneName);
            SceneManager.SceneBuilders[MainMenuSceneName] = BuildMainMenuScene;
            SceneManager.LoadScene(MainMenuSceneName);

            if (!RunUntil(() => menu != null && menu.GetComponent<CanvasGroup>().interactable, frames, ChooseGameModeIfAsked))
            {
                Debug.LogError($"[START] The main menu did not start within {frames} frames");
                return 1;
            }
            Debug.Log($"[START] Main menu up at frame {Time.frameCount} ({Time.time:0.00} s), game mode {MonoSingleton<PersistenceManager>.Instance.ActiveGameMode}");
            LogOptions();
            // The player looks at the menu for half a second; its focus selects the first button.
            for (int i = 0; i < 30; i++) Engine.Step(FrameTime);

            if (newGame)
            {
                Debug.Log($"[START] Clicking the menu's New Game button (selected: {EventSystem.current.currentSelectedGameObject?.name ?? "none"})");
                newGameButton.OnPointerClick(new PointerEventData(EventSystem.current));
                string startingScene = null;
                if (!RunUntil(() => (startingScene = StartingSceneIfLoaded()) != null, frames, null))
                {
                    Debug.LogError($"[START] The starting scene was not loaded within {frames} frames");
                    return 1;
                }
                // A few more frames let the loading screen close and the game state start.
                for (int i = 0; i < 10; i++) Engine.Step(FrameTime);

                var persistence = MonoSingleton<PersistenceManager>.Instance;
                var state = MonoSingleton<BloodlessGameStateManager>.Instance;
                Debug.Log($"[START] Starting scene '{startingScene}' loaded (active scene '{SceneManager.GetActiveScene().name}')");
                Debug.Log($"[START] Game state: mode {state.ActiveGameMode}, difficulty {state.ActiveDifficulty}, inventories built: {state.InventorySet != null}, tea slots {state.TeaWardrobe.UnlockedSlotsAmount}, mannen {state.Economy.MannenWallet.Balance}");
                Debug.Log($"[START] Save slot {persistence.GetActiveSaveSlotIndex()} active; {persistence.ActiveModeSlotInfos.Length} slot(s) in the user info");
            }

            foreach (var file in Directory.Exists(Application.persistentDataPath) ? Directory.GetFiles(Application.persistentDataPath).OrderBy(f => f).ToArray() : new string[0])
                Debug.Log($"[START] Save file: {Path.GetFileName(file)} ({new FileInfo(file).Length} bytes)");
            Debug.Log($"Ran {Time.frameCount} frames ({Time.time:0.00} s)");
            return 0;
        }

        /// <summary>
        /// Runs frames until the condition holds (true) or the frame budget is spent (false).
        /// </summary>
        static bool RunUntil(Func<bool> condition, int maxFrames, Action eachFrame)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                Engine.Step(FrameTime);
                eachFrame?.Invoke();
            }
            return condition();
        }

        /// <summary>
        /// The option values the options manager applied from the options menu content.
        /// </summary>
        static void LogOptions()
        {
            var content = Resources.Load<OptionsConfig>("SingletonConfigs/OptionsConfig")?.optionsMenuContent;
            if (content == null) return;
            var values = content.nodes.Select(n => n is ITypedOption<float> f ? $"{f.Key}={f.Value}" : n is ITypedOption<string> t ? $"{t.Key}={t.Value}" : null)
                .Where(v => v != null);
            Debug.Log($"[START] Options loaded: {string.Join(", ", values)}");
        }

        /// <summary>
        /// On a first run the menu asks for a game mode: the player picks the main story.
        /// </summary>
        static void ChooseGameModeIfAsked()
        {
            var popup = UnityEngine.Object.FindObjectOfType<GameModeSelectPopup>();
            if (popup == null || popup.GetComponent<CanvasGroup>().alpha < 1f) return;
            Debug.Log("[START] Game mode choice shown: clicking the main story button");
            popup.mainStoryButton.OnPointerClick(new PointerEventData(EventSystem.current));
        }

        static string StartingSceneIfLoaded()
        {
            if (!MonoSingleton<BloodlessGameStateManager>.HasInstance) return null;
            var scene = SceneManager.GetActiveScene().name;
            var state = MonoSingleton<BloodlessGameStateManager>.Instance;
            return scene == state.DefaultStartingScene || scene == state.DebugStartingScene || scene == state.RoguelikeStartingScene ? scene : null;
        }

        /// <summary>
        /// The main menu scene as its scene file holds it: the root object with SceneStarter and
        /// MainMenuScene, and the objects its fields reference (the menu with the New Game button, the
        /// transition director, the options focus, the event system). Fields are set while the root is
        /// inactive, so every Awake sees them, as on a scene load.
        /// </summary>
        static void BuildMainMenuScene(Scene scene)
        {
            var root = new GameObject("MainMenuScene");
            root.SetActive(false);
            var mainMenu = root.AddComponent<MainMenuScene>();

            Child("EventSystem", root.transform, typeof(EventSystem));
            var director = Child("MenuTransition", root.transform, typeof(PlayableDirector)).GetComponent<PlayableDirector>();
            director.extrapolationMode = DirectorWrapMode.None;
            var canvas = Child("Canvas", root.transform, typeof(RectTransform), typeof(Canvas));

            menu = Child("Menu", canvas.transform, typeof(RectTransform), typeof(CanvasGroup));
            menu.SetActive(false);
            var options = Child("Options", menu.transform, typeof(RectTransform), typeof(FocusTarget)).GetComponent<FocusTarget>();
            options.interactiveToggleCanvasGroup = menu.GetComponent<CanvasGroup>();

            // The New Game button shows in the main story mode; its click fires the game starter.
            var storyItems = Child("MainStoryItems", options.transform, typeof(RectTransform));
            var newGame = Child("NewGameButton", storyItems.transform, typeof(RectTransform), typeof(Image), typeof(Button), typeof(GameStarterTrigger));
            var starter = newGame.GetComponent<GameStarterTrigger>();
            starter.mode = GameStarterTrigger.Mode.NewGame;
            starter.debugEnabledVar = Resources.Load<BoolVariable>("Variables/System/DebugEnabled");
            newGameButton = newGame.GetComponent<Button>();
            newGameButton.onClick.AddListener(starter.Fire);
            var roguelikeItems = Child("RoguelikeItems", options.transform, typeof(RectTransform));

            SetSerialized(mainMenu, "debugVariable", Resources.Load<BoolVariable>("Variables/System/DebugEnabled"));
            SetSerialized(mainMenu, "disableRoguelikeVariable", Resources.Load<BoolVariable>("Variables/System/RoguelikeDisabled"));
            mainMenu.menu = menu;
            mainMenu.transitionDirector = director;
            mainMenu.splashClip = Resources.Load<PlayableAsset>("Timelines/MainMenuSplash");
            mainMenu.fromSplashClip = Resources.Load<PlayableAsset>("Timelines/MainMenuFromSplash");
            mainMenu.transitionClip = Resources.Load<PlayableAsset>("Timelines/MainMenuExit");
            mainMenu.ambientSoundsGroup = Child("AmbientSounds", root.transform);
            mainMenu.optionsFocus = options;
            mainMenu.gameModeObjects[BloodlessGameMode.Regular] = new[] { storyItems };
            mainMenu.gameModeObjects[BloodlessGameMode.Roguelike] = new[] { roguelikeItems };

            root.SetActive(true);
        }

        /// <summary>
        /// A child object with its components, added under the still inactive root so that they wake with
        /// the scene.
        /// </summary>
        static GameObject Child(string name, Transform parent, params Type[] components)
        {
            var go = components.Contains(typeof(RectTransform)) ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
            go.transform.SetParent(parent, false);
            foreach (var type in components.Where(t => t != typeof(RectTransform))) go.AddComponent(type);
            return go;
        }

        static void SetSerialized(object target, string field, object value) =>
            target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }
}
