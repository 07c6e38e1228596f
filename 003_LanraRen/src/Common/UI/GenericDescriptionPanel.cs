/*
 * Shows an item's name, labels and description, and splits the description into pages that a bound
 * input action cycles through. When showSelection is set, the panel listens to the nearest parent
 * selection provider and redraws whenever that selection changes. Show stores the item and sets
 * the name and labels. RefreshDescription then builds the page array and the indicator, and
 * ShowPage writes one page. If nothing was shown before Start, Start falls back to an empty item.
 */
using System.Linq;
using LanraRen.Common.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class GenericDescriptionPanel : MonoBehaviour
    {
        public TextMeshProUGUI nameLabel;
        public TextMeshProUGUI descriptionText;
        public LabelSet labelSet;
        
        [FormerlySerializedAs("pagingIndicator")]public GameObject pageIndicatorContainer;
        public PageIndicator pageIndicator;
        public TextMeshProUGUI pagesLabel;
        public InputActionReference pageInput;

        public bool showSelection = true;

        public bool splitParagraphs;
        public bool customSplit;

        private ISelectionProvider owner;
        private IDisplayableItem item;
        private readonly EmptyItem emptyItem = new EmptyItem();
        private string[] description;
        private int currPage;
        private bool initialized;

        private void Awake()
        {
            // Stays hidden until RefreshDescription finds more than one page.
            pageIndicatorContainer.gameObject.SetActive(false);
        }

        private void Start()
        {
            pageInput.action.performed += OnPageSwitchPress;
            if (showSelection)
            {
                owner = GetComponentInParent<ISelectionProvider>();
                owner.SelectionChanged += OnSelectionChanged;
            }
            // Only falls back to the empty item if Show was not already called before Start.
            if(item==null)
                ShowEmpty();
            initialized = true;
        }

        private void OnDestroy()
        {
            // Start subscribes the handlers, so if Start never ran, for example on an object that
            // was never enabled, there is nothing to unsubscribe.
            if (!initialized)
                return;
            pageInput.action.performed -= OnPageSwitchPress;
            if (owner != null)
                owner.SelectionChanged -= OnSelectionChanged;
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }

        public void ShowEmpty()
        {
            Show(emptyItem);
        }

        public void Show(IDisplayableItem item)
        {
            this.item = item;
            nameLabel.text = item.Name;
            if (labelSet != null)
                labelSet.Refresh(item);
            RefreshDescription(item);
        }

        private void RefreshDescription(IDisplayableItem item)
        {
            // When the description text is missing or inactive, the stored pages are left as they
            // were, so paging keeps using the previous item's description.
            if (descriptionText == null || !descriptionText.gameObject.activeSelf)
                return;

            description = item.Description;
            // splitParagraphs takes precedence over customSplit. Pieces of two characters or fewer
            // are dropped: "A\n\nLong text" splits into "A", "" and "Long text", which leaves one
            // page.
            if (splitParagraphs)
            {
                description = description
                    .SelectMany(d => d.Split('\n').Where(s => s.Length > 2))
                    .ToArray();
            }
            else if (customSplit)
            {
                description = description
                    .SelectMany(d => d.Split("//").Where(s => s.Length > 2))
                    .ToArray();
            }

            var isMultipage = description.Length > 1;
            pageIndicatorContainer.gameObject.SetActive(isMultipage);
            if (isMultipage)
                pageIndicator.Build(0, description.Length);

            ShowPage(0);
            // Forces the indicator container's layout to update in the same frame after it was
            // shown or hidden.
            LayoutRebuilder.ForceRebuildLayoutImmediate(pageIndicatorContainer.GetComponent<RectTransform>());
        }

        private void ShowPage(int index)
        {
            currPage = index;
            pagesLabel.text = $"{currPage + 1}/{description.Length}";
            // An empty description clears the text instead of indexing into the array.
            descriptionText.text = description.Length == 0 ? "" : description[currPage];
            if(pageIndicator.isActiveAndEnabled)
                pageIndicator.SetValue(index);
        }

        private void OnSelectionChanged(IItemUIElement obj)
        {
            Show(obj.LocalizedItem);
        }

        private void OnPageSwitchPress(InputAction.CallbackContext obj)
        {
            if (!isActiveAndEnabled || description == null || description.Length == 0)
                return;

            // Wraps back to the first page: with three pages, index 2 advances to 0.
            ShowPage((currPage + 1) % description.Length);
        }

        /// <summary>
        /// Placeholder with an empty name and no description, so the panel shows blank text and no
        /// page indicator.
        /// </summary>
        public class EmptyItem : IDisplayableItem
        {
            public string Name => "";
            public string[] Description => new string[0];
            public string LocalizationId => "";
            public Sprite Icon => null;
            public bool IsSelectable => false;
            public object GetData(string id) => null;
        }
    }
}
