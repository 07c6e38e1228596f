/*
 * A gameplay scene that prepares the player on entry and handles death and leaving. When no game
 * mode is set, initialization builds a mock mode and session. Early start applies the active
 * roguelike room's behaviours. Start hooks the player's death events, wakes shared managers,
 * places the player at the stored checkpoint unless a portal entrance is set, and holds controls
 * until the fade overlay hides. Respawn and return-to-title both run inside the default fade-out
 * transition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.Common;
using LanraRen.Common.Session;
using LanraRen.Common.ItemSystem;
using LanraRen.Common.Utils;
using LanraRen.GameStructure;
using LanraRen.BloodlessGame.Notifications;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.BloodlessGame.Roguelike;
using LanraRen.BloodlessGame.Roguelike.RoomProgression;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.UI;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    public class IngameScene : GameStructure.MonoScene
    {
        // INITIALIZATION
        [SerializeReference] public List<ISceneRefSet> sceneRefSets;

        // SETTINGS
        public bool isRoguelike;
        public bool autoRespawn = true;
        /// <summary>
        /// If set, this is fired on respawn instead of the roguelike or checkpoint respawn.
        /// </summary>
        [SerializeReference] public ITrigger respawnOverride;

        // STATE
        private PlayerCharacter player;
        public bool SceneStarted { get; private set; }

        // INITIALIZE
        protected override void OnInitialize()
        {
            if (MonoSingleton<PersistenceManager>.Instance.ActiveGameMode == null)
            {
                SetupMockStateForDebug();
            }
        }

        private void SetupMockStateForDebug()
        {
            MonoSingleton<PersistenceManager>.Instance
                .SetGameMode(isRoguelike ? BloodlessGameMode.Roguelike : BloodlessGameMode.Regular);

            MonoSingleton<SessionManager>.Instance.StartSession();

            // If the scene contains a roguelike room flow, the runner state is set from its
            // encounter: BeforeEncounter when the encounter is missing or inactive, otherwise
            // Encounter.
            var obj = FindObjectOfType<RoguelikeRoomFlow>();
            if (obj != null)
            {
                if (obj.encounter == null || !obj.encounter.gameObject.activeSelf)
                {
                    RoguelikeRunner.Instance.SetupForRoomFromEditor(RoguelikeRunner.State.BeforeEncounter);
                }
                else
                {
                    RoguelikeRunner.Instance.SetupForRoomFromEditor(RoguelikeRunner.State.Encounter);
                }
            }
        }

        protected override void OnEarlyStart()
        {
            if (isRoguelike)
            {
                // Runs the behaviours of the runner's active room against this scene. This happens
                // only for roguelike scenes.
                var setup = new RoomBehavioursSetup(RoguelikeRunner.Instance.RoguelikeProgressionStatus.ActiveRoom, this);
                setup.Run();
            }
        }

        // SETUP
        private void Start()
        {
            player = GetSceneComponent<PlayerCharacter>();
            // Died is forwarded through PlayerDefeated, while DeathShown drives the automatic
            // respawn.
            player.Died += () => OnPlayerDead();
            player.DeathShown += OnPlayerDeathShown;
            PingSingletons();
            MonoSingleton<BloodlessGameStateManager>.Instance.MapProgress.OnSceneVisited();
Debug.LogFormat("Scene.Start called");
            // SPAWN PLAYER
            ICheckpoint checkpoint = MonoSingleton<MonoSceneManager>.Instance.CheckpointInstance;
            string entranceTag = MonoSingleton<MonoSceneManager>.Instance.PortalEntrance;

            // The checkpoint places the player only when no portal entrance tag is set. With a
            // tag, the player is not moved here and nothing is logged.
            if (checkpoint != null && string.IsNullOrEmpty(entranceTag))
            {
                checkpoint.SpawnPlayer(player.gameObject);
                Debug.Log($"IngameScene - Set player position to {player.transform.position}");
            }
            else
            {
                if (string.IsNullOrEmpty(entranceTag))
                    Debug.Log($"IngameScene - Did NOT set player position because checkpoint missing");
            }

            // TRANSITIONS
            if (FadeOutOverlay.Instance.IsShown)
            {
                // Controls stay disabled until OnFadeoutOver, and the fade hide waits one frame
                // first. If the overlay is not shown, controls are left alone and SceneStarted
                // stays false.
                player.AddDisableControlCondition();
                Wait.OneFrameThenDo(() =>
                {
                    FadeOutOverlay.Instance.FadeHide(OnFadeoutOver);
                });
            }
        }

        private void PingSingletons()
        {
            MonoSingleton<NotificationManager>.PingInstance();
            MonoSingleton<PopupManager>.PingInstance();
            MonoSingleton<FocusManager>.PingInstance();
            MonoSingleton<CombatManager>.PingInstance();
            MonoSingleton<ApplicationCallbacksManager>.PingInstance();
        }

        private void OnFadeoutOver()
        {
            player.RemoveDisableControlCondition();
            SceneStarted = true;
        }

        private void OnPlayerDeathShown()
        {
            if (autoRespawn) RunRespawn();
        }

        public void RunRespawn()
        {
            // The chosen action runs as the fade-out callback: the override trigger first, then
            // roguelike death handling, otherwise the checkpoint respawn.
            BloodlessUtils.DoDefaultFadeoutTransition(() =>
            {
                if (respawnOverride != null) respawnOverride.Fire();
                else if (MonoSingleton<BloodlessGameStateManager>.Instance.IsRoguelike)
                    MonoSingleton<BloodlessGameStateManager>.Instance.Roguelike.OnPlayerDead();
                else
                    MonoSingleton<MonoSceneManager>.Instance.Respawn();
            });
        }

        public void GoToTitle()
        {
            BloodlessUtils.DoDefaultFadeoutTransition(() =>
            {
                MonoSingleton<MonoSceneManager>.Instance.GoToTitle();
            });
        }

        // CHECKERS
        private void OnPlayerDead()
        {
            PlayerDefeated?.Invoke();
        }

        public event Action PlayerDefeated;

        /// <summary>
        /// Returns the first set of type T, or default (null for reference types) when none
        /// matches.
        /// </summary>
        public T GetSceneRefs<T>() where T : ISceneRefSet
        {
            return sceneRefSets.OfType<T>().FirstOrDefault();
        }
    }
}
