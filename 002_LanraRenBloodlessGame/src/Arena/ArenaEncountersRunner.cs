/*
 * Runs one arena fight scene and records its result on the shared arena progress. On awake it
 * saves the tea slot states from the wardrobe. Unless it is in editor debug mode, it hooks every
 * encounter's events and the player's death into the win and loss flow. After the scene starts it
 * runs the first active encounter. A win, a loss or leaving mid-fight while alive each put the
 * saved tea slot states back.
 */
using System.Linq;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.BloodlessGame.PlayerItems;
using LanraRen.Common.UI;
using LanraRen.GameStructure;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Arena
{
    public class ArenaEncountersRunner : SceneComponent
    {
        public UnityEvent started;
        public UnityEvent finishedWave1;
        public UnityEvent finishedWave2;
        public UnityEvent finished;
        ArenaProgress arenaProgress;
        bool debugModeOn;
        bool encounterFinished;
        Encounter[] encounters;
        IngameScene scene;
        PlayerCharacter player;
        (TeaItem item, int copies)[] preBattleTeaStates;
        TeaWardrobe teaWardrobe;
        bool retryTriggered;

        protected override void OnAwake()
        {
            arenaProgress = BloodlessGameStateManager.Instance.ArenaProgress;
            encounters = FindObjectsByType<Encounter>(FindObjectsInactive.Include, FindObjectsSortMode.None); 
            teaWardrobe = BloodlessGameStateManager.Instance.TeaWardrobe;
            // Taken before any encounter runs, so each exit path can restore the slots exactly as
            // they were.
            preBattleTeaStates = teaWardrobe.GetSlotStates();
            // Debug mode is on only in the editor when no fight was selected. Then no events are
            // hooked and scene auto-respawn is left alone, so the scene plays freely.
            debugModeOn = arenaProgress.ActiveFight == null && Application.isEditor;
        }

        void Start()
        {
            scene = MonoScene.GetCurrentAs<IngameScene>();
            player = scene.GetSceneComponent<PlayerCharacter>();
            if (!debugModeOn)
            {
                // Respawning is left to the win and loss handlers below rather than the scene.
                scene.autoRespawn = false;
                player.DeathShown += OnPlayerDead;
                foreach (var encounter in encounters)
                {
                    encounter.EndingComplete += OnAnyEncounterFinished;
                    // The encounter argument is discarded; these only forward to the public
                    // UnityEvents.
                    encounter.CombatStarted += _ => started?.Invoke();
                    encounter.WaveFinished += OnEncounterWaveFinished;
                    encounter.EndingStarted += _ => finished?.Invoke();
                }
            }

            Wait.UntilThenDo(() => scene.SceneStarted, () =>
            {
                // Runs one frame after SceneStarted. First throws InvalidOperationException if no
                // encounter is active and enabled.
                Wait.OneFrameThenDo(() => encounters.First(e => e.isActiveAndEnabled).TryRun());
            });
        }

        void OnDestroy()
        {
            // Revert tea states when changing scenes and encounter isn't finished.
            if (!encounterFinished && player.IsAlive)
            {
                // Leaving the scene mid-fight while alive restores the tea slots, and a cancel is
                // recorded unless OnRetryTriggered was called earlier.
                teaWardrobe.OverrideSlotsState(preBattleTeaStates);
                if (!retryTriggered)
                {
                    arenaProgress.OnArenaFightCanceled();
                }
            }
        }

        public void OnRetryTriggered()
        {
            retryTriggered = true;
        }

        void OnEncounterWaveFinished(int wave)
        {
            // Waves are zero-based: wave 0 raises finishedWave1 and wave 1 raises finishedWave2.
            // Later waves raise nothing.
            if (wave == 0)
            {
                finishedWave1?.Invoke();
            }
            else if (wave == 1)
            {
                finishedWave2.Invoke();
            }
        }

        void OnAnyEncounterFinished(Encounter obj)
        {
            // Set before the transition so OnDestroy skips its restore and a later death is not
            // counted as a loss.
            encounterFinished = true;
            arenaProgress.OnArenaFightBeat();
            BloodlessUtils.DoDefaultFadeoutTransition(() =>
            {
                teaWardrobe.OverrideSlotsState(preBattleTeaStates);
                MonoSceneManager.Instance.RespawnWithoutLoss();
            });
        }

        void OnPlayerDead()
        {
            if (!encounterFinished)
            {
                arenaProgress.OnArenaFightLost();
                BloodlessUtils.DoDefaultFadeoutTransition(() =>
                {
                    teaWardrobe.OverrideSlotsState(preBattleTeaStates);
                    // When the popup closes, the player respawns only if ActiveFight was cleared;
                    // if a fight is still active, nothing happens here.
                    Popup.Spawn<CheckpointPopup>().Closed += () =>
                    {
                        if (arenaProgress.ActiveFight == null)
                        {
                            MonoSceneManager.Instance.RespawnWithoutLoss();
                        }
                    };
                });
            }
        }
    }
}
