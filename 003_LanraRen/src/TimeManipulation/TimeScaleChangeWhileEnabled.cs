/*
 * Holds a time-scale modifier on TimeManipulationController while enabled: added on Start and
 * every later enable, removed by its id on disable.
 */
using LanraRen.Basics;
using UnityEngine;

namespace LanraRen.TimeManipulation
{
    public class TimeScaleChangeWhileEnabled : MonoBehaviour
    {
        public float multiplier;
        private int id;
        private bool started;

        private void OnEnable()
        {
            // The first OnEnable comes before Start, so the flag leaves that first add to Start.
            if (started)
            {
                BeginMod();
            }
        }

        private void Start()
        {
            started = true;
            BeginMod();
        }

        private void OnDisable()
        {
            StopMod();
        }

        private void StopMod()
        {
            TimeManipulationController.Instance.RemoveModifier(id);
        }

        private void BeginMod()
        {
            id = TimeManipulationController.Instance.AddModifier(multiplier);
        }
    }
}
