/*
 * Extension that calls Init with the same object on every behaviour in the sequence, in
 * enumeration order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.Common.Utils {
    public static class BehaviourUtils {
        public static void InitBehaviours<T>(this IEnumerable<IBehaviour<T>> behaviours, T obj) {
            foreach (var behaviour in behaviours) {
                behaviour.Init(obj);
            }
        }
    }
}
