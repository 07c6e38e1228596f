/*
 * Defines buffs as assets. The base class holds the shared settings and the factory. The generic
 * subclass builds a typed instance and hands it the holder and itself, cast to TAsset. That cast
 * works when the subclass names itself as TAsset, as StatBuffAsset does.
 */
using UnityEngine;

namespace LanraRen.Common.Utils {
    public abstract class BuffAsset : ScriptableObject {
        public string durationModifierStat;
        public Sprite Icon;
        
        public bool hasDuration = true;
        /// <summary>
        /// Used only when hasDuration is true; otherwise instances never expire.
        /// </summary>
        public float duration = 5f;

        public abstract BuffInstance GenerateInstance(BuffHolder buffHolder);
    }

    public abstract class BuffAsset<TAsset, TTarget> : BuffAsset where TAsset : BuffAsset<TAsset, TTarget> {
        
        protected abstract BuffInstance<TAsset, TTarget> BuildInstance();
        
        public override BuffInstance GenerateInstance(BuffHolder buffHolder) {
            var inst = BuildInstance();
            inst.Init(buffHolder, (TAsset) this);
            return inst;
        }
        
    }
}
