/*
 * Runs one quest as an ordered array of step instances, tracking the position in stepIndex. A
 * value of -1 means not running, and steps.Length means finished. Each step is begun with
 * StepFinished as its callback, which begins the next step or, past the last one, finishes the
 * quest and fires the one-shot finished callback. Initialize must run before GetStepById.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Debugging;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Quests {
public class QuestInstance {
    private QuestStepInstance[] steps;
    private int stepIndex = -1;

    private System.Action<QuestInstance> finishedCallback;
    Dictionary<string, QuestStepInstance> stepsByID;

    public QuestAsset questAsset { get; private set; }
    public QuestStepInstance CurrentStep => IsValidStepIndex ? steps[stepIndex] : null;
    public int CurrentStepIndex => stepIndex;
    public event System.Action Refreshed;
    public readonly QuestRunner Runner;

    public QuestStepInstance GetStepById(string id) {
        if (!stepsByID.TryGetValue(id, out QuestStepInstance result))
            return null;

        return result;
    }

    public int GetStepIndex(QuestStepInstance target) => System.Array.IndexOf(steps, target);

    bool IsValidStepIndex => stepIndex >= 0 && stepIndex < steps.Length;
    public bool IsRunning => stepIndex >= 0;

    public QuestInstance(QuestAsset questAsset, QuestStepInstance[] steps, QuestRunner runner) {
        this.questAsset = questAsset;
        this.steps = steps;

        this.Runner = runner;
    }

    public void Initialize() {
        // Steps without an id are left out of the lookup. Two steps with the same id make
        // ToDictionary throw.
        stepsByID = steps.Where(s => !string.IsNullOrEmpty(s.Id)).ToDictionary(s => s.Id, s => s);
    }

    public void Run(System.Action<QuestInstance> callback) {
        finishedCallback = callback;

        stepIndex = 0;
        questAsset.OnStarted();
        StartNextStep();
    }
    private void StartNextStep(bool isSkip = false) {
        // Refreshed is raised on both sides of Begin because a behaviour can finish the step
        // inside Begin, which re-enters StepFinished and moves the index further before Begin
        // returns.
        Refreshed?.Invoke();
        CurrentStep.Begin(this, StepFinished, isSkip);
        Refreshed?.Invoke();
    }

    private void StepFinished(QuestStepInstance step) {
        stepIndex += 1;
        if (IsValidStepIndex)
            StartNextStep();
        else
            OnFinished();
    }

    public void SkipTo(int target) {
        // Worked example: at index 1 with target 3, step 1 is force-finished and step 2 begins as
        // a skip, so its own finish conditions are ignored. Step 2 is then force-finished, and
        // step 3 begins normally because 3 < 3 is false. ForceFinish fires no step callback, so
        // StepFinished is not reached during the loop.
        while (stepIndex < target) {
            CurrentStep.ForceFinish();
            stepIndex++;
            if (IsValidStepIndex) {
                StartNextStep(stepIndex < target);
            }
            else {
                OnFinished();
                return;
            }
        }
    }

    public void Cancel() {
        if (!IsRunning)
            return;

        CurrentStep?.ForceFinish();

        stepIndex = -1;
        Refreshed?.Invoke();
    }

    void OnFinished() {
        Refreshed?.Invoke();
        questAsset.OnFinished();
        if (questAsset.Info.questAchievement != null) {
            Runner.UnlockAchievement(questAsset.Info.questAchievement);
        }

        FireFinishedCallback();
        Refreshed?.Invoke();
    }

    void FireFinishedCallback() {
        var tmp = finishedCallback;
        finishedCallback = null;
        tmp?.Invoke(this);
    }

    public QuestStepInstance GetStepInstance(QuestStepNode stepNode) {
        return steps.FirstOrDefault(s => s.node == stepNode);
    }

    public bool PerformingSkip { get; set; } = false;

    [System.Serializable]
    public class SaveData {
        public int stepIndex;
    }

    public QuestInstance.SaveData GetSaveData() {
        return new QuestInstance.SaveData() {
            stepIndex = stepIndex,
        };
    }

    public void LoadSaveData(QuestInstance.SaveData saveData, System.Action<QuestInstance> finishedCallback) {
        this.stepIndex = saveData.stepIndex;

        // Previously completed steps are marked as completed
        for (int i = 0; i < stepIndex; i++) {
            steps[i].MarkAsPreviouslyCompleted(this);
        }

        // A saved index of -1 restores a quest that was never running: no step is begun and no
        // finished callback is stored.
        if (stepIndex >= 0) {
            this.finishedCallback = finishedCallback;
            StartNextStep();
        }
    }
}
}
