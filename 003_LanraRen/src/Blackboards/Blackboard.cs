/*
 * A string-keyed bag of values that can copy all its entries into another blackboard, overwriting
 * any keys they share.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.Blackboards
{
    [Serializable]
    public class Blackboard : Dictionary<string, object>
    {
        public void AddTo(Blackboard other)
        {
            foreach (var kvp in this)
            {
                other[kvp.Key] = kvp.Value;
            }
        }
    }
}
