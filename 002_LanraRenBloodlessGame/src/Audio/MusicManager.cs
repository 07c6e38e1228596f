/*
 * Plays one music track at a time through FMOD Studio. On awake it indexes master bank events that
 * carry a "name" user property and creates the music-active snapshot instance. PlayMusic finds a
 * track by that name, or else treats the id as an event path. It fades out the previous track and
 * starts a new instance. Each frame the playback state is polled: on PLAYING it sets the
 * configured flag and starts the snapshot, and on STOPPED it clears the flag and fades the
 * snapshot out.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Basics;
using LanraRen.Basics.Utils;
using FMOD;
using FMOD.Studio;
using FMODUnity;
using Debug = UnityEngine.Debug;

namespace LanraRen.BloodlessGame.Audio
{
    public class MusicManager : ConfigurableSingleton<MusicManager, MusicManagerConfigs>
    {
        EventInstance _musicActiveSnapshotEvent;
        EventInstance _music;
        string _playedMusic;
        Dictionary<string, FmodEventData> _eventDictionary;
        FMOD.Studio.System _studioSystem;
        TrackedVariable<PLAYBACK_STATE> _playbackStateTracker;

        protected override MonoSingleton<MusicManager>.Mode InstanceMode => Mode.Transient;

        public bool IsPlayedMusic(string eventId)
        {
            PLAYBACK_STATE playbackState;
            _music.getPlaybackState(out playbackState);

            EventDescription description;
            _music.getDescription(out description);
            string path;
            description.getPath(out path);

            // Matches either the id the track was started under or its event path. _playedMusic
            // stays null until a PlayMusic succeeds, so this is false before then.
            return playbackState == PLAYBACK_STATE.PLAYING &&
                   _playedMusic is not null &&
                   (_playedMusic == eventId || path == eventId);
        }

        public void PlayMusic(string eventId, bool ignoreIfSameMusic = true)
        {
            if (ignoreIfSameMusic && IsPlayedMusic(eventId))
            {
                Debug.Log($"Ignoring request to play {eventId} because it's already playing");
                return;
            }
            
            Debug.Log($"Trying to play music: {eventId}.");
            
            // Dictionary keys are user-property names; any other id is looked up as an event path.
            if (_eventDictionary.ContainsKey(eventId))
            {
                // The old track fades out while the new instance starts, so the two can overlap
                // briefly.
                _music.stop(STOP_MODE.ALLOWFADEOUT);
                FmodEventData data = _eventDictionary[eventId];
                data.eventDescription.createInstance(out _music);
                _music.start();
                // Releasing after start lets FMOD free the instance once it stops. The handle is
                // kept for later stop and state queries.
                _music.release();
                _playedMusic = eventId;
            }
            else
            {
                var result = _studioSystem.getEvent(eventId, out var eventDescription);
                if (result == RESULT.OK)
                {
                    Debug.Log("Music will play sucessfully.");
                    _music.stop(STOP_MODE.ALLOWFADEOUT);
                    eventDescription.createInstance(out _music);
                    _music.start();
                    _music.release();
                    _playedMusic = eventId;
                }
                else
                {
                    // On failure the current track keeps playing and _playedMusic is left
                    // unchanged.
                    Debug.LogError(result);
                }
            }
        }

        void Update()
        {
            RefreshPlaybackState();
        }

        void RefreshPlaybackState()
        {
            _music.getPlaybackState(out PLAYBACK_STATE playbackState);
            // Assigning through the tracker is what feeds OnPlaybackChanged.
            _playbackStateTracker.Value = playbackState;
        }

        void OnPlaybackChanged(PLAYBACK_STATE previousValue, PLAYBACK_STATE newValue)
        {
            Debug.Log($"Music State Changed from {previousValue} to {newValue}");
            
            // Other states, such as STARTING or STOPPING, change neither the flag nor the
            // snapshot.
            if (newValue == PLAYBACK_STATE.PLAYING)
            {
                config.musicActiveVariable.ForceValueTo(true);
                _musicActiveSnapshotEvent.start();
            }

            if (newValue == PLAYBACK_STATE.STOPPED)
            {
                config.musicActiveVariable.ForceValueTo(false);
                _musicActiveSnapshotEvent.stop(STOP_MODE.ALLOWFADEOUT);
            }
        }

        public void StopMusic()
        {
            Debug.Log("Trying to stop music.");
            _music.stop(STOP_MODE.ALLOWFADEOUT);
        }

        protected override void OnAwake()
        {
            _eventDictionary = new Dictionary<string, FmodEventData>();
            
            Debug.Log("Initializing Music Manager");
            _studioSystem = RuntimeManager.StudioSystem;

            _studioSystem.getBank("bank:/Master", out Bank masterBank);
            
            // Starting from STOPPED means the first track to play is seen as a change to PLAYING.
            _playbackStateTracker = new TrackedVariable<PLAYBACK_STATE>(PLAYBACK_STATE.STOPPED, OnPlaybackChanged);
            
            LoadBankIntoDict(masterBank);
            LoadPlayingSnapshot(masterBank);
        }

        void LoadPlayingSnapshot(Bank masterBank)
        {
            _musicActiveSnapshotEvent = RuntimeManager.CreateInstance(config.musicActiveSnapshot);
        }

        void LoadBankIntoDict(Bank bank)
        {
            EventDescription[] eventDescriptions;
            var result = bank.getEventList(out eventDescriptions);
            if (result == RESULT.OK)
            {
                FmodEventData data;
                // FmodEventData is a struct, so each Add stores a copy. The shared local can be
                // overwritten per event without affecting entries already added.
                data.bank = bank;
                foreach (var desc in eventDescriptions)
                {
                    USER_PROPERTY prop;
                    if (desc.getUserProperty("name", out prop) == RESULT.OK)
                    {
                        data.eventDescription = desc;
                        desc.getPath(out string path);
                        Debug.Log($"Loaded Music event {prop.stringValue()} - {path}");
                        // Add throws if two events share the same name property.
                        _eventDictionary.Add(prop.stringValue(), data);
                    }
                }
            }
            else
            {
                Debug.Log(result);
            }
        }

        /// Unloads the given bank, in turn find all music events and releases them from memory.
        void UnloadBankFromDict(Bank bank)
        {
            // Entries are matched by bank ID and collected with ToList first, so the dictionary is
            // not modified while it is being enumerated.
            bank.getID(out var bankId);

            var entries = _eventDictionary.Where(kvp =>
            {
                FmodEventData d = kvp.Value;
                d.bank.getID(out var bankId2);
                return bankId2 == bankId;
            }).ToList();

            foreach (var entry in entries)
            {
                entry.Value.eventDescription.clearHandle();
                _eventDictionary.Remove(entry.Key);
            }

            bank.unload();
        }

        void OnDestroy()
        {
            // The track fades out, but the snapshot is stopped immediately and released, since
            // this manager owns it.
            StopMusic();
            _musicActiveSnapshotEvent.stop(STOP_MODE.IMMEDIATE);
            _musicActiveSnapshotEvent.release();
        }
    }
}
