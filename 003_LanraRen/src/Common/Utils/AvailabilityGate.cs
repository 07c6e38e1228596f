/*
 * Defers callbacks until the gate is open, meaning it has started and holds no disables. Callbacks
 * queued while it is closed run together when it opens, and later ones run at once. Because this
 * is a struct it must be used in place; a copy keeps its own counters and queue.
 */
using System;
using UnityEngine;

namespace LanraRen.Common.Utils {
    public struct AvailabilityGate {
        bool started;
        int disables;

        Action callbacks;

        bool _available;
        bool Available {
            get => _available;
            // Acts only on a change of value. Opening runs the queue and replaces it with an empty
            // delegate; closing leaves any queued callbacks waiting.
            set {
                if (_available == value) {
                    return;
                }

                _available = value;
                
                if (value) {
                    callbacks?.Invoke();
                    callbacks = () => { };
                }
            }
        }

        public void FireWhenAvailable(Action callback) {
            if (!Available) {
                callbacks += callback;
            } else {
                callback();
            }
        }
        
        public void OnStarted() {
            started = true;
            RefreshAvailable();
            // Runs any queued callbacks only when available; while disables are held they stay
            // queued until becoming available.
            if (Available) {
                callbacks?.Invoke();
                callbacks = () => { };
            }
        }

        /// <summary>
        /// Disables nest: two AddDisable calls need two RemoveDisable calls before the gate can
        /// open.
        /// </summary>
        public void AddDisable() {
            disables++;
            RefreshAvailable();
            Debug.Log($"Disable Added");
        }

        public void RemoveDisable() {
            disables--;
            RefreshAvailable();
            Debug.Log($"Disable Removed");
        }

        void RefreshAvailable() {
            // Example: after OnStarted with one disable held, Available is false. RemoveDisable
            // brings the count to 0 and opens the gate.
            Available = started && disables == 0;
        }


    }
}
