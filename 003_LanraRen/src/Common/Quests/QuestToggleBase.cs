/*
 * Base for components that react to quest state. On Awake or Start it gets the runner from the
 * required QuestContextBase, registers for refresh callbacks, evaluates the chosen mode and calls
 * OnToggled with the result XORed with invert. Each refresh evaluates the mode again, and
 * changeChecker reaches OnToggled through OnChange. OnDestroy removes the listener once
 * initialization has happened.
 */
using System;
using LanraRen.Basics.Utils;
using UnityEngine;

namespace LanraRen.Common.Quests
{
    [RequireComponent(typeof(QuestContextBase))]
    public abstract class QuestToggleBase : MonoBehaviour
    {
        public bool invert;

        public bool triggerOnAwake;

        public Mode mode;
        public QuestAsset targetQuest;
        public QuestStepNode start;
        public QuestStepNode end;
        public QuestStepNode step;

        private bool hasQuestParam => mode == Mode.QuestActive || mode == Mode.QuestComplete;
        private bool hasQuestStepSingleParam => mode == Mode.QuestStepComplete || mode == Mode.QuestStepActive;

        QuestRunner questRunner;
        TrackedVariable<bool> changeChecker;

        private void Awake()
        {
            // triggerOnAwake moves initialization to Awake; otherwise it waits for Start.
            if (triggerOnAwake) Initialize();
        }

        private void Start()
        {
            if (!triggerOnAwake) Initialize();
        }

        private void Initialize()
        {
            // Runs before any quest query or OnToggled, so subclasses can record state first.
            BeforeInitialize();
            
            questRunner = this.GetComponent<QuestContextBase>().GetQuestRunner();

            QuestAsset quest = GetQuest();
            
            // Registering can create the quest instance, so later queries may see it as created
            // but not running.
            questRunner.RegisterRefreshListener(quest, Refresh);
            
            changeChecker = new TrackedVariable<bool>(Check(), OnChange);
            
            // Example: Check returning true with invert set gives OnToggled(false).
            OnToggled(changeChecker.Value ^ invert);
        }

        protected virtual void BeforeInitialize(){}

        void OnChange(bool a, bool newValue) => OnToggled(newValue ^ invert);
        void Refresh() => changeChecker.Value = Check();

        private void OnDestroy()
        {
            // questRunner stays null if Initialize never ran, and then there is nothing to
            // deregister.
            if (questRunner != null)
            {
                QuestAsset quest = GetQuest();
                questRunner.DeregisterRefreshListener(quest, Refresh);
            }
        }

        bool Check()
        {
            QuestAsset quest = GetQuest();

            switch (mode)
            {
                case Mode.QuestActive:
                    return questRunner.IsQuestActive(quest);
                case Mode.QuestComplete:
                    return questRunner.IsQuestComplete(quest);
                case Mode.QuestStepActive:
                    return questRunner.IsQuestStepActive(step);
                case Mode.QuestStepComplete:
                    return questRunner.IsQuestStepComplete(step);
                // True from the moment start becomes active until end completes. Example: with
                // steps 1 to 4, start at 2 and end at 3, it holds while step 2 or step 3 is
                // active.
                case Mode.QuestStepRange:
                    return (questRunner.IsQuestStepComplete(start) 
                            || questRunner.IsQuestStepActive(start)) 
                        && !questRunner.IsQuestStepComplete(end);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Range mode takes the quest from start, so start and end are expected to belong to the
        /// same quest.
        /// </summary>
        public QuestAsset GetQuest()
        {
            switch (mode)
            {
                case Mode.QuestActive:
                case Mode.QuestComplete:
                    return targetQuest;
                case Mode.QuestStepActive:
                case Mode.QuestStepComplete:
                    return step.questAsset;
                case Mode.QuestStepRange:
                    return start.questAsset;
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        protected abstract void OnToggled(bool value);

        public enum Mode
        {
            QuestActive,
            QuestComplete,
            QuestStepActive,
            QuestStepComplete,
            QuestStepRange
        }
    }
}
