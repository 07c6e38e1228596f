/*
 * Emitter that sends play and stop requests to the shared MusicManager instead of owning an event
 * instance. PlayEvent and StopEvent choose which lifecycle events trigger each request; if both
 * match one event, play runs first. With TriggerOnce, Play acts only the first time.
 */
using FMODUnity;
using UnityEngine;
using Utils = LanraRen.Basics.Utils;

namespace LanraRen.BloodlessGame.Audio
{
    public class MusicEventEmitter : EventHandler
    {
        public bool ignoreIfSameMusic = true;
        [EventRef]
        public string Event = "";
        public EmitterGameEvent PlayEvent;
        public EmitterGameEvent StopEvent;
        public bool TriggerOnce;

        private bool hasTriggered;
        private bool isQuitting;
        private MusicManager musicManager;

        public void Play()
        {
            if(TriggerOnce && hasTriggered)
                return;
            
            // With ignoreIfSameMusic, a request for the track already playing leaves it running
            // uninterrupted.
            musicManager.PlayMusic(Event, ignoreIfSameMusic);
            hasTriggered = true;
        }

        public void Stop()
        {
            musicManager.StopMusic();
        }

        private void Awake()
        {
            musicManager = MusicManager.Instance;
        }

        private void Start()
        {
            HandleGameEvent(EmitterGameEvent.ObjectStart);
        }

        private void OnApplicationQuit()
        {
            isQuitting = true;
        }

        private void OnDestroy()
        {
            // Skips destroy handling while the application quits and when no manager was found.
            if (!isQuitting && musicManager != null)
            {
                HandleGameEvent(EmitterGameEvent.ObjectDestroy);
            }
        }

        protected override void HandleGameEvent(EmitterGameEvent gameEvent)
        {
            if (PlayEvent == gameEvent)
            {
                Play();
            }

            if (StopEvent == gameEvent)
            {
                Stop();
            }
        }
    }
}
