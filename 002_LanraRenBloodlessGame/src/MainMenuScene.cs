/*
 * Runs the main menu's startup and exit flow. BeforeInitialize records whether the fade overlay is
 * hidden, which selects the splash path. On the splash path the splash timeline plays, then either
 * the game mode popup opens or the fade-out timeline plays. On the other path the mode objects are
 * shown and the overlay fades out. Both paths end in OnMenuStarted, which makes the menu
 * interactable, switches input maps and may run the ending tutorial. Buttons in buttonsToScenes
 * play the exit timeline before they fire their scene change trigger.
 */
using System;
using System.Linq;
using JammerTools.Commands;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.Options;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.Quests;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Playables;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame {
    /// <summary>
    /// Handles the default logic of the main menu,
    /// with methods to extend.
    /// </summary>
    public class MainMenuScene : MonoScene {
        [SerializeField] private BoolVariable debugVariable;
        [SerializeField] private BoolVariable disableRoguelikeVariable;

        [Space]
        public GameObject menu;

        [Header("Menu Translation Timeline")]
        public PlayableDirector transitionDirector;
        public PlayableAsset splashClip;
        public PlayableAsset fromSplashClip;
        public PlayableAsset transitionClip;
        
        [Space]
        public GameObject ambientSoundsGroup; 
        public UnityEvent onStartWithoutSplash;

        [Space]
        public FocusTarget optionsFocus;

        public GenericDictionary<BloodlessGameMode, GameObject[]> gameModeObjects;
        public GameObject[] endingTutorialContent;

        /// <summary>
        /// Dictionary that associates scene-change buttons to the given sceneChangeTriggers, substituting the default MainMenu one.
        /// </summary>
        public GenericDictionary<Button, SceneChangeTrigger> buttonsToScenes;
        /// <summary>
        /// True when the fade overlay was not shown before initialization; OnInitialize then plays
        /// the splash timeline instead of fading straight into the menu.
        /// </summary>
        bool startedFromSplash;
        
        protected override void BeforeInitialize() {
            startedFromSplash = !MonoSingleton<FadeOutOverlay>.Instance.IsShown;
            // Null equals no dictionary key, so every mode-specific object is deactivated until a
            // mode is known.
            RefreshGameModeObjects(null);
            MonoSingleton.ResetsSession();
        }

        protected override void OnInitialize() {
            optionsFocus.enabled = false;
            menu.gameObject.SetActive(true);
            // Rebuilds the menu layout right after activation, so sizes are correct before any
            // transition plays.
            LayoutRebuilder.ForceRebuildLayoutImmediate(menu.GetComponent<RectTransform>());
            // Menu input stays blocked until OnMenuStarted sets this back to true.
            menu.GetComponent<CanvasGroup>().interactable = false;
            MonoSingleton<OptionsManager>.Instance.LoadOptions();
            // The instance is fetched and discarded; only the access matters here.
            var _ = MonoSingleton<PopupManager>.Instance;

            // Forces Regular mode before either path below reads ActiveGameMode.
            if(disableRoguelikeVariable.Value)
                MonoSingleton<PersistenceManager>.Instance.SetGameMode(BloodlessGameMode.Regular);
            
            if(startedFromSplash) {
                transitionDirector.playableAsset = splashClip;
                transitionDirector.Play();
                
                // The director may already report Paused before it has advanced, so the wait ends
                // only after its time has gone above zero and it is paused again.
                var played = false;
                Wait.UntilThenDo(() => {
                    if(transitionDirector.time > 0)
                        played = true;
                    return transitionDirector.state == PlayState.Paused && played;
                }, OnSplashOver);
            } else {
                // A mode is already known on this path, so its objects and the ambient sounds are
                // enabled at once.
                RefreshGameModeObjects(MonoSingleton<PersistenceManager>.Instance.ActiveGameMode);
                ambientSoundsGroup.gameObject.SetActive(true);
                onStartWithoutSplash.Invoke();
                // If the overlay is showing, it simply fades out; otherwise it is shown first and
                // then faded out, so both cases reach OnMenuStarted after a fade-hide.
                if(MonoSingleton<FadeOutOverlay>.Instance.IsShown)
                    MonoSingleton<FadeOutOverlay>.Instance.FadeHide(OnMenuStarted);
                else
                    MonoSingleton<FadeOutOverlay>.Instance.FadeShow(() => {
                        MonoSingleton<FadeOutOverlay>.Instance.FadeHide(OnMenuStarted);
                    }, 0, true);
            }

            // Listeners are added on every OnInitialize call; each listed button fires its own
            // trigger once the exit timeline has finished.
            foreach(var c in buttonsToScenes)
                RegisterButton(c.Key, c.Value);
        }

        void OnSplashOver() {
            Debug.Log("[MAIN MENU] Splash Over");
            // With no active game mode, the player must pick one before the menu fades in.
            if(!MonoSingleton<PersistenceManager>.Instance.ActiveGameMode.HasValue)
                RunGameModeSelection();
            else
                FadeOutSplash();
        }

        void FadeOutSplash() {
            Debug.Log("[MAIN MENU] Splash Fadeout Started");
            RefreshGameModeObjects(MonoSingleton<PersistenceManager>.Instance.ActiveGameMode);
            
            transitionDirector.playableAsset = fromSplashClip;
            transitionDirector.Play();
                
            var played = false;
            Wait.UntilThenDo(() => {
                if(transitionDirector.time > 0)
                    played = true;
                return transitionDirector.state == PlayState.Paused && played;
            }, OnMenuStarted);
        }

        public void PickGameMode() {
            RunGameModeSelection();
        }

        /// <summary>
        /// Nothing awaits this async void method, so exceptions are caught and logged here. Mode
        /// objects and ambient sounds stay hidden while the popup is open, and FadeOutSplash runs
        /// only after the popup closes.
        /// </summary>
        async void RunGameModeSelection() {
            try {
                RefreshGameModeObjects(null);
                ambientSoundsGroup.gameObject.SetActive(false);
                SetupUIInput();

                await Popup.Spawn<GameModeSelectPopup>().WaitUntilClosedAsync();
                FadeOutSplash();
            }
            catch(Exception e) {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// Because of ConditionalAttribute, calls to this method are kept only when the
        /// BUILD_SUBMISSION symbol is defined.
        /// </summary>
        [System.Diagnostics.Conditional("BUILD_SUBMISSION")]
        void DisableDebugInSubmission() {
            debugVariable.defaultValue = false;
            debugVariable.Value = false;
        }

        static void SetupUIInput() {
            MonoSingleton<BloodlessInputManager>.Instance.InputActionAsset.actionMaps[1].Disable();
            MonoSingleton<BloodlessInputManager>.Instance.InputActionAsset.actionMaps[2].Enable();
            // The control scheme is refreshed after the action maps have been switched.
            MonoSingleton<BloodlessInputManager>.Instance.RefreshControlScheme();
        }

        void OnMenuStarted() {
            Debug.Log("[MAIN MENU] Menu Started");
            menu.GetComponent<CanvasGroup>().interactable = true;
            optionsFocus.enabled = true;
            optionsFocus.ReselectFirstTarget();
            SetupUIInput();

            var pm = MonoSingleton<PersistenceManager>.Instance;
            // Only Regular mode checks for an unread ending message; a slot index of -1 skips the
            // tutorial.
            if(pm.ActiveGameMode == BloodlessGameMode.Regular) {
                var slotIndex = pm.GetSaveEndingMessage();
                if(slotIndex != -1)
                    PerformEndingTutorial(slotIndex);
            }
        }

        private void RefreshGameModeObjects(BloodlessGameMode? gameMode) {
            foreach(var c in gameModeObjects) {
                // Objects of the matching mode are activated, and the objects of every other mode
                // are deactivated.
                var active = gameMode == c.Key;
                foreach(var g in c.Value)    
                    g.gameObject.SetActive(active);
            }
        }

        private void PerformEndingTutorial(int slotIndex) {
            // Builds one step per tutorial prefab. Each step spawns an instruction popup, places
            // the prefab in its content, and completes when the popup closes, so the popups appear
            // one after another.
            var command = Command.Sequence(endingTutorialContent.Select(c => Command.FromActionWithCallback(callback => {
                var popup = Popup.Spawn<InstructionPopup>(true);
                popup.Closed += callback;
                Instantiate(c, popup.content);
            }))
            .ToArray());
            
            // After the last popup closes, the ending message of that slot is marked as read.
            command.Run(() => {
                MonoSingleton<PersistenceManager>.Instance.MarkSaveEndingRead(slotIndex);
            });
        }

        void RegisterButton(Button bttn, SceneChangeTrigger target) {
            bttn.onClick.AddListener(() => RunExitAnimation(target.Fire));
        }
        
        public void RunExitAnimation(Action callback) {
            // Blocks the menu so that no other button can be pressed while the exit timeline
            // plays.
            menu.GetComponent<CanvasGroup>().interactable = false;
            StartCoroutine(RunExit(callback));
        }

        System.Collections.IEnumerator RunExit(Action callback) {
            transitionDirector.playableAsset = transitionClip;
            transitionDirector.Play();
            // Waits until the director reports Paused, then invokes the callback, for example
            // SceneChangeTrigger.Fire.
            yield return new WaitUntil(() => transitionDirector.state == PlayState.Paused);
            callback();
        }
    }
}
