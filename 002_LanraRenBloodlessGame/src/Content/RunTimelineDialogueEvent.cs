/*
 * As a dialogue step, plays the PlayableDirector on this object and continues the dialogue when it
 * stops.
 */
using LanraRen.Common.Dialogue;
using System;
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.BloodlessGame.Content
{
    [RequireComponent(typeof(PlayableDirector))]
    public class RunTimelineDialogueEvent : DialogueObject
    {
        PlayableDirector dir;

        protected override void OnAwake()
        {
            dir = GetComponent<PlayableDirector>();
        }

        protected override void RunWithCallback(Action callback)
        {
            dir.Play();
            
            void OnDone(PlayableDirector dir)
            {
                // The handler removes itself first, so a later replay of the director does not
                // call this callback again.
                dir.stopped -= OnDone;
                callback();
            }

            dir.stopped += OnDone;
        }
    }
}
