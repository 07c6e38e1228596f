/*
 * Shows the sprite of the special attack stored in a blackboard variable, hiding the image when
 * none is set. It listens for changes through the blackboard manager and applies the current value
 * once on Start.
 */
using LanraRen.Basics;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.PlayerLogic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.UI
{
    public class SelectedSpecialIndicator : MonoBehaviour
    {
        public Image img;
        public PlayerActionNodeVariable selectionVariable;
        public UnityEvent SwitchedEvent;

        private BlackboardManager blackboardManager;
        private bool fullySetup = false;

        // Start is called before the first frame update
        void Start()
        {
            blackboardManager = MonoSingleton<BlackboardManager>.Instance;

            blackboardManager.AddListenerById(selectionVariable.Id, OnVarChanged);
            OnVarChanged(selectionVariable.RawValue);

            fullySetup = true;
        }

        private void OnDestroy()
        {
            if (blackboardManager != null) blackboardManager.RemoveListenerById(selectionVariable.Id, OnVarChanged);
        }

        private void OnVarChanged(object obj)
        {
            var special = (SpecialAttackActionNode)obj;
            img.enabled = special != null;
            if (special != null) img.sprite = special.Sprite;

            // The first call in Start runs before fullySetup is set, so SwitchedEvent fires only
            // on later changes, and only while this component is active and enabled.
            if (fullySetup && isActiveAndEnabled) SwitchedEvent.Invoke();
        }
    }
}
