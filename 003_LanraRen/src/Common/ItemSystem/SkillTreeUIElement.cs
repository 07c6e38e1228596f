/*
 * Skill tree element that fires a separate event for the purchase that clears the tree, and lights
 * bar segments according to lock and purchase state.
 */
using LanraRen.Blackboards;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LanraRen.Common.ItemSystem
{
    public class SkillTreeUIElement : ItemUIElementBase<SkillTreeUIElement, SkillTreeEntryNode, SkillTreeUIBase>
    {
        public UnityEvent purchaseRegular;
        public UnityEvent purchaseClear;

        [FormerlySerializedAs("barSegments")] public SelectionEffect[] purchasedBarSegments;
        public SelectionEffect[] unlockBarSegments;

        
        protected override void OnPurchased(int amount)
        {
            // The base class performs the purchase before calling this, so the last entry of a
            // tree, for example the third of three, already sees Cleared as true.
            if (owner.Shop.Cleared)
            {
                purchaseClear.Invoke();
            }
            else
            {
                purchaseRegular.Invoke();
            }
        }

        protected override void OnRefreshVisuals(bool locked, bool hidden, bool soldOut)
        {
            foreach (var barSegment in unlockBarSegments)
            {
                // Unlock segments light when the entry is not locked, and purchased segments light
                // once it is sold out.
                barSegment.SetSelected(!locked);
            }

            foreach (var barSegment in purchasedBarSegments)
            {
                barSegment.SetSelected(soldOut);
            }
        }
    }
}
