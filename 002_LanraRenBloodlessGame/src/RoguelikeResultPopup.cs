/*
 * Shows the end-of-run result of a roguelike attempt. Setup fills the localized title, floor text
 * and optional trial text, plays victory or defeat music, and shows stat gains from
 * PlayerUpgrades. The quick-restart input, subscribed in Awake, lets a defeated player close the
 * popup with a restart request. OnClose unsubscribes it and raises Closed with the shared
 * arguments. RestartEnabled reads the result stored by Setup, so Setup should run before that
 * input can fire.
 */
using System;
using LanraRen.BloodlessGame.Audio;
using LanraRen.BloodlessGame.Input;
using LanraRen.BloodlessGame.Status;
using LanraRen.Common.UI;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeResultPopup : Popup
    {
        public TextMeshProUGUI resultLabelText;
        public TextMeshProUGUI floorText;
        public TextMeshProUGUI trialText;

        public TextMeshProUGUI healthStatLabel;
        public TextMeshProUGUI staminaStatLabel;
        public TextMeshProUGUI petalsStatLabel;

        public LocalizedString titleVictory;
        public LocalizedString titleDefeat;
        public LocalizedString floorTextContent;
        public LocalizedString trialTextContent;

        public MusicEventEmitter victoryMusic;
        public MusicEventEmitter defeatMusic;

        public InputInstructionPanel inputInstructionPanel;
        public InputActionReference QuickRestartInput;

        private RoguelikeResult result;
        /// <summary>
        /// One arguments object is handed to Closed. Only OnQuickRestart changes it, so any other
        /// way of closing reports its initial value.
        /// </summary>
        private RoguelikeResultShownArgs closeArguments = new(false);

        public bool RestartEnabled => !result.WasVictory;

        public event Action<RoguelikeResultShownArgs> Closed;

        private void Awake()
        {
            QuickRestartInput.action.performed += OnQuickRestart;
        }

        protected override void OnClose()
        {
            // Unsubscribing before Closed is raised stops later presses from reaching
            // OnQuickRestart once the popup is closing.
            QuickRestartInput.action.performed -= OnQuickRestart;
            Closed?.Invoke(closeArguments);
        }

        private void OnQuickRestart(InputAction.CallbackContext obj)
        {
            if (RestartEnabled)
            {
                // The flag is set before Close so that OnClose passes the restart request to
                // Closed listeners.
                closeArguments.RequestedRestart = true;
                Close();
            }
        }

        public void Setup(RoguelikeResult result)
        {
            this.result = result;

            resultLabelText.text = (result.WasVictory ? titleVictory : titleDefeat).GetLocalizedString();
            floorText.text = floorTextContent.GetLocalizedString(result.Floor.ToString());

            if (result.ChallengeLevel == RoguelikeChallengesStatus.NoChallengesTier)
            {
                trialText.gameObject.SetActive(false);
            }
            else
            {
                trialText.gameObject.SetActive(true);
                // The displayed trial is one above ChallengeLevel, so a level of 2 shows as 3.
                trialText.text = trialTextContent.GetLocalizedString((result.ChallengeLevel + 1).ToString());
            }

            if (result.WasVictory)
            {
                victoryMusic.Play();
            }
            else
            {
                defeatMusic.Play();
            }

            var stats = PlayerUpgrades.Instance;
            // The 0 format prints no decimals, so 3 increases render as +3.
            healthStatLabel.text = $"+{stats.HealthIncreases:0}";
            staminaStatLabel.text = $"+{stats.StaminaIncreases:0}";
            petalsStatLabel.text = $"+{stats.ManaIncreases:0}";

            // The retry hint appears only on defeat, matching RestartEnabled.
            inputInstructionPanel.SetEntryVisible("retry", !result.WasVictory);
        }
    }
}
