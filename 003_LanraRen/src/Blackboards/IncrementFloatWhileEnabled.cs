/*
 * Adds amount to a FloatVariable while enabled and subtracts it when disabled, so several such
 * components sum. For example, two at 0.5 contribute 1.0 together.
 */
using UnityEngine;

namespace LanraRen.Blackboards
{
    public class IncrementFloatWhileEnabled : MonoBehaviour
    {
        public FloatVariable variable;
        public float amount;
        private void OnEnable()
        {
            variable.Value += amount;
        }

        private void OnDisable()
        {
            variable.Value -= amount;
        }
    }
}
