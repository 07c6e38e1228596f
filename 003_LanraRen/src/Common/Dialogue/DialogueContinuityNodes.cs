/*
 * Defines the continuity graph's nodes: start nodes that begin a path and choose how its steps
 * advance; step nodes that check a condition against a path's dialogue manager or quest runner;
 * and action nodes that change characters, objects or dialogue targets when fired. Step nodes that
 * implement `ISource<QuestAsset>` expose their quest so the director can listen for that quest's
 * refresh events.
 */
using System;
using System.Linq;
using JammerTools.Common;
using LanraRen.Basics;
using LanraRen.Common.Debugging;
using LanraRen.Common.Localization;
using LanraRen.Common.Quests;
using LanraRen.Common.Utils;
using LanraRen.Common.Xnode;
using UnityEngine;
using Node = XNode.Node;

namespace LanraRen.Common.Dialogue {

    #region Triggers

    public class DialogueContinuityStartNode : Node {

        public enum Mode
        {
            OneByOne,
            
            LastOneCounts,
        }

        public Mode mode;

        /// <summary>
        /// Skips are allowed only in LastOneCounts mode; OneByOne forbids them.
        /// </summary>
        public bool allowSkips => mode == Mode.LastOneCounts;
        
        /// <summary>
        /// With an Override connection the port keeps a single link, so connecting a new first step
        /// replaces the old one.
        /// </summary>
        [Output(connectionType = ConnectionType.Override)]
        public ContinuityStepLink firstNode;
    }

    /// <summary>
    /// Carries no data; it only serves as the value type of the step link ports.
    /// </summary>
    [Serializable]
    public class ContinuityStepLink {
            
    }

    [Serializable]
    public class ContinuityActionLink {
            
    }
    #endregion


    #region Steps

    public class 
        DialogueContinuityStepNode : ContinuityStepNodeBase {

        public string yarnDialogueId;
        
        /// <summary>
        /// Setup counts as valid only once a dialogue node id is filled in.
        /// </summary>
        protected override bool VerifyNodeSetup()
        {
            return !string.IsNullOrEmpty(yarnDialogueId);
        }

        /// <summary>
        /// The step is met once the dialogue manager reports that the named dialogue node has been
        /// visited.
        /// </summary>
        public override bool VerifyCondition(ContinuityPath path) {
            return path.dialogueManager.WasNodeVisited(yarnDialogueId);
        }
    }
    
    public class QuestStartedContinuityStepNode : ContinuityStepNodeBase, ISource<QuestAsset> {
        public enum Mode
        {
            QuestStarted,
            QuestComplete,
        }
        
        public Mode mode;
        public QuestAsset quest;
        /// <summary>
        /// Explicit implementation so the director's quest lookup finds this node's quest.
        /// </summary>
        QuestAsset ISource<QuestAsset>.value => quest;
        
        protected override bool VerifyNodeSetup()
        {
            return quest != null;
        }

        /// <summary>
        /// QuestStarted also accepts a completed quest, so a step reached on start stays met after
        /// completion. A quest that is active or complete passes; one not yet started fails.
        /// </summary>
        public override bool VerifyCondition(ContinuityPath path) {
            switch (mode) {
                case Mode.QuestStarted:
                    return path.owner.questRunner.IsQuestActive(quest) || path.owner.questRunner.IsQuestComplete(quest);
                case Mode.QuestComplete:
                    return path.owner.questRunner.IsQuestComplete(quest);
                default:
                    throw new IndexOutOfRangeException();
            }
        }
    }
    
    public class QuestStepFinishedContinuityStepNode : ContinuityStepNodeBase, IIdSetSource, ISource<QuestAsset> {
        public enum Mode
        {
            StepFinished,
        }
        
        public Mode mode;
        public QuestAsset quest;
        
        [FromIdSet]
        public string stepID;

        QuestAsset ISource<QuestAsset>.value => quest;

        protected override bool VerifyNodeSetup() {
            return quest != null && !string.IsNullOrEmpty(stepID);
        }

        public override bool VerifyCondition(ContinuityPath path) {
            switch (mode) {
                case Mode.StepFinished:
                    return path.owner.questRunner.IsQuestStepComplete(quest, stepID);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Supplies the step ids offered for `stepID`: the assigned quest's step ids, or an empty
        /// array when no quest is set.
        /// </summary>
        string[] IIdSetSource.GetIds() {
            return quest == null ? Array.Empty<string>() : quest.FindStepIds();
        }
    }
    #endregion


    #region Actions
    public class AnimateCharacterAction : ContinuityActionNode
    {
        public string characterId;
        public string animationId;
        public bool looped = true;

        public bool stay = true;
        public bool checkNotAnimating = true;
        /// <summary>
        /// When `checkNotAnimating` is set, a character already animating is left alone. Clearing
        /// the flag starts the animation regardless. The completion callback does nothing.
        /// </summary>
        protected override void Fire()
        {
            DialogueCharacter character = MonoSingleton<DialogueManager>.Instance.GetCharacter(characterId);
            if (!character.IsAnimating || !checkNotAnimating)
                character.Animate(animationId, looped, stay, () => { });
        }
    }
    public class ConfigureCharacterInspectChatAction : ContinuityActionNode
    {
        public string characterId;
        public bool chatEnabled;
        public string nodeId;

        /// <summary>
        /// Shows or hides the character's inspect-chat object. The dialogue node is replaced only
        /// when `nodeId` is non-empty, so an empty id keeps the current one.
        /// </summary>
        protected override void Fire()
        {
            var character = MonoSingleton<DialogueManager>.Instance.GetCharacter(characterId);
            character.ChatInspectCache.gameObject.SetActive(chatEnabled);
            if (!string.IsNullOrEmpty(nodeId))
            {
                character.ChatInspectCache.node = nodeId;
            }
        }
    }
    
    public class DialogueObjectLocalTriggerAction : ContinuityActionNode
    {
        public string objectId;
        public string triggerId;
        /// <summary>
        /// Fires `triggerId` on the `IdTriggerContext` component of the dialogue object registered
        /// under `objectId`.
        /// </summary>
        protected override void Fire()
        {
            var dialogueObject = MonoSingleton<DialogueManager>.Instance.GetDialogueObject(objectId);
            var triggerContext = dialogueObject.GetComponent<IdTriggers.IdTriggerContext>();
            triggerContext.FireTrigger(triggerId);
        }
    }

    public class MonoToggleAction : ContinuityActionNode {
        public enum Mode {
            Active,
            Inactive,
        }

        public MonoToggle target;
        public MonoToggle[] extraTargets;
        public Mode mode;
        /// <summary>
        /// Missing targets only produce a warning here; Fire skips null entries, so a broken
        /// reference has no effect instead of failing.
        /// </summary>
        protected override void Init() {
            base.Init();
            PnSDebugging.AssertWarning(target != null && extraTargets.All(t=>t != null), "Broken Reference in Continuity Director. This has no effect, but make sure it wasn't something important", this);
        }

        protected override void Fire() {
            if (target != null) {
                Fire(target);
            }
            foreach (var t in extraTargets.Where(t => t != null)) {
                Fire(t);
            }
        }
        
        /// <summary>
        /// An unknown mode throws here, whereas the GameObject toggle below ignores it.
        /// </summary>
        private void Fire(MonoToggle t) {
            switch (mode) {
                case Mode.Active:
                    t.Activate();
                    break;
                case Mode.Inactive:
                    t.Deactivate();
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
    public class SetCharacterFacingDirection : ContinuityActionNode
    {
        public enum Direction
        {
            Left,
            Right,
        }
        public string characterId;
        public Direction direction;

        protected override void Fire()
        {
            var character = MonoSingleton<DialogueManager>.Instance.GetCharacter(characterId);
            character.LookAtDirection(GetDirectionVector());
        }
        
        /// <summary>
        /// Maps the chosen direction to the world left or right unit vector passed to
        /// LookAtDirection.
        /// </summary>
        Vector3 GetDirectionVector()
        {
            switch (direction)
            {
                case Direction.Left:
                    return Vector3.left;
                        
                case Direction.Right:
                    return Vector3.right;
				
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
    
    public class SetDialogueTarget : ContinuityActionNode {


        public DialogueStarterTrigger trigger;
        public string id;
        protected override void Fire()
        {
            // Replaces the dialogue node the trigger will start with `id`.
            trigger.node = id;
        }
    }
    
    public class ToggleGameObjectAction : ContinuityActionNode {
        public enum Mode {
            Active,
            Inactive,
        }

        public GameObject target;
        public GameObject[] extraTargets;
        public Mode mode;
        protected override void Init() {
            base.Init();
            PnSDebugging.AssertWarning(target != null && extraTargets.All(t=>t != null), "Broken Reference in Continuity Director. This has no effect, but make sure it wasn't something important", this);
        }

        protected override void Fire() {
            if (target != null) {
                Fire(target);
            }
            foreach (var t in extraTargets.Where(t => t != null)) {
                Fire(t);
            }
        }
        
        /// <summary>
        /// A mode other than Active or Inactive falls through and changes nothing.
        /// </summary>
        private void Fire(GameObject t) {
            switch (mode) {
                case Mode.Active:
                    t.SetActive(true);
                    break;
                case Mode.Inactive:
                    t.SetActive(false);
                    break;
            }
        }
    }

    public class WarpCharacterAction : ContinuityActionNode
    {
        public string characterId;
        public string waypointId;
        public bool applyZPosition;

        /// <summary>
        /// Moves the character to the transform of the dialogue object registered under
        /// `waypointId`; `applyZPosition` is passed on to WarpTo unchanged.
        /// </summary>
        protected override void Fire()
        {
            var character = MonoSingleton<DialogueManager>.Instance.GetCharacter(characterId);
            var waypoint = MonoSingleton<DialogueManager>.Instance.GetDialogueObject(waypointId);
            character.WarpTo(waypoint.transform, applyZPosition);
        }
    }
    #endregion
}
