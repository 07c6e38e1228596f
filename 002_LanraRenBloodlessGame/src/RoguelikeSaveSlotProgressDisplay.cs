/*
 * Shows a save slot's roguelike progress as two localized texts: the regular run as 1 of 1 and the
 * defeated challenges out of challengeMax, hidden until started.
 */
using LanraRen.BloodlessGame.Persistence;
using TMPro;
using UnityEngine;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame {
    public class RoguelikeSaveSlotProgressDisplay : MonoBehaviour {
        public int challengeMax = 6;
        public TextMeshProUGUI textRegular;
        public TextMeshProUGUI textChallenge;

        public LocalizedString textRegularRun;
        public LocalizedString textChallenges;

        public void Refresh(BloodlessSaveSlotInfo slotInfo) {
            // Started means at least -1. For example, 2 shows a challenge progress of 3 of 6.
            var hasStarted = slotInfo.roguelikeData.maxDefeatedChallenge >= -1;
            gameObject.SetActive(hasStarted);

            var regularRunProgress = hasStarted ? 1 : 0;
            var challengeProgress = slotInfo.roguelikeData.maxDefeatedChallenge + 1;
            
            textRegular.text = textRegularRun.GetLocalizedString(regularRunProgress, 1);
            textChallenge.text = textChallenges.GetLocalizedString(challengeProgress, challengeMax);
        }
    }
}
