/*
 * Buff that, while active, adds one StatModifier to the target's stat statId, keyed by the
 * instance. It removes that modifier by the same key on deactivation. An optional effectiveness
 * stat rescales the modifier's value when the buff activates.
 */
using System;
using LanraRen.Common.Interactables;
using JammerTools.Common;
using UnityEngine;
using Object = UnityEngine.Object;

namespace LanraRen.Common.Utils {
    [CreateAssetMenu(menuName = "Common/Buffs/Stats")]
    public class StatBuffAsset : BuffAsset<StatBuffAsset, StatsHolder> {

        public string statId;
        public StatModifier modifier;
        public string effectivenessModifierStat;
        
        protected override BuffInstance<StatBuffAsset, StatsHolder> BuildInstance() {
            return new Instance();
        }
        
        public class Instance : BuffInstance<StatBuffAsset, StatsHolder> {
            protected override void Init() { }

            public override void Activate() {
                var mod = StatModifier();
                target.AddModifier(asset.statId, this, mod);
            }

            public override void Deactivate() {
                target.RemoveModifier(asset.statId, this);
            }

            /// <summary>
            /// The value is fixed at activation, so later changes to the effectiveness stat do not
            /// update it. Example: Add 10 through a stat with Multiply 1.5 becomes Add 15.
            /// WithValue makes a copy, so the asset's modifier is not changed. Without an
            /// effectiveness stat, the asset's own object is used.
            /// </summary>
            StatModifier StatModifier() {
                var mod = asset.modifier;
                
                if (!String.IsNullOrEmpty(asset.effectivenessModifierStat)) {
                    float value = target.GetStat(asset.effectivenessModifierStat).ApplyAsModifiers(asset.modifier.value);
                    mod = mod.WithValue(value);
                }

                return mod;
            }
            
        }
        
    }

}
