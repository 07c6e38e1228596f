/*
 * Builds a row of input prompts from a serialized entry list, one InputInstructionElement per
 * visible entry, and keeps the panel shown only while its parent FocusTarget is focused.
 * Visibility flags set by id are applied at the next RefreshEntries, which destroys the old
 * elements and instantiates new ones. Created elements are indexed by their action reference name
 * so the public Display and DoNotDisplay methods can toggle the delete and info prompts by action
 * name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.UI;

namespace LanraRen.BloodlessGame.Input
{
    public class InputInstructionPanel : MonoBehaviour
    {
        [Serializable]
        public class Entry
        {
            public string id;
            public InputActionReference inputActionRef;
            public LocalizedString resultText;
        }
        
        /// <summary>
        /// Must equal the InputActionReference asset names used in the entries, because prompts is
        /// keyed by inputActionRef.name.
        /// </summary>
        private const string DeleteInputActionName = "UI/Menu_Description_Next";
        private const string InfoInputActionName = "UI/Submit";
        
        [SerializeField]
        private List<Entry> baseEntries = new List<Entry>();

        private Dictionary<string, bool> entryVisibility = new Dictionary<string, bool>();
        
        [SerializeField] private Transform elementsParentOverride;
        [SerializeField] private InputInstructionElement elementPrefab;
        
        private readonly Dictionary<string, InputInstructionElement> prompts
            = new Dictionary<string, InputInstructionElement>();

        private bool wasSetup;
        private FocusTarget focusTarget;
        private RectTransform rectTransf;
        public RectTransform[] extraLayoutsToRefresh;
        
        void Start()
        {
            // Skips the initial build if RefreshEntries was already called before Start.
            if (!wasSetup)
                RefreshEntries();

            rectTransf = GetComponent<RectTransform>();
            focusTarget = GetComponentInParent<FocusTarget>();
            if (focusTarget != null)
            {
                focusTarget.Focused += OnFocused;
                focusTarget.Unfocused += OnUnfocused;
            } 
        }

        public void RefreshEntries()
        {
            RefreshEntries(baseEntries);
        }


        private void RefreshEntries(IEnumerable<Entry> entries)
        {
            wasSetup = true;
            
            Clear();

            var parent = GetElementsParent();
            // Example: after SetEntryVisible("delete", false), an entry with id "delete" is
            // skipped here while entries with no id still appear.
            var validEntries = entries.Where(IsEntryVisible);
            foreach (var entry in validEntries.ToArray())
            {
                var element = Instantiate(elementPrefab, parent);
                element.Show(entry.inputActionRef, entry.resultText);
                // The listener is added after Show, so refreshes raised during Show do not reach
                // RefreshLayout.
                element.RefreshedEvent.AddListener(RefreshLayout);

                // Dictionary.Add throws if two visible entries share the same action reference
                // name.
                prompts.Add(entry.inputActionRef.name, element);
            }

            // Force refresh (good only for one frame)
            LayoutUtils.RefreshLayoutGroupsImmediateAndRecursive(gameObject);
            foreach (var t in extraLayoutsToRefresh)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(t);
            }
        }
        
        /// <summary>
        /// Only records the flag; nothing changes on screen until RefreshEntries runs.
        /// </summary>
        public void SetEntryVisible(string id, bool visible)
        {
            entryVisibility[id] = visible;
        }

        private bool IsEntryVisible(Entry e)
        {
            // No Id = no entry = always visible
            // No entry = default true
            if (string.IsNullOrEmpty(e.id)
                || !entryVisibility.ContainsKey(e.id))
            {
                return true;
            }
            
            return entryVisibility[e.id];
        }

        void RefreshLayout()
        {
            LayoutRebuilder.ForceRebuildLayoutImmediate(rectTransf);
        }

        void Clear()
        {
            foreach (Transform child in GetElementsParent())
            {
                var obj = child.gameObject;
                // Deactivating first hides the child and drops it from layout at once, since
                // Destroy only takes effect at the end of the frame.
                obj.SetActive(false);
                Destroy(obj);
            }
            
            prompts.Clear();
        }
                
        /// <summary>
        /// The focus handlers are attached in Start, so focus changes before Start do not toggle
        /// the panel.
        /// </summary>
        void OnFocused(FocusChangeContextImpl ctx)
        {
            gameObject.SetActive(true);
        }
        
        void OnUnfocused(FocusChangeContextImpl ctx)
        {
            gameObject.SetActive(false);
        }

        void OnDestroy()
        {
            if (focusTarget != null)
            {
                focusTarget.Focused -= OnFocused;
                focusTarget.Unfocused -= OnUnfocused;
            }
        }


        [UsedImplicitly]
        public void DisplayDeletionPrompt()
        {
            // Does nothing if no prompt for that action was built, for example when its entry was
            // hidden.
            if (prompts.TryGetValue(DeleteInputActionName, out var prompt))
            {
                prompt.gameObject.SetActive(true);
            }
        }
        
        
        [UsedImplicitly]
        public void DoNotDisplayDeletionPrompt()
        {
            if (prompts.TryGetValue(DeleteInputActionName, out var prompt))
            {
                prompt.gameObject.SetActive(false);
            }
        }
        
        [UsedImplicitly]
        public void DisplayInfoPrompt()
        {
            if (prompts.TryGetValue(InfoInputActionName, out var prompt))
            {
                prompt.gameObject.SetActive(true);
            }
        }
        
        
        [UsedImplicitly]
        public void DoNotDisplayInfoPrompt()
        {
            if (prompts.TryGetValue(InfoInputActionName, out var prompt))
            {
                prompt.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Elements live under elementsParentOverride when set, otherwise directly under this
        /// panel; Clear destroys every child of that parent, not only created prompts.
        /// </summary>
        private Transform GetElementsParent()
        {
            return elementsParentOverride != null
                ? elementsParentOverride
                : transform;
        }
    }
}
