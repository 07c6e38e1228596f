/*
 * Draws the roguelike challenge tier bar from a RoguelikeChallengesStatus and places checkmark
 * instances on tier slots. Build sizes and fills the bar, offsetting the active index by one, and
 * then adds the checkmarks. SetValue forwards a new position to the bar.
 */
using System.Linq;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame
{
    public class RoguelikeChallengeBar : MonoBehaviour
    {
        public DiscreteBar bar;
        public GameObject checkmarkPrefab;



        public void Build(RoguelikeChallengesStatus challengesStatus)
        {
            bar.Build(challengesStatus.ActiveChallengeIndex + 1, challengesStatus.TiersCount,
                challengesStatus.AvailableTiersCount - 1);
            
            // Passes MaxDefeatedTier + 1 as the last slot index to mark.
            ApplyCheckmarks(challengesStatus.MaxDefeatedTier + 1);
        }

        private void ApplyCheckmarks(int upTo)
        {
            Debug.Log($"Applying checkmarks up to {upTo}");
            // The bar transform's first child is placed in front of the bar elements, so slot 0
            // comes before the first element.
            var slotObjects = bar.Elements.Select(e => e.gameObject).Prepend(bar.transform.GetChild(0).gameObject);
            var index = 0;
            foreach (var item in slotObjects)
            {
                // The check is inclusive: with upTo = 2, slots 0, 1 and 2 each get a checkmark,
                // and the loop stops at slot 3.
                if (index > upTo)
                    return;
                var check = Instantiate(checkmarkPrefab, item.transform);
                Debug.Log($"Spawned checkmark at index {index}", check);
                index++;
            }
        }

        public void SetValue(int index) => bar.SetValue(index);
    }
}
