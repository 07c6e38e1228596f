/*
 * Re-exposes an Encounter's C# events as inspector UnityEvents on a separate component. If no
 * encounter is assigned, it uses the nearest Encounter up the hierarchy. When combat starts, it
 * also deactivates a list of objects.
 */
using LanraRen.BloodlessGame.Encounters;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using FMODUnity;
using LanraRen.GameStructure;
using LanraRen.BloodlessGame.PlayerLogic;
using Cinemachine;
using LanraRen.Basics;
using LanraRen.BloodlessGame.Notifications;

namespace LanraRen.BloodlessGame.Encounters
{
    public class EncounterEvents : MonoBehaviour
    {
        public Encounter encounter;
        public UnityEvent TriggeredEvent;
        public UnityEvent CombatStartedEvent;
        [FormerlySerializedAs("CombatFinishedEvent")] public UnityEvent EndingAnimationFinishedEvent;
        public UnityEvent EndingCompleteEvent;
        public UnityEvent CombatHasBeenDefeatedEvent;
        public UnityEvent CombatFailedEvent;
        public GameObject[] disableAtEncounterStart;
        /// <summary>
        /// Subscribes in Awake, before the encounter's Start, so the HasBeenDefeated event that
        /// Start raises for a beaten non-respawning encounter is still received.
        /// </summary>
        void Awake()
        {
            if (encounter == null)
            {
                encounter = GetComponentInParent<Encounter>();
            }

            encounter.Triggered += OnTriggered;
            encounter.CombatStarted += OnCombatStarted;
            encounter.EndingAnimationFinished += OnEndingAnimationFinished;
            encounter.EndingComplete += OnEndingComplete;
            encounter.HasBeenDefeated += OnCombatHasBeenDefeated;
            encounter.Failed += OnCombatFailed;
        }

        void OnEndingComplete(Encounter obj)
        {
            EndingCompleteEvent.Invoke();
        }

        void OnCombatHasBeenDefeated(Encounter obj)
        {
            CombatHasBeenDefeatedEvent?.Invoke();
        }

        void OnCombatFailed(Encounter obj)
        {
            CombatFailedEvent?.Invoke();
        }

        void OnTriggered(Encounter obj)
        {
            TriggeredEvent?.Invoke();
        }

        void OnEndingAnimationFinished(Encounter obj)
        {
            EndingAnimationFinishedEvent?.Invoke();
        }

        void OnCombatStarted(Encounter obj)
        {
            CombatStartedEvent?.Invoke();
            // Each entry must be non-null, and each one is switched off once combat begins.
            foreach(var o in disableAtEncounterStart)
            {
                o.gameObject.SetActive(false);
            }
        }
    }
}
