/*
 * Drives a charge sound on the FMOD emitter. A matching ChargeStarted plays it, and reaching full
 * charge sets the emitter's first parameter to 1 on the event instance. A matching ChargeReleased
 * or any ChargeReset stops it. Full charge is copied each frame into a tracked value, but only
 * while the runner's active charge is this component's type.
 */
using UnityEngine;
using FMODUnity;
using LanraRen.Basics;
using LanraRen.Basics.Utils;

namespace LanraRen.BloodlessGame.PlayerLogic
{
    [RequireComponent(typeof(StudioEventEmitter))]
    public class ChargeSfx : MonoBehaviour 
    {
        public InputCommand type;
        public StudioEventEmitter soundEvent;
        public StudioParameterTrigger paramTrigger;

        private ChargeAttackRunner chargeRunner;
        private TrackedVariable<bool> isFullyCharged;

        public void Start()
        {
            chargeRunner = GetComponentInParent<ChargeAttackRunner>();
            chargeRunner.ChargeStarted += OnChargeStart;
            chargeRunner.ChargeReset += OnChargeReset;
            chargeRunner.ChargeReleased += OnChargeRelease;
            isFullyCharged = new TrackedVariable<bool>(false, OnFullyCharged);
        }

        private void Update()
        {
            if (chargeRunner.isCharging && chargeRunner.ActiveCharge == type)
                isFullyCharged.Value = chargeRunner.IsFullyCharged;
        }

        private void OnChargeReset()
        {
            // Stops regardless of type, because ChargeReset carries no command.
            soundEvent.Stop();
        }

        private void OnChargeRelease(InputCommand command)
        {
            if(command == type)
                soundEvent.Stop();
        }

        /// <summary>
        /// Acts only on a change to true. It reads and logs the playback state and the parameter
        /// before and after setting it. Params must hold at least one entry, or the indexing
        /// throws.
        /// </summary>
        void OnFullyCharged(bool previousValue, bool newValue)
        {
            if (!newValue) return;

            FMOD.Studio.PLAYBACK_STATE playbackState;
            soundEvent.EventInstance.getPlaybackState(out playbackState);
            Debug.Log($" State: {playbackState}");

            soundEvent.EventInstance.setParameterByName(soundEvent.Params[0].Name, 1f);
            
            soundEvent.EventInstance.getParameterByName(soundEvent.Params[0].Name, out var value);
            soundEvent.EventInstance.getPlaybackState(out playbackState);
            Debug.Log($"{soundEvent.Params[0].Name}: {value} \n State: {playbackState}");
        }

        private void OnChargeStart(InputCommand command)
        {
            if (command == type)
            {
                soundEvent.Play();
                Debug.Log($"{soundEvent.Params[0].Name}: {soundEvent.Params[0].Value}");
            }
        }
    }
}
