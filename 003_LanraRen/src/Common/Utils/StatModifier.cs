/*
 * Stats with ordered modifiers. StatsHolder maps ids to StatVariables and forwards modifier
 * changes to them. Each StatVariable keeps its modifiers in a table keyed by the caller's object.
 * On every change it re-sorts them by priority and folds them over its base value. The sorted list
 * is also used to run any other number through the same chain.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.Common.Utils {
    
    [Serializable] 
    public class StatModifier {
        /// <summary>
        /// Override ignores the incoming value, so it discards the effect of any modifiers sorted
        /// before it.
        /// </summary>
        public enum Mode { Add = 0, Multiply = 1, Override = 2 }

        public Mode mode;
        public float value;
        public int priority;

        public float ApplyTo(float v) {

            switch (mode) {

                case Mode.Add:
                    return v + value;

                case Mode.Multiply:
                    return v * value;

                case Mode.Override:
                    return value;
                
                default:
                    // An undefined mode value throws.
                    throw new IndexOutOfRangeException();
            }
        }

        /// <summary>
        /// Returns a new object with the same mode and priority, leaving the original unchanged.
        /// </summary>
        public StatModifier WithValue(float value) {
            return new StatModifier() {
                mode = this.mode,
                priority = this.priority,
                value = value
            };
        }

        public static StatModifier Additive(float value, int priority = 0) {
            return new StatModifier() {
                mode = Mode.Add,
                priority = priority,
                value = value
            };
        }

        public static StatModifier Multiplicative(float value, int priority = 0) {
            return new StatModifier() {
                mode = Mode.Multiply,
                priority = priority,
                value = value
            };
        }
        
    }

    public class StatsHolder : MonoBehaviour {

        public IStat this[string id] => GetStat(id);
        
        Dictionary<string, StatVariable> vars = new Dictionary<string, StatVariable>();
        
        public IStat GetStat(string id) {
            // Throws KeyNotFoundException for an id that was not made with CreateStat.
            return vars[id];
        }

        public void AddModifier(string statId, object modifierId, StatModifier modifier) {
            vars[statId].AddModifier(modifierId, modifier);
        }
        
        public void AddModifier(string statId, object modifierId, StatModifier modifier, float duration) {
            vars[statId].AddModifier(modifierId, modifier);
            
            // Removal is by key, so it drops whatever modifier holds modifierId when the wait
            // ends.
            StartCoroutine(Wait.Coroutine(duration, () => {
                vars[statId].RemoveModifier(modifierId);
            }));
        }

        public void RemoveModifier(string statId, object modifierId) {
            vars[statId].RemoveModifier(modifierId);
        }

        public IStat CreateStat(string id, float baseValue) {
            var stat = new StatVariable(baseValue);
            // Throws on a duplicate id.
            vars.Add(id, stat);
            return stat;
        }

        /// <summary>
        /// Clears modifiers only; base values stay.
        /// </summary>
        public void ResetAll() {
            foreach (var var in vars.Values) {
                var.Reset();
            }
        }
    }

    public class StatVariable : IStat {
        float baseValue;
        List<StatModifier> modifiersCache = new List<StatModifier>();
        Dictionary<object, StatModifier> modifierTable = new Dictionary<object, StatModifier>();

        public StatVariable(float baseValue) {
            this.baseValue = baseValue;
            // Sets Value to baseValue before any modifier is added.
            Refresh();
        }
        
        public float Value { get; private set; }
        public event Action Refreshed;

        public void AddModifier(object key, StatModifier modifier) {
            
            // The same key replaces its earlier modifier.
            modifierTable[key] = modifier;
            Refresh();
        }

        public void Reset() {
            modifierTable.Clear();
            Refresh();
        }

        /// <summary>
        /// Applies the cached chain to v instead of baseValue; BuffInstance uses it to scale a
        /// duration.
        /// </summary>
        public float ApplyAsModifiers(float v) {
            foreach (var modifier in modifiersCache) {
                v = modifier.ApplyTo(v);
            }
            return v;
        }
        
        public void RemoveModifier(object key) {
            modifierTable.Remove(key);
            Refresh();
        }
        
        
        void Refresh() {
            // Sorted by ascending priority. Example: base 10 with Add 5 at priority 0 and Multiply
            // 2 at priority 1 gives (10 + 5) * 2 = 30, while swapped priorities give 10 * 2 + 5 =
            // 25. Equal priorities keep the order the table yields them.
            modifiersCache = modifierTable.Values.OrderBy(m => m.priority).ToList();
            Value = baseValue;
            foreach (var modifier in modifiersCache) {
                Value = modifier.ApplyTo(Value);
            }
            // Raised after every add, remove or reset.
            Refreshed?.Invoke();
        }
        
    }
    
}
