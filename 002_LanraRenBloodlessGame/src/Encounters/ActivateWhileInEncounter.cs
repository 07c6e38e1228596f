/*
 * Ties the active state of this object, the listed objects and the listed components to the parent
 * Encounter. They start in the idle state, switch when the encounter is triggered or its combat
 * starts (chosen by startMode), and switch back when its ending animation finishes unless
 * stayActiveAfter is set. With invert false, everything is off until the start and on during the
 * encounter; invert swaps the two states.
 */
using System;
using UnityEngine;

namespace LanraRen.BloodlessGame.Encounters {
public class ActivateWhileInEncounter : MonoBehaviour {
    public enum StartMode {
        EncounterTriggered,
        EncounterCombatStarted,
    }
    
    [Header("Targets")]
    public bool self;
    public StartMode startMode;
    public Transform[] others;
    public MonoBehaviour[] components;

    [Header("Parameters")] public bool invert;
    public bool stayActiveAfter;

    Encounter encounter;

    public void Awake() {
        encounter = GetComponentInParent<Encounter>();
        RegisterListeners();
        // The idle state is applied after the listeners are registered, so even if self
        // deactivates this object at once, the encounter can still turn it back on.
        SetActivations(invert);
    }

    private void RegisterListeners() {
        encounter.EndingAnimationFinished += Encounter_Finished;
        switch (startMode) {
            case StartMode.EncounterTriggered:
                encounter.Triggered += Encounter_Started;
                break;
            case StartMode.EncounterCombatStarted:
                encounter.CombatStarted += Encounter_Started;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    /// <summary>
    /// Unsubscribing runs the same startMode switch, so startMode must still hold the value it had
    /// in Awake or the original handler stays attached.
    /// </summary>
    private void OnDestroy() {
        switch (startMode) {
            case StartMode.EncounterTriggered:
                encounter.Triggered -= Encounter_Started;
                break;
            case StartMode.EncounterCombatStarted:
                encounter.CombatStarted -= Encounter_Started;
                break;
            default:
                throw new ArgumentOutOfRangeException();
        }
        encounter.EndingAnimationFinished -= Encounter_Finished;
    }

    private void Encounter_Started(Encounter encounter) {
        SetActivations(!invert);
    }

    private void Encounter_Finished(Encounter encounter) {
        if (!stayActiveAfter) {
            SetActivations(invert);
        }
    }

    void SetActivations(bool value) {
        if(self) gameObject.SetActive(value);
        foreach (var other in others) {
            other.gameObject.SetActive(value);
        }
        foreach (var component in components) {
            component.enabled = value;
        }
    }
}
}
