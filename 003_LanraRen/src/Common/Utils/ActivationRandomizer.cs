/*
 * Shows a random subset of objects on start. It gathers the candidates once, shuffles them, leaves
 * up to howMany of them active and deactivates the rest.
 */
using System;
using System.Linq;
using JammerTools.Common;
using UnityEngine;
using Random = UnityEngine.Random;

namespace LanraRen.Common.Utils {
    public class ActivationRandomizer : MonoBehaviour {

        public enum OptionsMode {
            Children, Manual
        }

        public int howMany = 1;
        public OptionsMode mode;
        public Transform[] manualOptions;
        Transform[] options;
        
        void Start()
        {
            // Candidates are read only here, so objects added later are not included.
            options = GetOptions();
            Randomize();
        }

        void Randomize() {
            int count = 0;
            // Each element gets one random key and is sorted by it, and the first howMany in that
            // order are activated. With 5 options and howMany 2, 2 become active and 3 inactive. A
            // howMany of 0 or less deactivates all of them.
            foreach (var t in options.OrderBy(_ => Random.value)) {
                t.gameObject.SetActive(count < howMany);
                count++;
            }
        }

        Transform[] GetOptions() {
            switch (mode) {
                case OptionsMode.Children:
                    return transform.GetDirectChildren();
                case OptionsMode.Manual:
                    return manualOptions;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
