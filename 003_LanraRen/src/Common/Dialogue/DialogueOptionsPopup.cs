using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Yarn.Unity;

namespace LanraRen.Common.Dialogue
{
    /// <summary>
    /// Shows a dialogue's options as buttons, one per option, made from a template button; the
    /// chosen option's id goes back to the dialogue and the popup closes.
    /// </summary>
    public class DialogueOptionsPopup : Popup
    {
        /// <summary>
        /// Kept inactive; the buttons are made under optionsParent, or beside the template when
        /// none is set.
        /// </summary>
        public Button optionTemplate;
        public RectTransform optionsParent;

        private readonly List<Button> optionButtons = new List<Button>();
        private Action<int> onOptionSelected;

        /// <summary>
        /// Options that are not available are shown but cannot be chosen. The first available
        /// option is selected.
        /// </summary>
        public void RunOptions(DialogueOption[] dialogueOptions, Action<int> onOptionSelected)
        {
            this.onOptionSelected = onOptionSelected;
            optionTemplate.gameObject.SetActive(false);
            Transform parent = optionsParent != null ? optionsParent : optionTemplate.transform.parent;

            foreach (DialogueOption option in dialogueOptions)
            {
                Button button = Instantiate(optionTemplate, parent);
                button.gameObject.SetActive(true);
                button.interactable = option.IsAvailable;
                var label = button.GetComponentInChildren<TMP_Text>(true);
                if (label != null) label.text = option.Line?.Text.Text;
                int optionId = option.DialogueOptionID;
                button.onClick.AddListener(() => SelectOption(optionId));
                optionButtons.Add(button);
            }

            Button first = optionButtons.FirstOrDefault(b => b.interactable);
            if (first != null && EventSystem.current != null)
                EventSystem.current.SetSelectedGameObject(first.gameObject);
        }

        /// <summary>
        /// Only the first choice counts; the callback is cleared before the popup closes.
        /// </summary>
        public void SelectOption(int optionId)
        {
            Action<int> callback = onOptionSelected;
            onOptionSelected = null;
            if (callback == null) return;
            Close();
            callback(optionId);
        }
    }
}
