/*
 * Keeps one active instance per buff asset and expires instances by time. Adding an asset that is
 * already present restarts its timer and raises its stack counter instead of creating another
 * instance. Removal either drops the buff outright or only once its counter reaches zero.
 * BuffsChanged is raised when the set of active buffs changes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace LanraRen.Common.Utils {
    
    public class BuffHolder : MonoBehaviour {

        public event Action BuffsChanged;
        
        Dictionary<BuffAsset, BuffInstance> activeBuffs = new Dictionary<BuffAsset, BuffInstance>();

        public IEnumerable<BuffInstance> AllBuffs => activeBuffs.Values;
        
        public void AddBuff(BuffAsset buff) {
            // Stacking does not call Activate again or raise BuffsChanged.
            if (activeBuffs.ContainsKey(buff)) {
                activeBuffs[buff].Reset();
                activeBuffs[buff].AddInstanceCounter();
            } else {
                activeBuffs[buff] = buff.GenerateInstance(this);
                activeBuffs[buff].Activate();
                BuffsChanged?.Invoke();
            }
        }

        public void RemoveBuff(BuffAsset buff, bool removeByInstance = false) {
            RemoveBuff(buff, true, removeByInstance);
        }

        void RemoveBuff(BuffAsset buff, bool fireEvent, bool checkInstanceCounter) {
            if (!activeBuffs.ContainsKey(buff)) {
                return;
            }
            // With the counter check, a buff added twice needs two removals; without it, one call
            // removes it.
            if (!checkInstanceCounter || activeBuffs[buff].RemoveInstanceCounter()) {
                activeBuffs[buff].Deactivate();
                activeBuffs.Remove(buff);

                BuffsChanged?.Invoke();
            }
        }
        
        void Update() {
            // Copied to an array before removal so the dictionary is not changed while it is
            // enumerated. Infinite buffs never reach 0.
            var toRemove = activeBuffs.Where(b => b.Value.RemainingTime <= 0).ToArray();
            foreach (var pair in toRemove) {
                // Resolves to the public overload with removeByInstance false, so an expired buff
                // is removed whatever its stack count.
                RemoveBuff(pair.Key, false);   
            }
            if (toRemove.Any()) {
                BuffsChanged?.Invoke();
            }
        }
        
    }
}
