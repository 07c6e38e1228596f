/*
 * Runs one test of one blackboard variable, using a check object whose type matches the variable,
 * with an optional inversion.
 */
using LanraRen.Basics.Utils;
using UnityEngine;

namespace LanraRen.Blackboards
{
    [System.Serializable]
    public class Condition
    {
        public bool invert;
        public BlackboardVariable targetVariable;
        [SerializeReference]
        public StatusCheckBase check;

        /// <summary>
        /// Replaces check when it is missing or differs from targetVariable.CheckType, and returns
        /// true only then. For example, retargeting from a BoolVariable to a FlagVariable discards
        /// the old check's settings.
        /// </summary>
        public bool Refresh()
        {
            if (targetVariable != null && (check == null || targetVariable.CheckType != check.GetType()))
            {
                check = targetVariable.GenerateCheck();
                return true;
            }

            return false;
        }

        public bool PerformCheck()
        {
            // XOR with invert flips the result. Both targetVariable and check must be set.
            return check.PerformOn(targetVariable) ^ invert;
        }

        
    }
}
