/*
 * MonoBehaviour face of an enemy: it builds an EnemyImpl from Configs and the required EnemyBody,
 * then forwards Unity lifecycle calls and public commands to it. It also implements the counter
 * and dialogue-mover interfaces for the impl. Impl's Defeated is re-raised here with this
 * component as the argument, so listeners receive the Enemy. The properties and calls read impl
 * directly, so they depend on Awake having run.
 */
using System;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.Encounters;
using LanraRen.Common.Dialogue;
using UnityEngine;

namespace LanraRen.BloodlessGame.EnemyLogic
{
    [RequireComponent(typeof(EnemyBody))]
    public class Enemy : MonoBehaviour, ICounterableUnit, IDialogueMover
    {
        public EnemyConfig Configs;
        private EnemyImpl impl;

        public event EnemyCallback Defeated;
        public bool WasDefeated => impl.WasDefeated;
        public int StanceIndex => impl.StanceIndex;
        public int HitsTaken => impl.HitsTaken;
        public EnemyImpl Impl => impl;

        public void Defeat()
        {
            impl.Defeat();
        }

        public void OnSpawnedByEncounter(Encounter encounter)
        {
            impl.OnSpawnedByEncounter(encounter);
        }

        public void OnSpawnedByAmbush()
        {
            impl.OnSpawnedByAmbush();
        }

        public void LockToPlayerGlobally()
        {
            impl.LockToPlayerGlobally();
        }

        public void MoveTo(Vector3 target, Action<bool> callback = null, float? speed = null, bool flip = false, string animation = null)
        {
            impl.MoveTo(target, callback, speed, flip, animation);
        }

        public EnemyEnduranceHitEventContext OnEnduranceHit(KiAttackHitbox hitter)
        {
            return impl.OnEnduranceHit(hitter);
        }

        private void Awake()
        {
            impl = new EnemyImpl(this, Configs, GetComponent<EnemyBody>());

            // Hooked before Setup, so any Defeated raised from this point on reaches this
            // component's listeners.
            impl.Defeated += TriggerDefeated;
            impl.Setup();
        }

        private void Start()
        {
            // Start runs after this object's Awake, so Setup has always finished before Init.
            impl.Init();
        }

        private void Update()
        {
            impl.Update();
        }

        private void OnDestroy()
        {
            impl.OnDestroy();
        }

        CounterContext ICounterableUnit.OnCounterHitBy(ICountererUnit target, bool isCriticalFrame)
        {
            return impl.OnCounteredBy(target, isCriticalFrame);
        }

        void ICounterableUnit.OnHit(ICountererUnit target)
        {
            impl.OnHit(target);
        }

        private void TriggerDefeated()
        {
            // With no subscribers the invoke is skipped.
            Defeated?.Invoke(this);
        }

        Transform ICounterableUnit.Transform => transform;

        bool ICounterableUnit.AttacksDisabled => Impl.AttackHitboxesDisabled;
        bool ICounterableUnit.IsProjectile => false;

        /// <summary>
        /// Null-conditional, so reading it before Awake gives an empty string instead of an
        /// exception.
        /// </summary>
        public string _currentStateDebug => impl?.CurrentStateDebugName ?? "";

        bool IDialogueMover.IsMoving => impl.IsDoingDialogueMove;

        void IDialogueMover.WarpTo(Vector3 position, bool applyZ)
        {
            // The z coordinate is warped on its own, before the planar warp, and only when applyZ
            // is set.
            if (applyZ)
            {
                impl.Body.agent.WarpZ(position.z);
            }
            
            impl.Body.agent.Warp(position);
        }

        void IDialogueMover.LookAtDirection(Vector3 direction)
        {
            impl.Body.seeker.SetLookDirection(direction);
            impl.UpdateFlip();
        }

        public void SetEncounter(Encounter encounter)
        {
            impl.SetEncounter(encounter);
        }

        Vector3 ICounterableUnit.GetDirectionTo(Vector3 target)
        {
            // The Vector2 velocity is returned as a Vector3 with z 0. Neither result is
            // normalised: moving at (2, 0) returns (2, 0, 0) whatever the target.
            var velocity = impl.Body.rb.velocity;

            if (velocity != Vector2.zero)
            {
                return velocity;
            }
            
            return target - transform.position;
        }

        EnemyImpl ICounterableUnit.FindEnemy()
        {
            return impl;
        }
    }
}
