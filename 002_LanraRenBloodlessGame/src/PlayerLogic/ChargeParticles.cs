/*
 * Plays the charging particles when a matching charge starts. When the runner reports a full
 * charge, it fires fullyCharged and swaps to the charged particles; a reset stops both. With
 * anyCommand set, every command matches. The runner is looked up among the parents during Start.
 */
using UnityEngine;
using UnityEngine.Events;
using LanraRen.Basics;
using LanraRen.Basics.Utils;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    public class ChargeParticles : MonoBehaviour
    {
        public bool anyCommand;
        public InputCommand command;
        public ParticleSystem charging;
        public ParticleSystem charged;
        
        public UnityEvent fullyCharged;
        
        private ChargeAttackRunner chargeRunner;

        private TrackedVariable<bool> isFullyCharged;
            
        public void Start()
        {
            chargeRunner = GetComponentInParent<ChargeAttackRunner>();
            chargeRunner.ChargeStarted += OnChargeStart;
            chargeRunner.ChargeReset += OnChargeReset;

            isFullyCharged = new TrackedVariable<bool>(false, OnFullyChargedChanged);
        }

        private void OnChargeReset()
        {
            charging.Stop();
            charged.Stop();
        }

        private void Update()
        {
            // For a specific command, the tracked value is refreshed only during that command's
            // charge. Between charges it keeps its last state, and it drops back to false when the
            // next charge of that command begins.
            if( (chargeRunner.isCharging && chargeRunner.ActiveCharge == command) || anyCommand)
                isFullyCharged.Value = chargeRunner.IsFullyCharged;
        }

        private void OnChargeStart(InputCommand command)
        {
            if (command != this.command && !anyCommand) return;
            
            charging.Play();
        }
        
        private void OnFullyChargedChanged(bool previousValue, bool isCharged)
        {
            if (!isCharged) return;
            
            fullyCharged.Invoke();
            
            charging.Stop();
            charged.Play();
        }
    }
}
