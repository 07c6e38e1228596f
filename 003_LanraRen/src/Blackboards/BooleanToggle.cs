/*
 * Flips a BoolVariable each time Fire is called, by reading the blackboard value and writing back
 * its negation.
 */
using UnityEngine;

namespace LanraRen.Blackboards
{
    public class BooleanToggle: MonoBehaviour
    {
        public BoolVariable variable;

        public void Fire()
        {
            variable.Value = !variable.Value;
        }
    }
}
