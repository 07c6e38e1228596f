/*
 * Enemy state for a final attack after defeat. Begin plays the chain effects with delayed defeat
 * particles, starts the farewell-attack behaviour tree with the reversed direction stored as
 * "attack-dir", shows that tree in the debugger and forces an animation evaluation. When the
 * combat action finishes, the state exits to EnemyDefeatedState. Counters fail and shoves are
 * disabled while it runs.
 */
using UnityEngine;

using NPBehave;
using LanraRen.Common;
using LanraRen.BloodlessGame.Combat;
using JammerTools.Common;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    public class FarewellAttackState : EnemyState
    {
        override public bool ShoveDisabled => true;
        override public bool IsCombatState => false; // the combat event would be emitted after this state has ended.

        private NPBehave.Root farewellAttackTree;

        private Vector3 direction;
        private bool isCritical;

        public FarewellAttackState(Vector3 direction, bool isCritical)
        {
            this.direction = direction;
            this.isCritical = isCritical;
        }

        protected override void Begin()
        {
            PerformChainEffects(
                direction,
                isCritical,
                FireDefeatParticles,
                FireDefeatParticles
            );

            farewellAttackTree = Context.Configs.farewellAttack.GenerateBehaviourTree(Context);
            // Stores the direction reversed and cast to 2D, dropping Z; a direction of (1,0,0) is
            // stored as (-1,0).
            farewellAttackTree.Blackboard.Set("attack-dir", -(Vector2)direction);
            farewellAttackTree.Start();
            Context.BTdebugger.BehaviorTree = farewellAttackTree;

            Context.Body.animationPlayer.ForceEvaulate();
        }

        void FireDefeatParticles()
        {
            // Particles spawn after fleeParameters.particleDelay seconds, using the criticality
            // given to the constructor.
            JammerTools.Common.Wait.ForSecondsThenDo(Body.fleeParameters.particleDelay, () => Context.SpawnDisarmParticles(isCritical));
        }
        
        public override void OnCombatActionFinished()
        {
            // Passes the same direction and criticality on to the defeated state.
            ExitTo(new EnemyDefeatedState(direction, isCritical, false));
        }


        public override CounterContext OnCounteredBy(ICountererUnit target, bool isCritical)
        {
            return CounterContext.Fail();
        }

        public EnemyEnduranceHitEventContext OnEnduranceHit(KiAttackHitbox hitter)
        {
            // Returns null: endurance hits in this state produce no hit context.
            return null;
        }
    }
}
