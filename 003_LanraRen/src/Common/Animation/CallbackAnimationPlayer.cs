using System;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.Common.Animation
{
    /// <summary>
    /// Plays the clips of an AnimationSetup by id, sampling them onto this object on its own clock
    /// (scaled time, times the entry's speed), and calls back when a clip ends: once for PlayOnce,
    /// after every loop for PlayLooped. Playing another clip drops the previous callback.
    /// </summary>
    public class CallbackAnimationPlayer : MonoBehaviour
    {
        public AnimationSetup setup;

        private Dictionary<string, AnimationSetup.Entry> entries;
        private AnimationSetup.Entry current;
        private bool looped;
        private bool playing;
        private float time;
        private Action callback;

        private void Awake()
        {
            if (entries == null && setup != null)
                Init();
        }

        /// <summary>
        /// Reads the entries of setup; a repeated id keeps its last entry.
        /// </summary>
        public void Init()
        {
            entries = new Dictionary<string, AnimationSetup.Entry>();
            if (setup == null || setup.entries == null)
                return;

            foreach (var entry in setup.entries)
            {
                if (entry != null && !string.IsNullOrEmpty(entry.id))
                    entries[entry.id] = entry;
            }
        }

        public void Init(AnimationSetup newSetup)
        {
            setup = newSetup;
            Init();
        }

        public bool HasAnimation(string id)
        {
            return id != null && Entries.ContainsKey(id);
        }

        /// <summary>
        /// Seconds one play of the clip lasts at its entry's speed.
        /// </summary>
        public float GetDuration(string id)
        {
            var entry = GetEntry(id);
            return entry == null || entry.clip == null ? 0f : entry.clip.length / SpeedOf(entry);
        }

        public void PlayOnce(string id, Action onComplete)
        {
            Play(id, false, onComplete);
        }

        public void PlayLooped(string id, Action onLoop = null)
        {
            Play(id, true, onLoop);
        }

        /// <summary>
        /// Holds the current frame until the next Play.
        /// </summary>
        public void Pause()
        {
            playing = false;
        }

        /// <summary>
        /// Applies the current frame right away instead of on the next update.
        /// </summary>
        public void ForceEvaulate()
        {
            Sample();
        }

        private Dictionary<string, AnimationSetup.Entry> Entries
        {
            get
            {
                if (entries == null)
                    Init();
                return entries;
            }
        }

        private AnimationSetup.Entry GetEntry(string id)
        {
            return id != null && Entries.TryGetValue(id, out var entry) ? entry : null;
        }

        private static float SpeedOf(AnimationSetup.Entry entry)
        {
            return entry.speed > 0f ? entry.speed : 1f;
        }

        /// <summary>
        /// An unknown id logs an error; a one-shot then ends at once, so whoever waits on it goes on.
        /// </summary>
        private void Play(string id, bool loop, Action onEnd)
        {
            var entry = GetEntry(id);
            if (entry == null || entry.clip == null)
            {
                Debug.LogError($"No animation '{id}' in {(setup != null ? setup.name : "no setup")} on {name}", this);
                current = null;
                playing = false;
                callback = null;
                if (!loop)
                    onEnd?.Invoke();
                return;
            }

            current = entry;
            looped = loop;
            callback = onEnd;
            time = 0f;
            playing = true;
            Sample();
        }

        private void Update()
        {
            if (!playing || current == null)
                return;

            time += Time.deltaTime * SpeedOf(current);
            float length = current.clip.length;

            if (length <= 0f || time >= length)
            {
                if (looped)
                {
                    time = length > 0f ? time % length : 0f;
                    Sample();
                    callback?.Invoke();
                }
                else
                {
                    // Ends on the last frame; the callback may start another clip.
                    time = length;
                    playing = false;
                    Sample();
                    var onComplete = callback;
                    callback = null;
                    onComplete?.Invoke();
                }

                return;
            }

            Sample();
        }

        private void Sample()
        {
            if (current != null && current.clip != null)
                current.clip.SampleAnimation(gameObject, time);
        }
    }
}
