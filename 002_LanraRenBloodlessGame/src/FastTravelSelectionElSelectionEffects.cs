/*
 * Selection effect on each fast travel entry: when the entry becomes selected, it makes that entry
 * the target of its owning popup. Before Init, owner is null and the call is skipped.
 */
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame
{
    public class FastTravelSelectionElSelectionEffects : SelectionEffect
    {
        private FastTravelSelectionEl el;

        protected override void OnAwake()
        {
            el = GetComponent<FastTravelSelectionEl>();
        }

        protected override void OnApply(bool selected)
        {
            if (selected)
                el.owner?.SetTarget(el);
        }
    }
}
