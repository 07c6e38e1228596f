/*
 * On trigger, asks the assigned WindSwitcher to transition to the assigned preset asset.
 */
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Effects.Wind
{
    public class WindPresetTrigger : MonoTrigger
    {
        public WindPresetAsset preset;
        public WindSwitcher windSwitcher;

        protected override void OnTriggered()
        {
            windSwitcher.TransitionTo(preset);
        }
    }
}
