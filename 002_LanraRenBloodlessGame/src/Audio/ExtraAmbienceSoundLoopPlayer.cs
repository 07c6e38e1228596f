/*
 * Sound loop player whose single event instance is stored in the extraAmbience slot of
 * BloodlessAmbiences. Any player that uses that slot shares the same instance.
 */
using UnityEngine;

namespace LanraRen.BloodlessGame.Audio
{
    public class ExtraAmbienceSoundLoopPlayer : UniqueSoundLoopPlayer
    {
        BloodlessAmbiences ambiencesRef;

        public override FMOD.Studio.EventInstance GlobalEventInstance { 
            get => ambiencesRef.extraAmbience; 
            set => ambiencesRef.extraAmbience = value;
        }

        protected override void OnAwake()
        {
            ambiencesRef = BloodlessAmbiences.Instance;
            base.OnAwake();
        }

        protected override void OnPlay()
        {
            // Runs at the end of every Play call, even when the loop was already playing.
            Debug.Log("Started Playing extra ambience");
        }
    }
}
