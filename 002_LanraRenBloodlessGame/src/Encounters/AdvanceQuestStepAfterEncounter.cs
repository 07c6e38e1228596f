/*
 * When the Encounter on this object finishes its ending animation, fires the advance trigger of
 * the quest step whose Id matches stepID; the quest's step IDs are also offered through
 * IIdSetSource for choosing stepID.
 */
using LanraRen.Common.Quests;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.Encounters {
[RequireComponent(typeof(Encounter))]
public class AdvanceQuestStepAfterEncounter : MonoBehaviour, IIdSetSource {
    public QuestAsset quest;

    [FromIdSet]
    public string stepID;

    private string[] _idsCache = new string[]{};

    private void Awake() {
        GetComponent<Encounter>().EndingAnimationFinished += OnFinished;
    }

    private void OnValidate() {
        _idsCache = new string[]{};
    }

    string[] IIdSetSource.GetIds() {
        if (quest == null) return _idsCache;
        // An empty cache means the IDs are not loaded yet, and OnValidate empties it so that
        // changes to quest reload the list.
        if (_idsCache.Length  == 0) _idsCache = quest.FindStepIds();
        return _idsCache;
    }

    private void OnFinished(Encounter encounter) {
        quest.FindNode<QuestStepNode>(n => n.Id == stepID).FireAdvanceTrigger();
    }
}
}
