/*
 * Plays FMOD sounds for a dialogue box: open and close events, plus one event per revealed letter.
 * The letter event switches to the active character's voice event when one is set. Letters that
 * arrive in quick succession are thinned so only some of them play. A slow letter resets the
 * count.
 */
using FMODUnity;
using LanraRen.Common.Dialogue;
using UnityEngine;
using LanraRen.Common.Timers;
using LanraRen.Common.Utils;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Audio
{
    public class DialogueSoundEmitter : MonoBehaviour
    {
        /// <summary>
        /// The default letter event to fire for regular, non-character dialogues. Use <see cref="LetterEventOverride"/> to use a different letter event for specific characters.
        /// </summary>
        [SerializeField, EventRef, FormerlySerializedAs("dialogueLetterEvent")] string defaultLetterEvent;
        [SerializeField, EventRef] string dialogueOpenEvent;
        [SerializeField, EventRef] string dialogueCloseEvent;
        [SerializeField] UIFollowObject mouthFollower;
        public int fastSkips = 1; // skip every N+1 letters
        public float fastLetterThreshold = 0.1f;
        Stopwatch letterIntervalTimer;
        DialogueBox dialogueBox;
        int letterIndex;

        public string LetterEventOverride { get; set; }

        string letterEvent => string.IsNullOrEmpty(LetterEventOverride) ? defaultLetterEvent : LetterEventOverride;

        void Awake()
        {
            // Starting at infinite elapsed time makes the very first letter count as slow, so it
            // always plays.
            letterIntervalTimer = Stopwatch.CreateWithInfiniteElapsed();
            dialogueBox = GetComponentInParent<DialogueBox>();
            if (dialogueBox != null)
            {
                dialogueBox.ActiveCharacterChanged += RefreshCharacter;
                RefreshCharacter();
            }
        }

        void RefreshCharacter()
        {
            // A null character or null voice id clears the override, which falls back to
            // defaultLetterEvent.
            LetterEventOverride = dialogueBox.ActiveCharacter?.voiceEventId;
        }

        public void PlayDialogueOpenEvent()
        {
           PlayEvent(dialogueOpenEvent);
        }

        public void PlayDialogueCloseEvent()
        {
           PlayEvent(dialogueCloseEvent);
        }

        public void PlayDialogueLetterEvent()
        {
            // With fastSkips 1 and letters 0.05 s apart, index 0 plays and moves to 1, the next is
            // silent and wraps to 0, the next plays, so every second fast letter sounds.
            if (letterIntervalTimer.ElapsedSeconds <= fastLetterThreshold)
            {
                if (letterIndex == 0)
                {
                    // play event, and then reset short term
                    PlayEvent(letterEvent);
                }
                letterIndex++;
                letterIndex %= fastSkips + 1;
            }
            else
            {
                letterIndex = 0;
                PlayEvent(letterEvent);
            }
            // Restarted on every letter, silent ones included, so the threshold measures the gap
            // between consecutive letters.
            letterIntervalTimer.Restart();
        }

        void PlayEvent(string e)
        {
            // Without a mouth follower the sound plays at the default position, the origin.
            if(mouthFollower != null)
                RuntimeManager.PlayOneShot (e, mouthFollower.target.position);
            else
                RuntimeManager.PlayOneShot (e, default);
        }
    }
}
