using System;
using LanraRen.Basics;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame
{
    /// <summary>
    /// Tracks whether the roguelike tutorial is being played and moves between it and the hub. A
    /// death in the tutorial respawns the player there instead of ending the run.
    /// </summary>
    public class RoguelikeTutorialRunner
    {
        [Serializable]
        public class Settings
        {
            public string tutorialScene;
        }

        private readonly Settings settings;

        public RoguelikeTutorialRunner(Settings settings)
        {
            this.settings = settings;
        }

        public bool IsTutorialActive { get; private set; }

        /// <summary>
        /// Called behind a fade; the tutorial scene's start flow places the player.
        /// </summary>
        public void BeginTutorial()
        {
            IsTutorialActive = true;
            MonoSingleton<MonoSceneManager>.Instance.SkipToScene(settings.tutorialScene);
        }

        /// <summary>
        /// Marks the tutorial active on every start of its scene, also when the scene is started
        /// directly or reloaded.
        /// </summary>
        public void OnTutorialSceneStarted()
        {
            IsTutorialActive = true;
        }

        /// <summary>
        /// Reloads the tutorial scene with the player at the last checkpoint touched in it.
        /// Progress since that checkpoint is lost, as with a normal respawn.
        /// </summary>
        public void Respawn()
        {
            MonoSingleton<MonoSceneManager>.Instance.RespawnToScene(settings.tutorialScene);
        }

        /// <summary>
        /// Leaves the tutorial for the hub. What the tutorial gave the player is reset; completed
        /// tutorial quests are kept.
        /// </summary>
        public void CancelTutorial()
        {
            Debug.Log("Roguelike tutorial cancelled");
            LeaveTutorial();
        }

        public void FinishTutorial()
        {
            Debug.Log("Roguelike tutorial finished");
            LeaveTutorial();
        }

        private void LeaveTutorial()
        {
            IsTutorialActive = false;
            RoguelikeRunner.Instance.ResetToHub();
        }
    }
}
