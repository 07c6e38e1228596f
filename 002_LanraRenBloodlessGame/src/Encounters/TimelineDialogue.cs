/*
 * Plays the director's timeline as a cutscene. Play takes away player control, blocks pausing and
 * turns off each child FlockingSeeker2D with its NavMeshAgent2D. The director's stopped event
 * undoes these steps and calls the given callback before the movers are re-enabled.
 */
using LanraRen.Basics;
using LanraRen.Common.Movement;
using LanraRen.GameStructure;
using LanraRen.TimeManipulation;
using System;
using UnityEngine;
using UnityEngine.Playables;

namespace LanraRen.BloodlessGame.Encounters {
[RequireComponent(typeof(PlayableDirector))]
public class TimelineDialogue : MonoBehaviour {
    PlayableDirector dir;
    PlayerCharacter player;
    FlockingSeeker2D[] charMovements;

    bool playing;
    Action onFinished;

    private void Awake() {
        dir = GetComponent<PlayableDirector>();
        dir.stopped += Finished;
    }

    private void Start() {
        // The player is looked up in Start, so Play must not run before Start.
        player = MonoScene.Current.GetSceneComponent<PlayerCharacter>();
        charMovements = GetComponentsInChildren<FlockingSeeker2D>();
    }

    public void Play(Action onFinished) {
        this.onFinished = onFinished;
        player.AddDisableControlCondition();
        playing = true;
        dir.Play();
        MonoSingleton<PauseController>.Instance.AddPauseDisable();
        foreach (var c in charMovements) {
            c.enabled = false;
            c.GetComponent<NavMeshAgent2D>().enabled = false;
        }
    }

    private void Finished(PlayableDirector obj) {
        MonoSingleton<PauseController>.Instance.RemovePauseDisable();
        playing = false;
        player.RemoveDisableControlCondition();
        onFinished?.Invoke();
        // Clearing the callback means a later stop without Play does not call it again.
        onFinished = null;
        foreach (var c in charMovements) {
            c.enabled = true;
            c.GetComponent<NavMeshAgent2D>().enabled = true;
        }
    }
}
}
