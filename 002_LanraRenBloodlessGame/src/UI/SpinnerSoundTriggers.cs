/*
 * Plays a move sound when the parent spinner steps in either direction, and a failure sound when a
 * step is refused.
 */
using FMODUnity;
using UnityEngine;

namespace LanraRen.BloodlessGame.UI
{
    public class SpinnerSoundTriggers : MonoBehaviour
    {
        public StudioEventEmitter moveSfx;
        public StudioEventEmitter moveFailSfx;
        
        
        private GenericSpinnerElement spinner;

        private void Awake()
        {
            spinner = GetComponentInParent<GenericSpinnerElement>();

            spinner.onNext.AddListener(moveSfx.Play);
            spinner.onPrevious.AddListener(moveSfx.Play);
            spinner.onFail.AddListener(moveFailSfx.Play);
        }
    }
}
