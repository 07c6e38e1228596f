/*
 * Exposes game actions to Yarn Spinner dialogue scripts. Each [YarnCommand] method is a command a
 * script can call, and each [YarnFunction] method returns a value a script can test. Methods
 * returning IEnumerator run as coroutines, so the dialogue waits until they finish; the void and
 * "_free" variants return at once. Most blocking commands follow one pattern: start an operation
 * with a callback that sets a local flag, then yield a WaitUntil on that flag. Scene changes are
 * not made directly. Instead, a one-shot handler is added to DialogueManager.ChatFinished so the
 * switch happens once the conversation ends.
 */
using System.Collections;
using DG.Tweening;
using FMODUnity;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Audio;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.Shops;
using LanraRen.BloodlessGame.UI;
using LanraRen.Blackboards;
using LanraRen.Common.Dialogue;
using LanraRen.Common.IdTriggers;
using LanraRen.Common.UI;
using LanraRen.GameStructure;
using UnityEngine;
using Yarn.Unity;

namespace LanraRen.BloodlessGame.Content
{
    public static class BloodlessDialogueCommands
    {
        private const string NinjaWarpAnimation = "smokebomb";
        /// <summary>
        /// Trigger id registered on the warping character's IdTriggerContext while NinjaWarp runs,
        /// so a "flee-smokebomb" raised during the warp is forwarded as the caller's warpTrigger.
        /// </summary>
        private const string SmokebombIdTrigger = "flee-smokebomb";
        private const string NinjaIdleAnimation = "idle";

        /// <summary>
        /// Fired on the character's IdTriggerContext after it has been moved to its end position.
        /// </summary>
        private const string warpInEvent = "warp-in";

        /// <summary>
        /// set_rain looks up the dialogue object registered under this id and switches its toggle.
        /// </summary>
        public const string RAIN_TOGGLE_ID = "rain_toggle";

        #region Free

        /// <summary>
        /// Shows a story picture popup and blocks the dialogue until the player closes it. When the
        /// global bool "roguelike-disabled" is true, the coroutine ends at once and nothing is
        /// shown.
        /// </summary>
        [YarnCommand("show-interstitial")]
        public static IEnumerator ShowInterstitial(string id)
        {
            if (!MonoSingleton<BloodlessGlobalVarRefs>.Instance.GetVar<BoolVariable>("roguelike-disabled").Value)
            {
                var closed = false;

                var popup = Popup.Spawn<StoryPicturePopup>();
                // The Closed handler is attached before Show, so the flag polled each frame below
                // is set when the popup closes.
                popup.Closed += () => { closed = true; };
                popup.Show(id);

                yield return new WaitUntil(() => closed);
            }
        }
        
        /// <summary>
        /// Plays the smoke bomb animation on the named character, moves it to endPosition, returns
        /// it to idle and fires the warp-in trigger. When warpTrigger is given, a "flee-smokebomb"
        /// trigger raised during the warp is forwarded as warpTrigger on the same context.
        /// </summary>
        [YarnCommand("ninja_warp")]
        public static IEnumerator NinjaWarp(string character, string endPosition, string warpTrigger = null)
        {
            var c = MonoSingleton<DialogueManager>.Instance.GetCharacter(character);

            var context = default(IdTriggerContext);
            // Reads context when called, so it sees the component assigned below.
            void FireWarpTrigger() => context.FireTrigger(warpTrigger);
            if (!string.IsNullOrEmpty(warpTrigger))
            {
                // Only registered when a trigger name is given; otherwise context stays null and
                // the Remove at the end is skipped.
                context = c.GetComponent<IdTriggerContext>();
                context.Register(SmokebombIdTrigger, FireWarpTrigger);
            }
            // The warp happens only after the animation coroutine returns, plus a 0.05 s pause.
            yield return DialogueManager.Animate(character, NinjaWarpAnimation, "-stay");
            yield return new WaitForSeconds(0.05f);

            DialogueManager.WarpCharacter(character, endPosition, "");

            c.ResetToIdle();
            // Fired whether or not warpTrigger was given.
            c.GetComponent<IdTriggerContext>().FireTrigger(warpInEvent);

            if (context != null)
            {
                // Unregisters the forwarder, so a later "flee-smokebomb" on this character no
                // longer fires warpTrigger.
                context.Remove(SmokebombIdTrigger, FireWarpTrigger);
            }
        }

        /// <summary>
        /// Starts NinjaWarp on the DialogueManager and returns immediately, so the dialogue
        /// continues while the warp plays.
        /// </summary>
        [YarnCommand("ninja_warp_free")]
        public static void NinjaWarp_Free(string character, string endPosition, string warpTrigger = null)
        {
            MonoSingleton<DialogueManager>.Instance.StartCoroutine(NinjaWarp(character, endPosition, warpTrigger));
        }

        /// <summary>
        /// Opens the gate registered as a dialogue object under target and waits for its completion
        /// callback. A missing object, or one without a Gate component, logs an error and ends the
        /// command. An already open gate ends it at once without calling Open.
        /// </summary>
        [YarnCommand("open_gate")]
        public static IEnumerator OpenGate(string target)
        {
            var obj = MonoSingleton<DialogueManager>.Instance.GetDialogueObject(target);
            if (!obj)
            {
                Debug.LogError($"Can't find Dialogue Object '{target}'");
                yield break;
            }

            var gate = obj.gameObject.GetComponent<Gate>();
            if (!gate)
            {
                Debug.LogError($"Dialogue Object '{target}' is not a gate");
                yield break;
            }

            if (gate.IsOpen) yield break;

            var finished = false;
            gate.Open(false, () => finished = true);
            yield return new WaitUntil(() => finished);
        }

        /// <summary>
        /// Mirror of OpenGate: it waits for Close to report completion and returns at once if the
        /// gate is already closed.
        /// </summary>
        [YarnCommand("close_gate")]
        public static IEnumerator CloseGate(string target)
        {
            var obj = MonoSingleton<DialogueManager>.Instance.GetDialogueObject(target);
            if (!obj)
            {
                Debug.LogError($"Can't find Dialogue Object '{target}'");
                yield break;
            }

            var gate = obj.gameObject.GetComponent<Gate>();
            if (!gate)
            {
                Debug.LogError($"Dialogue Object '{target}' is not a gate");
                yield break;
            }

            if (!gate.IsOpen) yield break;

            var finished = false;
            gate.Close(false, () => finished = true);
            yield return new WaitUntil(() => finished);
        }

        [YarnCommand("set_fmod_param")]
        public static void SetFMODParam(string param, float value)
        {
            // Sets a global FMOD Studio parameter by name, so it affects every event that uses
            // that parameter.
            RuntimeManager.StudioSystem.setParameterByName(param, value);
        }

        [YarnCommand("play_extra_ambience")]
        public static void EnableExtraAmbience(string fmodEventId = null)
        {
            // fmodEventId stays null when the script omits it; Play decides what that means.
            MonoScene.Current.GetSceneComponent<ExtraAmbienceSoundLoopPlayer>().Play(fmodEventId);
        }

        [YarnCommand("stop_extra_ambience")]
        public static void DisableExtraAmbience()
        {
            MonoScene.Current.GetSceneComponent<ExtraAmbienceSoundLoopPlayer>().FadeOut();
        }
        
        /// <summary>
        /// fadeOut defaults to true; passing false stops the ambience loop without a fade.
        /// </summary>
        [YarnCommand("stop_ambience")]
        public static void DisableAmbience(bool fadeOut = true)
        {
            if(fadeOut)
                MonoScene.Current.GetSceneComponent<AmbienceSoundLoopPlayer>().FadeOut();
            else
                MonoScene.Current.GetSceneComponent<AmbienceSoundLoopPlayer>().Stop();
        }

        [YarnCommand("play_music")]
        public static void PlayMusic(string id)
        {
            MonoSingleton<MusicManager>.Instance.PlayMusic(id);
        }

        [YarnCommand("stop_music")]
        public static void StopMusic()
        {
            MonoSingleton<MusicManager>.Instance.StopMusic();
        }
        
        [YarnCommand("set_rain")]
        public static void SetRainActive(bool value)
        {
            MonoSingleton<DialogueManager>
                .Instance.GetDialogueObject(RAIN_TOGGLE_ID)
                .SetToggle(value);
        }

        [YarnCommand("set_player_floor")]
        public static void SetPlayerFloor(int target)
        {
            // Goes through the scene's PlayerCharacter to its stairs walker to place the player on
            // floor target.
            MonoScene.Current.GetSceneComponent<PlayerCharacter>().body.stairsWalker.SetFloor(target);
        }

        [YarnCommand("become_tokichiro")]
        public static void SetPlayerToTokichiro(bool value = true)
        {
            // True applies the TokichiroPreset from the global references; false passes null
            // instead.
            MonoScene.Current.GetSceneComponent<PlayerCharacter>().impl.ApplyOverridePreset(value ? MonoSingleton<BloodlessGlobalVarRefs>.Instance.TokichiroPreset : null);
        }

        #region Transitions

        /// <summary>
        /// A time of 0 or less passes a null override, so the overlay uses its own duration. This
        /// command and fade_out_free return without waiting for the fade.
        /// </summary>
        [YarnCommand("fade_in_free")]
        public static void FadeInFree(float time = 0.0f)
        {
            MonoSingleton<FadeOutOverlay>.Instance.FadeHide(timeOverride: time > 0.0f ? time : null);
        }
        
        [YarnCommand("fade_out_free")]
        public static void FadeOutFree(float time = 0.0f)
        {
            // The dialog box is closed before the screen darkens, as in the other fade-out
            // commands.
            DialogueManager.CloseDialogBox();
            MonoSingleton<FadeOutOverlay>.Instance.FadeShow(timeOverride: time > 0.0f ? time : null);
        }

        /// <summary>
        /// Waits for any running overlay transition first, so a new fade never starts
        /// mid-transition. It then hides the overlay and blocks until FadeHide reports completion.
        /// </summary>
        [YarnCommand("fade_in")]
        public static IEnumerator FadeIn(float time = 0.0f)
        {
            yield return FadeOutWait();
            var finished = false;
            MonoSingleton<FadeOutOverlay>.Instance.FadeHide(() => finished = true, time > 0.0f ? time : null);
            yield return new WaitUntil(() => finished);
        }

        [YarnCommand("fade_out")]
        public static IEnumerator FadeOut(float time = 0.0f)
        {
            yield return FadeOutWait();
            DialogueManager.CloseDialogBox();
            var finished = false;
            MonoSingleton<FadeOutOverlay>.Instance.FadeShow(() => finished = true, time > 0.0f ? time : null);
            yield return new WaitUntil(() => finished);
        }

        /// <summary>
        /// Shows the overlay with zero duration. The empty callback means the command waits only
        /// for a previous transition, not for this one.
        /// </summary>
        [YarnCommand("fade_out_instant")]
        public static IEnumerator FadeOutInstant()
        {
            yield return FadeOutWait();
            DialogueManager.CloseDialogBox();
            MonoSingleton<FadeOutOverlay>.Instance.FadeShow(() => { }, 0.0f);
        }

        /// <summary>
        /// Same as fade_out_instant but hides the overlay; it still closes the dialog box.
        /// </summary>
        [YarnCommand("fade_in_instant")]
        public static IEnumerator FadeInInstant()
        {
            yield return FadeOutWait();
            DialogueManager.CloseDialogBox();
            MonoSingleton<FadeOutOverlay>.Instance.FadeHide(() => { }, 0.0f);
        }

        /// <summary>
        /// Blocks while the overlay reports IsInTransition and returns in the same frame when no
        /// transition is running. The fade commands above yield it first.
        /// </summary>
        [YarnCommand("fade_wait")]
        public static IEnumerator FadeOutWait()
        {
            var overlay = MonoSingleton<FadeOutOverlay>.Instance;
            if (overlay.IsInTransition)
            {
                yield return new WaitUntil(() => !overlay.IsInTransition);
            }
        }

        #endregion

        /// <summary>
        /// Looks up the shop by id in BloodlessEconomy, passes its preset cast to ShopAsset to a
        /// new ShopPopup, and blocks the dialogue until the popup is closed.
        /// </summary>
        [YarnCommand("open_shop")]
        public static IEnumerator OpenShop(string id)
        {
            var finished = false;
            var popup = Popup.Spawn<ShopPopup>();
            var shopPreset = BloodlessEconomy.Instance.GetShop(id).Preset as LanraRen.Common.ItemSystem.ShopAsset;
            popup.Setup(shopPreset);
            popup.Closed += () => finished = true;
            yield return new WaitUntil(() => finished);
        }

        [YarnCommand("show_mannen")]
        public static void ShowMannen()
        {
            // show_mannen and hide_mannen only raise or lower the global "show-mannen" flag.
            MonoSingleton<BloodlessGlobalVarRefs>.Instance.GetVar<FlagVariable>("show-mannen").Raise();
        }

        [YarnCommand("hide_mannen")]
        public static void HideMannen()
        {
            MonoSingleton<BloodlessGlobalVarRefs>.Instance.GetVar<FlagVariable>("show-mannen").Lower();
        }

        [YarnCommand("trigger_quest_advance")]
        public static void TriggerStepAdvance(string questId, string questStepId)
        {
            MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner.TriggerStepAdvance(questId, questStepId);
        }

        /// <summary>
        /// Spends the active scene's unlock price from the Mannen wallet, then unlocks fast travel
        /// for that scene. Affordability is not tested here; fast_travel_local_unlock_possible
        /// tests the same price with CanSpend.
        /// </summary>
        [YarnCommand("fast_travel_perform_unlock_local")]
        public static void FastTravelPerformUnlock()
        {
            var progress = MonoSingleton<BloodlessGameStateManager>.Instance;
            var ft = progress.MapProgress.fastTravel;
            progress.Economy.MannenWallet.Spend(ft.GetSceneInfo(ft.ActiveSceneId).UnlockPrice);
            progress.MapProgress.fastTravel.UnlockFor(ft.ActiveSceneId);
        }

        /// <summary>
        /// Opens the fast travel selection popup and waits for it to close. The result is written
        /// to the Yarn bool $fast_travel_accepted. When a scene was chosen, the portal entrance is
        /// set to "fast_travel" and the exit to that scene is deferred until the current chat
        /// finishes.
        /// </summary>
        [YarnCommand("fast_travel_popup_open")]
        public static IEnumerator FastTravelOpenPopup()
        {
            // The popup is spawned enabled, without the one-frame hidden start.
            var popup = Popup.Spawn<FastTravelSelectionPopup>(true);

            var popupOpen = true;
            var chosenScene = default(FastTravelSceneInfo);
            popup.Closed += () =>
            {
                popupOpen = false;
                // The choice is read inside the Closed handler, at the moment the popup closes.
                chosenScene = popup.ChosenScene;
            };

            yield return new WaitUntil(() => !popupOpen);

            MonoSingleton<DialogueManager>.Instance.SetBoolVariable("$fast_travel_accepted",
                chosenScene != null);

            if (chosenScene != null)
            {
                // Declared before it is assigned so the lambda can unsubscribe itself, which makes
                // the scene change run on the first ChatFinished only.
                System.Action changeScene = null;
                changeScene = () =>
                {
                    MonoSingleton<DialogueManager>.Instance.ChatFinished -= changeScene;
                    MonoSingleton<MonoSceneManager>.Instance.ExitToByPortal(chosenScene.SceneId);
                };
                MonoSingleton<MonoSceneManager>.Instance.PortalEntrance = "fast_travel";
                MonoSingleton<DialogueManager>.Instance.ChatFinished += changeScene;
            }
        }

        /// <summary>
        /// Sets the portal entrance now, fades the overlay in if it isn't already shown and waits
        /// for that, then defers the portal exit to ChatFinished. The handler removes itself after
        /// one call.
        /// </summary>
        [YarnCommand("trigger_scene_change")]
        public static IEnumerator ChangeScene(string targetScene, string targetEntrance)
        {
            System.Action changeScene = null;
            changeScene = () =>
            {
                MonoSingleton<DialogueManager>.Instance.ChatFinished -= changeScene;
                MonoSingleton<MonoSceneManager>.Instance.ExitToByPortal(targetScene);
            };
            MonoSingleton<MonoSceneManager>.Instance.PortalEntrance = targetEntrance;
            if (!MonoSingleton<FadeOutOverlay>.Instance.IsShown)
            {
                var finished = false;
                MonoSingleton<FadeOutOverlay>.Instance.FadeShow(() => finished = true, null, true);
                yield return new WaitUntil(() => finished);
            }

            MonoSingleton<DialogueManager>.Instance.ChatFinished += changeScene;
        }

        /// <summary>
        /// Same flow as trigger_scene_change but returns to the title screen, with no portal
        /// entrance set.
        /// </summary>
        [YarnCommand("trigger_title_screen")]
        public static IEnumerator GoToTitle()
        {
            System.Action changeScene = null;
            changeScene = () =>
            {
                MonoSingleton<DialogueManager>.Instance.ChatFinished -= changeScene;
                MonoSingleton<MonoSceneManager>.Instance.GoToTitle();
            };
            if (!MonoSingleton<FadeOutOverlay>.Instance.IsShown)
            {
                var finished = false;
                MonoSingleton<FadeOutOverlay>.Instance.FadeShow(() => finished = true, null, true);
                yield return new WaitUntil(() => finished);
            }
            MonoSingleton<DialogueManager>.Instance.ChatFinished += changeScene;
        }

        /// <summary>
        /// Blocks until the UI Submit or Cancel action is performed. Whichever fires first removes
        /// the callback from both actions, so nothing stays attached after the command ends.
        /// </summary>
        [YarnCommand("wait_for_input")]
        public static IEnumerator WaitForInput()
        {
            var performed = false;
            var evtSubmit = MonoSingleton<BloodlessInputManager>.Instance.Input.UI.Submit;
            var evtCancel = MonoSingleton<BloodlessInputManager>.Instance.Input.UI.Cancel;

            void Callback(UnityEngine.InputSystem.InputAction.CallbackContext obj)
            {
                performed = true;
                evtSubmit.performed -= Callback;
                evtCancel.performed -= Callback;
            }

            evtSubmit.performed += Callback;
            evtCancel.performed += Callback;
            yield return new WaitUntil(() => performed);
        }

        #endregion
        
        #region Functions

        [YarnFunction("rogue_challenge_level")]
        public static int GetRogueActiveChallengeLevel()
        {
            // Returns the index of the active roguelike challenge from RoguelikeRunner.
            return RoguelikeRunner.Instance.ChallengesStatus.ActiveChallengeIndex;
        }
        
        [YarnFunction("rogue_max_defeated_challenge_level")]
        public static int GetRogueMaxDefeatChallengeLevel()
        {
            return RoguelikeRunner.Instance.ChallengesStatus.MaxDefeatedTier;
        }

        /// <summary>
        /// The quest functions pass straight through to QuestRunner, so a script can branch on
        /// quest and step state by id.
        /// </summary>
        [YarnFunction("quest_complete")]
        public static bool IsQuestComplete(string questId)
        {
            return MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner.IsQuestComplete(questId);
        }

        [YarnFunction("quest_active")]
        public static bool IsQuestActive(string questId)
        {
            return MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner.IsQuestActive(questId);
        }

        [YarnFunction("quest_step_complete")]
        public static bool IsQuestStepComplete(string questId, string questStepId)
        {
            return MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner.IsQuestStepComplete(questId,
                questStepId);
        }

        [YarnFunction("quest_step_active")]
        public static bool IsQuestStepActive(string questId, string questStepId)
        {
            return MonoSingleton<BloodlessGameStateManager>.Instance.QuestRunner.IsQuestStepActive(questId, questStepId);
        }

        /// <summary>
        /// Asks whether fast travel is unlocked for the scene reported by ActiveSceneId.
        /// </summary>
        [YarnFunction("fast_travel_local_unlocked")]
        public static bool FasTravelUnlocked()
        {
            return MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.fastTravel
                .IsActiveSceneUnlocked();
        }

        [YarnFunction("fast_travel_has_target")]
        public static bool FastTravelHasTarget()
        {
            return MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.fastTravel.HasTarget;
        }

        /// <summary>
        /// Cost and possible read the same UnlockPrice of the active scene that
        /// fast_travel_perform_unlock_local spends, so a script can check affordability before
        /// unlocking.
        /// </summary>
        [YarnFunction("fast_travel_local_unlock_cost")]
        public static int FasTravelLocalUnlockCost()
        {
            var ft = MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.fastTravel;
            return ft.GetSceneInfo(ft.ActiveSceneId).UnlockPrice;
        }

        [YarnFunction("fast_travel_local_unlock_possible")]
        public static bool FasTravelLocalUnlockPossible()
        {
            var ft = MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.fastTravel;
            return MonoSingleton<BloodlessGameStateManager>.Instance.Economy.MannenWallet.CanSpend(ft
                .GetSceneInfo(ft.ActiveSceneId).UnlockPrice);
        }

        #endregion
    }
}
