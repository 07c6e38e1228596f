/*
 * Shows or hides its GameObject to match the parent DialogueBox's state: it is active only for
 * states listed in enabledStates, and it starts from the Idle setting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.Common.Dialogue
{
    public class DialogueBoxDecoration : MonoBehaviour
    {
        private DialogueBox owner;

        public List<DialogueBox.State> enabledStates;

        private void Awake()
        {
            owner = GetComponentInParent<DialogueBox>();
            owner.StateChanged += OnStateChanged;
            OnStateChanged(DialogueBox.State.Idle);
        }

        private void OnStateChanged(DialogueBox.State state)
        {
            gameObject.SetActive(enabledStates.Contains(state));
        }
    }
}
