using FMOD.Studio;
using FMODUnity;
using LanraRen.GameStructure;
using UnityEngine;

namespace LanraRen.BloodlessGame.Audio
{
    /// This class is used to play a sound loop that cannot be played more than one at a time
    public abstract class UniqueSoundLoopPlayer : SceneComponent
    {
        public bool autoPlay = true;
        [SerializeField, EventRef] string masterAmbienceEvent;

        public abstract EventInstance GlobalEventInstance { get; set; }

        protected abstract void OnPlay();

        protected override void OnAwake()
        {
        }

        void Start()
        {
            if(autoPlay)
                Play();
        }

        public void Play(string eventOverride = null)
        {
            if (!string.IsNullOrWhiteSpace(eventOverride))
            {
                // An override replaces the serialized event for good, so later Play calls use it
                // too.
                masterAmbienceEvent = eventOverride;
            }

            // The flag is true when the handle is invalid, meaning no instance exists yet and one
            // must be created.
            var (creationSuccess, description) = Check(GlobalEventInstance);
            if (creationSuccess)
            {
                // the instance wasn't properly create, we just create one ourselves
                StartEvent();
            }
            else
            {
                // If the path cannot be read, no event is started, yet OnPlay still runs.
                if (description.getPath(out var path) == FMOD.RESULT.OK)
                {
                    // different event playing, stop the other one
                    if (path != masterAmbienceEvent)
                    {
                        GlobalEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
                        StartEvent();
                    }
                    else
                    {
                        // the event is already created, but is it playing?
                        if (!IsPlaying())
                        {
                            GlobalEventInstance.start();
                        }
                        // else do nothing, we're already playing!
                    }
                }
            }

            OnPlay();
        }

        public void Stop()
        {
            GlobalEventInstance.stop(STOP_MODE.IMMEDIATE);
        }

        public void FadeOut()
        {
            GlobalEventInstance.stop(STOP_MODE.ALLOWFADEOUT);
        }

        void StartEvent()
        {
            GlobalEventInstance = RuntimeManager.CreateInstance(masterAmbienceEvent);
            GlobalEventInstance.start();
        }

        (bool, EventDescription) Check(EventInstance eventInstance)
        {
            var res = eventInstance.getDescription(out var eventDescription);

            // Only ERR_INVALID_HANDLE counts as missing; any other error falls into the path
            // comparison branch.
            var success = res == FMOD.RESULT.ERR_INVALID_HANDLE;
            return (success, eventDescription);
        }

        bool IsPlaying()
        {
            GlobalEventInstance.getPlaybackState(out var playbackState);
            return playbackState == PLAYBACK_STATE.PLAYING;
        }
    }
}
