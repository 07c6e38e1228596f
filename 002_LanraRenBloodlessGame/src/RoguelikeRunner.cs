using System;
using JammerTools.Common;
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.BloodlessGame.Roguelike.Encounters;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.UI;
using LanraRen.GameStructure;

using LanraRen.Basics;
using LanraRen.Blackboards;

namespace LanraRen.BloodlessGame
{
    /// <summary>
    /// Owns the progression, challenge and tutorial state of a run. It also drives the results and
    /// resets, and saves progress.
    /// </summary>
    public class RoguelikeRunner
    {
        [Serializable]
        public class SaveData
        {
            public RoguelikeChallengesStatus.State challenges;
            public RoguelikeResult lastResult;
        }

        public RoguelikeResult LastResult { get; private set; }
        public RoguelikeProgressionStatus RoguelikeProgressionStatus { get; private set; }
        public RoguelikeChallengesStatus ChallengesStatus { get; private set; }
        public RoguelikeTutorialRunner TutorialRunner { get; set; }
        public RoguelikeEnemyTable CurrentEnemyTable => configs.defaultEnemyTable;

        private readonly RoguelikeRunnerSettings configs;
        private readonly BloodlessGameStateManager gameState;
        
        public RoguelikeRunner(BloodlessGameStateManager gameState, RoguelikeRunnerSettings configs)
        {
            this.gameState = gameState;
            this.configs = configs;
            
            Init();
        }

        void Init()
        {
            RoguelikeProgressionStatus = new RoguelikeProgressionStatus(configs.roomProgressionSettings);
            ChallengesStatus = new RoguelikeChallengesStatus(configs.challenges);
            TutorialRunner = new RoguelikeTutorialRunner(configs.tutorialSettings);
        }

        public static RoguelikeRunner Instance => MonoSingleton<BloodlessGameStateManager>.Instance.Roguelike;
        
        /// <summary>
        /// The next run's PrepareRun also clears this.
        /// </summary>
        public void OnResultShownInHub()
        {
            // both victory and defeat at this point can be erased,
            // as we did show it, and for victory
            // you need to actively accept the results to start a new run
            LastResult = null; 
        }

        #region Stages
        public void PrepareRun()
        {
            LastResult = null;
            ChallengesStatus.OnRunPrepare();
            RoguelikeProgressionStatus.PrepareRun();
        }
        
        public void GoToNextLevel(Action fadeCallback)
        {
            RoguelikeProgressionStatus.GoToNextRoomScene(fadeCallback);
        }

        public void SkipToRoomBeforeFinalBossMinus(int amount)
        {
            RoguelikeProgressionStatus.SkipToFinalBossMinus(amount);
        }
        #endregion

        #region Results
        /// <summary>
        /// In the tutorial, a death respawns the player instead of ending the run.
        /// </summary>
        public void OnPlayerDead()
        {
            if (TutorialRunner.IsTutorialActive)
            {
                TutorialRunner.Respawn();
                return;
            }
            
            ShowResult(false, OnResultShown);
        }

        public void OnVictory()
        {   
            ShowResult(true, OnResultShown);
        }

        void OnResultShown(RoguelikeResultShownArgs args)
        {
            if (!args.RequestedRestart)
            {
                // After victory or defeat, just go back to the hub
                // While maintaining the progression points
                ResetToHub();
            }
            else
            {
                ResetToNewRun();
            }
        }

        void ShowResult(bool wasVictory, Action<RoguelikeResultShownArgs> callback)
        {
            int floor = RoguelikeProgressionStatus.LastEnteredFloorIndex;
            // This must be computed before ChallengesStatus.OnVictory, because that call raises
            // MaxDefeatedTier and would make AttemptingNewTopChallenge false.
            LastResult = new RoguelikeResult(wasVictory, floor, ChallengesStatus.ActiveChallengeIndex, wasVictory && ChallengesStatus.AttemptingNewTopChallenge);
            
            var resultPopup = Popup.Spawn<RoguelikeResultPopup>();
            resultPopup.Setup(LastResult);
            resultPopup.Closed += callback;

            if (wasVictory)
            {
                // This runs after the popup is set up but before it closes, so the unlock is
                // already there when the save happens on close.
                ChallengesStatus.OnVictory();
            }
        }
        
        /// <summary>
        /// The state reset must come before the save. PrepareRun comes after it, so the new run's
        /// tier effects survive the wipe.
        /// </summary>
        void ResetToNewRun()
        {
            PerformStateReset();
            MonoSingleton<BloodlessGameStateManager>.Instance.PerformPersistenceSave();
            PrepareRun();
            
            RoguelikeProgressionStatus.PathOptionSelection = 0;
            RoguelikeProgressionStatus.DoRetryRespawn();
        }
        #endregion

        public void ResetToHub()
        {
            PerformStateReset();
            // The scene switch comes before the save.
            MonoSingleton<MonoSceneManager>.Instance.SkipToScene(configs.HubScene);
            MonoSingleton<BloodlessGameStateManager>.Instance.PerformPersistenceSave();
        }

        /// <summary>
        /// Clears per-run inventory, economy, wardrobes, upgrades and effects. Challenge unlocks
        /// and LastResult are kept.
        /// </summary>
        void PerformStateReset()
        {
            gameState.InventorySet.Reset();
            gameState.Economy.Reset();
            gameState.SpecialsWardrobe.Reset();
            gameState.TeaWardrobe.Reset();
            gameState.Upgrades.Reset();
            gameState.TrinketWardrobe.Reset();
            gameState.EffectRunner.Reset();
            
            RoguelikeProgressionStatus.Reset();
            
            // As we're 1:1 fresh reseting from challenges, we need to clear here so that
            // no player effects are applied, like clearing flags (one of which might be the defeat tea challenge flag)
            MonoSingleton<BlackboardManager>.Instance.OnProgressLost();
        }

        #region Save
        public void LoadSaveData(SaveData saveData)
        {
            // saveData and its challenges are used as given, and the shown code does not check
            // them for null.
            ChallengesStatus.LoadSaveData(saveData.challenges);
            LastResult = saveData.lastResult;
        }

        public SaveData GetSaveData()
        {
            return new SaveData
            {
                challenges = ChallengesStatus.GetSaveData(),
                lastResult = LastResult,
            };
        }
        #endregion

        #region Tools
        /// <summary>
        /// The point of a room's flow that a room scene started from the editor is in.
        /// </summary>
        public enum State
        {
            BeforeEncounter,
            Encounter,
        }

        /// <summary>
        /// A room whose encounter has not started yet is set up as the first room of the run; one
        /// whose encounter is already running is set up one room further, as the default skip does.
        /// </summary>
        public void SetupForRoomFromEditor(State state)
        {
            SetupForRoomFromEditor(state == State.BeforeEncounter ? 0 : 1);
        }

        /// <summary>
        /// Prepares a run and advances one room, then advances skips more rooms, so with skips = 1
        /// it moves two rooms.
        /// </summary>
        public void SetupForRoomFromEditor(int skips = 1)
        {
            PrepareRun();
            RoguelikeProgressionStatus.MoveStateToNextRoom();
            
            for (int i = 0; i < skips; ++i)
            {
                RoguelikeProgressionStatus.MoveStateToNextRoom();
            }
        }
        #endregion
    }
}
