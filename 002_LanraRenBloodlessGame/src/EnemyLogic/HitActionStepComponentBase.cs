/*
 * Base for components attached to a hit action step; every hook is an empty or neutral default
 * that subclasses override. Initialize must run first, because it stores the step that subclasses
 * read and then calls Init. LockingStep, RequireStop and the two duration queries let a component
 * report its needs back to the step.
 */
using NPBehave;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic {
    public abstract class HitActionStepComponentBase {

        protected HitActionStepBTNode step { get; private set; }

        public virtual bool LockingStep => false;
        public virtual bool RequireStop => false;

        public virtual float? CalculateDuration()
        {
            return null;
        }

        public virtual float? CalculateDurationOverride() {
            return null;
        }

        public void Initialize(HitActionStepBTNode step) {
            this.step = step;
            Init();
        }


        protected virtual void Init() {
        }

        public virtual void Begin() {
            
        }

        public virtual void Finish() {
            
        }

        public virtual void Update() {
            
        }

        public virtual void Cancel() {
            
        }

        public virtual void Freeze() {
            
        }
    }
}
