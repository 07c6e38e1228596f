/*
 * Runtime state of one quest step. Begin creates a fresh instance of every behaviour on the node,
 * subscribes to the node's manual-advance event and starts each behaviour. Finish removes that
 * subscription, marks the step complete, tells every behaviour the step ended and unlocks the
 * step's achievement. OnFinishCondition also fires the quest's callback; ForceFinish and
 * OnSkipCondition finish without it and leave the quest to move its own index.
 */
using System;
using System.Linq;
using LanraRen.Common.Debugging;
using UnityEngine;

namespace LanraRen.Common.Quests {
public class QuestStepInstance {
    private QuestStepBehaviourInstance[] behaviours;
    private System.Action<QuestStepInstance> finishedCallback;
    bool isSkip;

    public bool IsActive {get; private set;}
    public bool IsComplete {get; private set;}

    public string Id => node.Id;

    public QuestStepNode node { get; private set; }
    public QuestInstance quest {get; private set;}

    public QuestStepInstance(QuestStepNode questStepNode) {
        this.node = questStepNode;
    }
    
    public void Begin(QuestInstance quest, System.Action<QuestStepInstance> finishedCallback, bool isSkip) {
        this.isSkip = isSkip;
        this.quest = quest;
        behaviours = node.GetBehaviours().Select(b => b.GenerateInstance(this)).ToArray();
        node.ManualAdvanceTriggered += OnFinishCondition;

        this.finishedCallback = finishedCallback; 
        IsActive = true;

        foreach (var behaviour in behaviours) {
            behaviour.OnStepBegin();
        }
    }

    /// <summary>
    /// Called externally, when the finish conditions have been met.
    /// </summary>
    public void OnFinishCondition() {
        Debug.Log("On Finish Condition for " + node.Id + " - " + quest.questAsset.name);
        // A step begun inside a skip ignores its own finish conditions, leaving
        // QuestInstance.SkipTo to end it. An inactive step ignores late or repeated calls.
        if (!IsActive || isSkip) {
            Debug.Log($"{nameof(OnFinishCondition)} ignored. IsActive: {IsActive}, isSkip: {isSkip}");
            return;
        }

        Finish();
        FireFinishedCallback();
    }
    public void ForceFinish() {
        Finish();
    }

    /// <summary>
    /// Called externally, when the skip conditions have been met.
    /// </summary>
    public void OnSkipCondition(int target) {
        if (!IsActive || isSkip) {
            return;
        }

        Finish();

        // The callback is cleared so this step can no longer report to the quest; SkipTo moves the
        // index itself.
        finishedCallback = null;
        quest.SkipTo(target);
    }

    void Finish() {
        node.ManualAdvanceTriggered -= OnFinishCondition;

        Debug.Log("Completed Step " + node.Id + " of quest - " + quest.questAsset.name);
        IsActive = false;
        IsComplete = true;

        foreach (var behaviour in behaviours) {
            behaviour.OnStepComplete();
        }

        if (node.achievement != null) {
            quest.Runner.UnlockAchievement(node.achievement);
        }
    }
    /// <summary>
    /// Make sure to incorporate a call to this when the finish condition for the step are met.
    /// </summary>
    void FireFinishedCallback() {
        var tmp = finishedCallback;
        finishedCallback = null;
        tmp?.Invoke(this);
    }

    public bool TryTriggerManualAdvance() {
        // Only the first ManualNextStepTrigger behaviour on the step is fired. Returns false when
        // the step has none.
        var manualAdvance = behaviours.OfType<ManualNextStepTrigger.Instance>().FirstOrDefault();

        if (manualAdvance != null) {
            manualAdvance.Fire();
            return true;
        }

        return false;
    }

    public void MarkAsPreviouslyCompleted(QuestInstance quest) {
        IsComplete = true;
        IsActive = false;

        if (node.achievement != null) {
            quest.Runner.UnlockAchievement(node.achievement);
        }
    }
}
}
