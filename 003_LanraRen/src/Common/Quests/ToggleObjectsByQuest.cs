/*
 * Activates or deactivates this object, its direct children or a listed set of objects to follow
 * the quest condition.
 */
using UnityEngine;

namespace LanraRen.Common.Quests
{
    public class ToggleObjectsByQuest : QuestToggleBase
    {
        public Target toggleTarget;

        public GameObject[] targets;

        protected override void OnToggled(bool value)
        {
            // Any other Target value leaves everything unchanged.
            switch (toggleTarget)
            {
                case Target.Self:
                    gameObject.SetActive(value);
                    break;
                case Target.Children:
                    SetChildren(value);
                    break;
                case Target.Custom:
                    SetTargets(value);
                    break;
            }
        }

        void SetTargets(bool value)
        {
            // Every listed object receives the same active state.
            foreach (var target in targets) 
                target.SetActive(value);
        }

        void SetChildren(bool value)
        {
            // Enumerating the transform visits only direct children, not deeper descendants.
            foreach (Transform child in transform) 
                child.gameObject.SetActive(value);
        }

        public enum Target
        {
            Self,
            Children,
            Custom
        }
    }
}
