/*
 * Holds the runtime state of an active buff: a timer, a stack counter and the duration the timer
 * is measured against. The generic subclass binds the instance to its asset, the holder and the
 * holder's T component. It may take its duration through a stat, so the remaining time follows
 * that stat's modifiers. Init must run before RemainingTime or Reset are used, because it creates
 * the timer.
 */
using System;
using JammerTools.Common;
using UnityEngine;

namespace LanraRen.Common.Utils {
    
    public abstract class BuffInstance {

        public int InstanceCounter { get; private set; } = 1;
        
        protected Timer timeActive;
   
        protected abstract float? Duration { get; }
        public abstract Sprite Icon { get; }
        
        public abstract void Deactivate();
        public abstract void Activate();

        /// <summary>
        /// No duration counts as infinity. A duration of 5 with 3.2 seconds elapsed leaves 1.8.
        /// </summary>
        public virtual float RemainingTime => (Duration ?? Mathf.Infinity) - timeActive.ElapsedSeconds;
        public bool IsInfinite => !Duration.HasValue;
        
        public virtual void Reset() {
            timeActive.Restart();
        }

        public bool ShouldShowIcon => Icon != null;

        public void AddInstanceCounter() {
            InstanceCounter++;
        }
        
        ///<returns>true if should remove</returns>
        public bool RemoveInstanceCounter() {
            // Returns true only on reaching exactly 0. After two stacks, the first removal returns
            // false and the second returns true.
            InstanceCounter--;
            if (InstanceCounter == 0) {
                return true;
            }
            return false;
        }

    }

    public abstract class BuffInstance<TAsset, T> : BuffInstance where TAsset : BuffAsset {
        protected T target { get; private set; }
        protected BuffHolder holder { get; private set; }
        protected TAsset asset;
        
        IStat durationMod;
        
        public override Sprite Icon => asset.Icon;
        /// <summary>
        /// Evaluated on every read, so modifier changes on the stat take effect at once. A duration
        /// of 5 through a stat holding a Multiply 2 modifier gives 10.
        /// </summary>
        protected override float? Duration => asset.hasDuration ? (durationMod?.ApplyAsModifiers(asset.duration) ?? asset.duration) : (float?) null;
        
        public void Init(BuffHolder holder, TAsset asset) {
            timeActive = Timer.CreateAndStart(false);
            
            this.asset = asset;
            // Null when the holder has no T component.
            this.target = holder.GetComponent<T>();
            this.holder = holder;
            
            if (this.asset.hasDuration && !String.IsNullOrEmpty(asset.durationModifierStat)) {
                // GetStat throws if the holder's StatsHolder has no stat with that id.
                durationMod = holder.GetComponent<StatsHolder>().GetStat(asset.durationModifierStat);
            }

            Init();
        }

        protected abstract void Init();

    }

}
