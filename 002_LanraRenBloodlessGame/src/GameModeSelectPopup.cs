/*
 * A popup whose buttons store the chosen game mode in the PersistenceManager singleton (Regular or
 * Roguelike) and then close it.
 */
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Persistence;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame
{
    public class GameModeSelectPopup : Popup
    {
        public Button mainStoryButton;
        public Button roguelikeButton;

        /// <summary>
        /// Listeners are wired once here, so both buttons must be assigned before the object wakes.
        /// </summary>
        private void Awake()
        {
            mainStoryButton.onClick.AddListener(OnMainStoryClick);
            roguelikeButton.onClick.AddListener(OnRoguelikeClick);
        }

        private void OnMainStoryClick()
        {
            MonoSingleton<PersistenceManager>.Instance.SetGameMode(BloodlessGameMode.Regular);
            Close();
        }

        private void OnRoguelikeClick()
        {
            MonoSingleton<PersistenceManager>.Instance.SetGameMode(BloodlessGameMode.Roguelike);
            Close();
        }
    }
}
