/*
 * When triggered, sets the Animator bool parameter named id on target to value.
 */
using UnityEngine;
using JammerTools.Common;

namespace LanraRen.Common.Utils {
    public class AnimatorSetBoolTrigger : MonoTrigger {
        public Animator target;
        public string id;
        public bool value;

        protected override void OnTriggered() {
            target.SetBool(id, value);
        }
    }
}
