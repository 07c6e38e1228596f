/*
 * Sound loop player whose single event instance lives in the rainAmbience slot of
 * BloodlessAmbiences. Its OnPlay adds nothing to the base play logic.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Audio
{
    public class RainSoundLoopPlayer : UniqueSoundLoopPlayer
    {
        BloodlessAmbiences ambiencesRef;

        public override FMOD.Studio.EventInstance GlobalEventInstance { 
            get => ambiencesRef.rainAmbience; 
            set => ambiencesRef.rainAmbience = value;
        }

        protected override void OnAwake()
        {
            ambiencesRef = BloodlessAmbiences.Instance;
            base.OnAwake();
        }

        protected override void OnPlay()
        {
        }
    }
}
