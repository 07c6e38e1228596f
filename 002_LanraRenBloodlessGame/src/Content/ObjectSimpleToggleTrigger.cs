using JammerTools.Common;
using UnityEngine;

namespace LanraRen.BloodlessGame.Content
{
    /// <summary>
    /// When triggered, flips the activeSelf state of objectOverride, or of this GameObject when no
    /// override is assigned.
    /// </summary>
    public class ObjectSimpleToggleTrigger : MonoTrigger
    {
        public GameObject objectOverride;
        GameObject target => objectOverride != null ? objectOverride : gameObject;
        
        protected override void OnTriggered()
        {
            target.SetActive(!target.activeSelf);
        }
    }
}
