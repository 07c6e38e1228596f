/*
 * Popup for picking the active roguelike challenge tier with a spinner. Spinner index 0 is the "no
 * challenges" entry, and index n maps to challenge index n - 1 in both directions. Every change
 * updates the status, the bar and the description panel. Accepting through the method or the
 * confirm input records an accepted Result. Closing without accepting resets the tier, and
 * OnResult always receives a result.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using LanraRen.Common.UI;
using LanraRen.BloodlessGame.UI;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeChallengesPopup : Popup
    {
        public Action<Result> OnResult;
        
        public GenericDescriptionPanel DescriptionPanel;
        public LabelListSpinnerElement spinner;
        public LocalizedString levelTextString;
        public LocalizedString noChallengesString;

        public RoguelikeChallengeBar bar;
        
        public InputActionReference ConfirmAction;
        
        private RoguelikeChallengesStatus challengesStatus;
        private Result result;
        
        public class Result
        {
            public bool Accepted;

            public static Result Cancel => new Result {Accepted = false};
        }
        
        private void Awake()
        {
            challengesStatus = RoguelikeRunner.Instance.ChallengesStatus;
            if (challengesStatus.MaxAvailableTier >= 0)
                spinner.labels = Enumerable.Range(0, challengesStatus.MaxAvailableTier + 1)
                    .Select(i => levelTextString.GetLocalizedString(i + 1))
                    .Prepend(noChallengesString.GetLocalizedString()).ToArray();
            else
                spinner.labels = new[] {noChallengesString.GetLocalizedString()};

            
            // Shifted by one because spinner slot 0 stands for no challenge.
            spinner.Set(challengesStatus.ActiveChallengeIndex + 1);
            spinner.onChangedIndex.AddListener(OnChangedIndex);

            bar.Build(challengesStatus);
            
            Refresh();
            // Subscribed here and removed in OnClose, so the confirm input only acts while the
            // popup is open.
            ConfirmAction.action.performed += OnConfirmInput;
        }


        private void OnChangedIndex(int index)
        {
            // The bar receives the raw spinner index, matching the one-step offset Build uses for
            // the active index.
            challengesStatus.TrySetActiveChallengeIndex(index - 1);
            bar.SetValue(index);
            Refresh();
            
        }

        public void Refresh()
        {
            // With no active challenge, the panel falls back to the base challenge asset.
            var topActiveChallenge = challengesStatus.TopActiveChallenge;
            if (topActiveChallenge != null)
            {
                DescriptionPanel.Show(topActiveChallenge);
            }
            else
                DescriptionPanel.Show(challengesStatus.BaseChallengeAsset);
        }


        private void OnConfirmInput(InputAction.CallbackContext obj)
        {
            Accept();
        }

        public void Accept()
        {
            result = new Result { Accepted = true };
            Close();
        }

        protected override void OnClose()
        {
            // result is set only by Accept, so any other close resets the tier to NoChallengesTier
            // before reporting.
            if(result == null)
                ResetTier();
            
            // Listeners receive Result.Cancel instead of null when the popup was not accepted.
            OnResult?.Invoke(result ?? Result.Cancel);
            ConfirmAction.action.performed -= OnConfirmInput;
        }

        private void ResetTier() => challengesStatus.TrySetActiveChallengeIndex(RoguelikeChallengesStatus.NoChallengesTier);
    }
}
