/*
 * Swaps which action maps of an InputActionAsset are enabled, selected by index into its
 * actionMaps.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.Blackboards
{
    public class OnConditionSwitchInput : ConditionListenerBase
    {
        public InputActionAsset input;
        /// <summary>
        /// These maps are enabled while the condition holds, and invertedMapIndices does the
        /// opposite. For example, with mapIndices {0} and invertedMapIndices {1}, up enables map 0
        /// and disables map 1, and down reverses that.
        /// </summary>
        public int[] mapIndices;
        public int[] invertedMapIndices;

        protected override void OnIsDown(bool isFirstTime = false)
        {
            foreach (var i in mapIndices)
            {
                input.actionMaps[i].Disable();
            }

            foreach (var i in invertedMapIndices)
            {
                input.actionMaps[i].Enable();
            }
        }

        /// <summary>
        /// An index listed in both arrays ends disabled when up and enabled when down, because the
        /// inverted loop runs second.
        /// </summary>
        protected override void OnIsUp(bool isFirstTime = false)
        {
            foreach (var i in mapIndices)
            {
                input.actionMaps[i].Enable();
            }

            foreach (var i in invertedMapIndices)
            {
                input.actionMaps[i].Disable();
            }
        }
    }
}
