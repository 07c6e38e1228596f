/*
 * Starts the parent Encounter when a PlayerCharacter sets off this trigger; TryRun ignores every
 * later trigger.
 */
using FMODUnity;
using LanraRen.Common.Interactables;
using UnityEngine;

namespace LanraRen.BloodlessGame.Encounters
{
    public class EncounterTrigger : ObjectTrigger<PlayerCharacter>
    {
        Encounter encounter;

        void Awake() {
            encounter = GetComponentInParent<Encounter>();
        }

        protected override void OnTriggered(PlayerCharacter obj) {
            encounter.TryRun();
        }
    }
}
