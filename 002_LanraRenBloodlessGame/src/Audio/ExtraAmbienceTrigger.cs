/*
 * At start, finds the scene's extra ambience player. One frame later it fires the configured
 * action, unless Fire was already called or the object is inactive. Play starts the loop and Stop
 * fades it out.
 */
using System;
using LanraRen.Common.Debugging;
using LanraRen.GameStructure;
using JammerTools.Common;
using UnityEngine;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Audio
{
    public class ExtraAmbienceTrigger : SceneComponent
    {
        public Action action = Action.Stop;
        
        public enum Action
        {
            Play,
            Stop
        }

        ExtraAmbienceSoundLoopPlayer player;
        bool started;
        bool fired;

        protected override void OnAwake()
        {
        }

        void Start()
        {
            player = MonoScene.Current.GetSceneComponent<ExtraAmbienceSoundLoopPlayer>();
            Wait.OneFrameThenDo(() =>
            {
                // The extra frame lets other code call Fire first with its own action; fired then
                // suppresses this default.
                if (isActiveAndEnabled && !fired)
                {
                    Fire(action);
                }
            });
        }
        
        public void Fire(Action newAction)
        {
            action = newAction;
            // Calling Fire before Start has found the player only logs a warning. fired stays
            // false, so the deferred default still runs later.
            if (!player)
            {
                PnSDebugging.LogWarning("Trying to Fire() ExtraAmbienceTrigger before ExtraAmbiencePlayer is set", gameObject);
                return;
            }

            fired = true;

            switch (action)
            {
                case Action.Play:
                    player.Play();
                    break;
                case Action.Stop:
                    player.FadeOut();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
