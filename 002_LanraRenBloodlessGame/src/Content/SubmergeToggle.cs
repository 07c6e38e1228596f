using DG.Tweening;
using JammerTools.Common;
using LanraRen.BloodlessGame;
using LanraRen.BloodlessGame.Effects;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    public class SubmergeToggle : MonoToggle
    {
        SubmergeToggle[] submerges;

        protected override void Init()
        {
            // Includes this object and every nested SubmergeToggle.
            submerges = GetComponentsInChildren<SubmergeToggle>();
        }

        protected override void Refresh(bool value)
        {
            //disabling object also disables all children, so we have to set the top object active again if we want to make any sense
            foreach (var submerge in submerges)
            {
                // Each one is set directly so a nested toggle comes back on when an ancestor is
                // re-enabled.
                submerge.gameObject.SetActive(value);
            }
         
        }
    }
}
