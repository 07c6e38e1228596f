/*
 * Shows one of two prompt objects for a quest state and hides itself while its parent inspectable
 * is being inspected. Set may run before Start, and Start re-applies the last stored state.
 */
using LanraRen.Common.ObjectInspection;
using UnityEngine;

namespace LanraRen.BloodlessGame.Quests
{
    public class QuestPromptController : MonoBehaviour
    {
        public GameObject todoPrompt;
        public GameObject donePrompt;

        QuestPromptStates currentState;

        public void Set(QuestPromptStates state)
        {
            currentState = state;

            // A state without a case here leaves both prompts as they were.
            switch (state)
            {
                case QuestPromptStates.Nothing:
                    todoPrompt.SetActive(false);
                    donePrompt.SetActive(false);
                    break;
                case QuestPromptStates.Available:
                    todoPrompt.SetActive(true);
                    donePrompt.SetActive(false);
                    break;
                case QuestPromptStates.InProgress:
                    todoPrompt.SetActive(false);
                    donePrompt.SetActive(true);
                    break;
            }
        }

        void Start()
        {
            // Expects a MonoInspectableBase on this object or one of its parents, since its events
            // are subscribed straight away.
            var inspectable = GetComponentInParent<MonoInspectableBase>();

            inspectable.InspectStarted.AddListener(() => gameObject.SetActive(false));
            inspectable.InspectFinished.AddListener(() => gameObject.SetActive(true));
            Set(currentState);
        }
    }
}
