/*
 * UI element for one displayable item. Setup wraps the item in a LocalizedDisplayableItem from the
 * default table, then Refresh fills the icon, labels, toggles, an optional LabelSet and the custom
 * setters. Every piece of data is looked up by string id, first through ItemDataFinderBase
 * components on the same object and then through the item itself. A button click runs the override
 * trigger if one is set, otherwise the first ItemElActionBase that succeeds, and then raises the
 * success or failure event.
 */
using System.Linq;
using JammerTools;
using LanraRen.Common.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    /// <summary>
    /// The required notificator reports selection of this element to the enclosing
    /// ISelectionNotifiable.
    /// </summary>
    [RequireComponent(typeof(ItemSelectionNotificator))]
    public class GenericItemElement : MonoBehaviour, IItemUIElement
    {
        [System.Serializable]
        public class ToggleEntry
        {
            [FormerlySerializedAs("text")] public string id;

            public GameObject gameObject;
        }

        [System.Serializable]
        public class UIElementSetterEntry
        {
            /// <summary>
            /// SerializeReference lets each entry hold any concrete CustomUIElementSetter subclass,
            /// chosen per instance.
            /// </summary>
            [SerializeReference]
            public CustomUIElementSetter setter;
        }


        public GenericDictionary<string, TextMeshProUGUI> labels;
        public UIElementSetterEntry[] customSetters;

        /// <summary>
        /// Each entry's object is shown or hidden from the data under its id, following the rules
        /// in RefreshToggles.
        /// </summary>
        [FormerlySerializedAs("toggleByTextPresence")]
        public ToggleEntry[] toggleByData;
        public Image icon;
        public Image frame;
        public Button button;
        public UnityEvent actionSuccessEvent;
        public UnityEvent actionFailureEvent;

        private ItemDataFinderBase[] dataFinders;
        private ItemElActionBase[] clickActions;
        private LabelSet labelSet;

        public LocalizedDisplayableItem LocalizedItem { get; private set; }

        private ITrigger actionOverrideTrigger;


        private void Awake()
        {
            // Finders and actions are cached once, in component order. That order decides which
            // finder answers first and which action runs first.
            dataFinders = GetComponents<ItemDataFinderBase>();
            clickActions = GetComponents<ItemElActionBase>();
            labelSet = GetComponent<LabelSet>();
            button.onClick.AddListener(OnClick);
        }

        public void Setup(IDisplayableItem item)
        {
            // Refresh reads LocalizedItem, so Setup must run before any Refresh.
            LocalizedItem = LocalizedDisplayableItem.GenerateFromDefaultTable(item);
            Refresh();
        }

        GameObject IItemUIElement.gameObject => base.gameObject;

        public void AddActionOverride(ITrigger trigger)
        {
            // Only one override is kept, and a later call replaces it. While an override is set,
            // it takes over every click.
            actionOverrideTrigger = trigger;
        }


        /// <summary>
        /// Also subscribed to wardrobe changes by RefreshOnWardrobeChange.
        /// </summary>
        public void Refresh()
        {
            RefreshIcon();
            RefreshLabels();
            RefreshToggles();
            RefreshLabelSet();
            RefreshCustomSetters();
        }

        private void RefreshCustomSetters()
        {
            foreach (UIElementSetterEntry entry in customSetters)
            {
                entry.setter.Fire(LocalizedItem);
            }
        }

        private void RefreshLabelSet()
        {
            if (labelSet != null)
            {
                labelSet.Refresh(LocalizedItem);
            }
        }

        private void RefreshToggles()
        {
            foreach (ToggleEntry toggle in toggleByData)
            {
                object data = GetData(toggle.id);
                // A bool shows the object only when it is true. Any other non-null value shows it,
                // so an amount of 0 still shows it, and null hides it.
                bool enable = data is bool ? data.Equals(true) : data != null;
                toggle.gameObject.SetActive(enable);
            }
        }

        private void RefreshLabels()
        {
            foreach ((string label, TextMeshProUGUI text) in labels)
            {
                Debug.Log($"Updated label {label} : {GetData(label)}");
                switch (GetData(label))
                {
                    // Arrays such as a description split into lines show only their first entry;
                    // an empty array gives null text.
                    case string[] stringVal:
                        text.text = stringVal.FirstOrDefault();
                        break;
                    case var o:
                        // Null data leaves the label empty instead of throwing.
                        text.text = o?.ToString();
                        break;
                }
            }
        }

        private void RefreshIcon()
        {
            if (icon == null)
                return;
            icon.sprite = LocalizedItem.Icon;
            // The icon object is hidden when the item has no sprite, so no blank image stays
            // visible.
            icon.gameObject.SetActive(LocalizedItem.Icon != null);
        }

        private void OnClick()
        {
            if (TryRunAnyAction())
            {
                OnActionSuccess();
            }
            else
            {
                OnActionFail();
            }
        }

        private bool TryRunAnyAction()
        {
            // An override counts as success without consulting any click action.
            if (actionOverrideTrigger != null)
            {
                Debug.Log("Action override triggered");
                actionOverrideTrigger.Fire();
                return true;
            }

            foreach (ItemElActionBase itemAction in clickActions)
            {
                // Actions are tried in order, and the first one returning true ends the search. If
                // none returns true, the click counts as a failure.
                if (itemAction.TryRun())
                {
                    return true;
                }
            }
            return false;
        }


        private void OnActionSuccess()
        {
            actionSuccessEvent.Invoke();
        }

        private void OnActionFail()
        {
            actionFailureEvent.Invoke();
        }


        private object GetData(string id)
        {
            // Finder data wins. For example, a finder returning "3" for "amount" hides the item's
            // own amount, and the item is asked only when every finder returns null.
            return TryGetDataFromFinders(id) ?? LocalizedItem.GetData(id);
        }

        private object TryGetDataFromFinders(string id)
        {
            object data = null;
            // The empty fallback covers a call made before Awake has cached the finders.
            foreach (ItemDataFinderBase dataFinder in dataFinders ?? System.Array.Empty<ItemDataFinderBase>())
            {
                data = dataFinder.TryGetData(LocalizedItem, id);
                if (data != null)
                {
                    break;
                }
            }

            return data;
        }
    }
}
