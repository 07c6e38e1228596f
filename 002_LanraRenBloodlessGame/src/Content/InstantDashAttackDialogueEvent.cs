/*
 * As a dialogue step, makes a dialogue character telegraph a dash and then appear at an end point.
 * It looks up the character by name, records its start position and fires startEvent, then runs
 * one command sequence: an optional prep phase, then the hit animation alongside a delayed warp
 * and hitEvent. The dialogue callback runs when the whole sequence completes.
 */
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Dialogue;
using JammerTools.Commands;
using JammerTools.Common;
using LanraRen.Basics;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace LanraRen.BloodlessGame.Content
{
    public class InstantDashAttackDialogueEvent : DialogueObject
    {
        public string dialogueCharacter = "Tokichiro";
        public Transform endPositionRef;
        public bool prepEnabled = true;
        public bool waitForAnimation;
        public string prepAnimation;
        public string hitAnimation;
        public ProjectileIndicator indicator;
        public ProjectileIndicator.Parameters indicatorParams;
        public float totalPrepTime = 0.5f;
        public float warpDelay = 0.25f;
        
        public UnityEvent startEvent;
        public UnityEvent hitEvent;

        private DialogueCharacter character;
        private Vector3 startPosition;
        private Vector3 endPosition => endPositionRef.position;

        protected override void RunWithCallback(Action callback)
        {
            character = MonoSingleton<DialogueManager>.Instance.GetCharacter(dialogueCharacter);
            startPosition = character.transform.position;

            startEvent.Invoke();
            // The prep phase runs prepAnimation, skipped when empty, in parallel with the
            // indicator; with prepEnabled false it is empty. When waitForAnimation is false the
            // hit animation is started but not waited for, and the warp waits warpDelay plus one
            // frame.
            var command = Command.Sequence(
                prepEnabled ? Command.Parallel(
                        string.IsNullOrEmpty(prepAnimation) ? Command.Empty() : Command.FromActionWithCallback(o => character.Animate(prepAnimation, false, true, o)),
                        Command.FromActionWithCallback(ShowIndicator)) : Command.Empty(),
                Command.Parallel(
                    waitForAnimation ? Command.FromActionWithCallback(p => character.Animate(hitAnimation, false, true, p)) : Command.FromInstantAction(() => character.Animate(hitAnimation, false, true, () => {})),
                    Command.Parallel(
                        Command.FromInstantAction(() => character.WarpTo(endPositionRef, false)).WithOneFrameDelay(),
                        Command.FromInstantAction(hitEvent.Invoke)
                    ).WithDelay(warpDelay)
                )
            );

            command.Run(callback);
        }

        /// <summary>
        /// Aims the indicator from the recorded start to the end point: start (0,0,0) and end
        /// (4,3,0) give direction (4,3). It completes after totalPrepTime, clearing the indicator.
        /// </summary>
        void ShowIndicator(Action callback)
        {
            var direction = (Vector2)(endPosition - startPosition);

            indicator.gameObject.SetActive(true);
            indicator.transform.position = character.transform.position;
            indicator.SetDirection(direction);
            indicator.Run(indicatorParams);
            
            Wait.ForSecondsThenDo(totalPrepTime, () => {
                indicator.Clear();
                callback();
            });
        }
    }
}
