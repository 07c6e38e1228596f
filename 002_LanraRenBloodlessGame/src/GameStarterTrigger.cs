/*
 * Starts play from the main menu according to the configured Mode: a new game, a chosen slot, the
 * latest slot, or a roguelike run. OnTriggered may first ask for a difficulty. The chain then runs
 * the menu exit animation, a fade-in of the overlay, and finally StartGame, which sets the active
 * slot and either loads it or spawns a starting scene. Every path starts a session before loading
 * or spawning.
 */
using System;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.Common;
using LanraRen.Common.Session;
using LanraRen.Common.UI;
using LanraRen.GameStructure;
using LanraRen.BloodlessGame.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class GameStarterTrigger : MonoTrigger
    {
        public enum Mode
        {
            NewGame,
            Load,
            Continue,
            Roguelike,
        }

        public Mode mode;
        /// <summary>
        /// This is the slot used by Load, and by the difficulty step that creates a save in it. The
        /// other modes pick their slot from the PersistenceManager.
        /// </summary>
        public int slotIndex;

        // REFS
        public BoolVariable debugEnabledVar;
        public BoolVariable demoFlowEnabledVar;
        private PersistenceManager persistenceManager;
        private BoolVariable roguelikeUpdateDisabledVar;

        protected override void OnAwake()
        {
            base.OnAwake();
            persistenceManager = MonoSingleton<PersistenceManager>.Instance;
            // A global flag looked up by the key "roguelike-disabled". While it is true, the
            // difficulty prompt is skipped.
            roguelikeUpdateDisabledVar = MonoSingleton<BloodlessGlobalVarRefs>.Instance.GetVar<BoolVariable>("roguelike-disabled");
        }

        protected override void OnTriggered()
        {
            // Difficulty is asked only for Load on an empty slot, in Regular mode, with the flag
            // off. The popup's choice creates the save before the exit animation starts. Example:
            // Load on empty slot 2 in Regular mode runs CreateNewSaveSlot(2, difficulty), then
            // ExitAndStartGame.
            if (mode == Mode.Load && !roguelikeUpdateDisabledVar.Value && !persistenceManager.GetSaveSlotInfo(slotIndex).hasSave )
            {
               
                if (persistenceManager.ActiveGameMode == BloodlessGameMode.Regular)
                {
                    ChooseDifficulty(ExitAndStartGame);
                    return;
                }
            }
               
            ExitAndStartGame();
        }

        private void ExitAndStartGame()
        {
            MonoScene.GetCurrentAs<MainMenuScene>().RunExitAnimation(StartTransition);
        }

        private void StartTransition()
        {
            // StartGame runs as the FadeShow completion callback, after the overlay has been
            // shown.
            FadeOutOverlay.Instance.FadeShow(StartGame);
        }

        private void StartGame()
        {
            var persistance = persistenceManager;

            switch (mode)
            {
                case Mode.NewGame:
                    // NewGame never checks for an existing save. It switches to the next slot and
                    // spawns the default scene.
                    persistance.SetActiveSaveSlotIndex(persistance.GetNextSaveSlot());
                    NewGame();
                    break;
                case Mode.Load:
                    persistance.SetActiveSaveSlotIndex(slotIndex);
                    LoadCurrentSlot();
                    break;
                case Mode.Continue:
                    // Continue then behaves like Load, including the fallback for an empty slot.
                    persistance.SetActiveSaveSlotIndex(persistance.GetLatestSaveSlot());
                    LoadCurrentSlot();
                    break;
                case Mode.Roguelike:
                    NewGameRoguelike();
                    break;
            }
        }

        private void LoadCurrentSlot()
        {
            if (!persistenceManager.GetSaveSlotInfo(persistenceManager.activeSaveSlotIndex).hasSave)
            {
                // For an empty slot, the fallback order is: roguelike mode, then demo flow, then
                // the debug prompt, then the default new game.
                if (persistenceManager.ActiveGameMode == BloodlessGameMode.Roguelike)
                    NewGameRoguelike();
                else if (CheckDemoFlowEnabled())
                    NewGameWithIntroSkip();
                else if (CheckDebugEnabled())
                    NewGameDebugFlow();
                else
                    NewGame();

                return;
            }

            // With a save present, the session starts before the state manager loads and the scene
            // manager respawns.
            MonoSingleton<SessionManager>.Instance.StartSession();
            MonoSingleton<BloodlessGameStateManager>.Instance.PerformLoad();
            MonoSingleton<MonoSceneManager>.Instance.Respawn();
        }

        private void NewGameRoguelike()
        {
            MonoSingleton<SessionManager>.Instance.StartSession();
            MonoSingleton<MonoSceneManager>.Instance.SpawnAt(MonoSingleton<BloodlessGameStateManager>.Instance.RoguelikeStartingScene);
        }

        private void NewGameDebugFlow()
        {
            // Confirming starts in the debug starting scene. Cancelling runs the normal new game.
            MonoSingleton<PopupManager>.Instance.SpawnPopup<GenericConfirmationPopup>().Setup(
                "[DEBUG] - Skip Intro?",
                "Confirm to Skip Intro or cancel to run it normally",
                skipped =>
                {
                    if (skipped)
                        NewGameWithIntroSkip();
                    else
                        NewGame();
                });
        }

        private void NewGame()
        {
            MonoSingleton<SessionManager>.Instance.StartSession();
            MonoSingleton<MonoSceneManager>.Instance.SpawnAt(MonoSingleton<BloodlessGameStateManager>.Instance.DefaultStartingScene);
        }

        private static void NewGameWithIntroSkip()
        {
            MonoSingleton<SessionManager>.Instance.StartSession();
            MonoSingleton<MonoSceneManager>.Instance.SpawnAt(MonoSingleton<BloodlessGameStateManager>.Instance.DebugStartingScene);
        }
        
        private void ChooseDifficulty(Action callback)
        {
            // The callback runs only once a difficulty button is clicked, and the slot it creates
            // is this trigger's slotIndex.
            Popup.Spawn<DifficultySettingSelectPopup>().Choose(difficulty =>
            {
                MonoSingleton<PersistenceManager>.Instance.CreateNewSaveSlot(slotIndex, difficulty);
                callback.Invoke();
            });
        }

        private bool CheckDebugEnabled()
        {
            // This reads defaultValue, not Value as the roguelike flag does. An unassigned
            // reference counts as disabled.
            return debugEnabledVar != null && debugEnabledVar.defaultValue;
        }

        private bool CheckDemoFlowEnabled()
        {
            return demoFlowEnabledVar != null && demoFlowEnabledVar.defaultValue;
        }
    }
}
