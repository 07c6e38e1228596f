/*
 * Represents one area on the map screen. In Awake it registers with the parent MapPanel and hooks
 * its button; in Display mode it also switches its selection effects to manual control, driven by
 * the panel's MapPanelManualSelection. Pin spots mark it discovered before the panel's Start calls
 * Init, which then hides undiscovered content or applies the palette color. Selecting a discovered
 * node that has a description raises a shared info-button flag through a tracked value, and
 * deselecting or destroying the node lowers it. Clicking such a node opens a popup with its name
 * and description.
 */
using DG.Tweening;
using JetBrains.Annotations;
using LanraRen.Blackboards;
using LanraRen.BloodlessGame.UI.Map.PinBoard;
using LanraRen.BloodlessGame.UI.Popups;
using LanraRen.Common.Rendering;
using LanraRen.Common.UI;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Localization;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Popup = LanraRen.Common.UI.Popup;

using LanraRen.Basics.Utils;
using UnityEngine.EventSystems;

namespace LanraRen.BloodlessGame.UI.Map.Nodes
{
    public class MapNode : MonoBehaviour, ISelectHandler, IDeselectHandler
    {
        public MapPanel Panel { get; private set; }

        /// <summary>
        /// Name does not use localization and is used internally
        /// </summary>
        [FormerlySerializedAs("DisplayName")] [SerializeField]
        public string DebugDisplayName;

        public LocalizedString locationName;
        [SerializeField] private LocalizedString description;

        [SerializeField] private RectTransform content;
        [SerializeField] private Transform selectionPosOverride;

        public PaletteAsset palette;
        [SerializeField] private int colorIndex;
        [SerializeField] private bool disableDescription;

        public bool IsDiscovered { get; private set; }

        private Image img;
        private SelectionEffect[] selectionEffects;

        private MapPanelManualSelection manualSelection;
        
        /// <summary>
        /// Falls back to the node's own transform when no override is assigned.
        /// </summary>
        public Vector3 SelectionPosition => (selectionPosOverride != null ? selectionPosOverride : transform).position;
        
        [SerializeField]
        private FlagVariable displayInfoButton;
        private TrackedVariable<bool> enableFlag;
        
        private void Awake()
        {
            enableFlag = new TrackedVariable<bool>(false, OnEnableFlagChanged);
            
            Panel = GetComponentInParent<MapPanel>();
            Panel.RegisterNode(this);
            
            GetComponent<Button>().onClick.AddListener(OnButtonClick);

            img = GetComponent<Image>();
            selectionEffects = GetComponents<SelectionEffect>();

            if (Panel.mode == MapPanel.Mode.Display)
            {
                SetupDisplayLogic();
            }

            // Marks Awake as complete, so OnDestroy only touches enableFlag once it has been
            // created.
            initialized = true;
        }

        private void SetupDisplayLogic()
        {
            manualSelection = Panel.GetComponent<MapPanelManualSelection>();
            manualSelection.NodeChanged += RefreshManualSelection;
            
            foreach (var selection in selectionEffects)
            {
                selection.mode = SelectionEffect.Mode.Manual;
            }
        }

        private bool initialized;
        private void OnDestroy()
        {
            if(initialized)
                enableFlag.Value = false;
        }

        private void RefreshManualSelection()
        {
            foreach (var selection in selectionEffects)
            {
                // Each effect is selected only when this node is the current manual selection, so
                // switching to another node deselects the previous one.
                selection.SetSelected(manualSelection.SelectedNode == this);
            }
        }

        public void Init()
        {
            // Undiscovered nodes keep their content hidden and return before coloring, so their
            // Image keeps whatever color it already has.
            if (!IsDiscovered)
            {
                content.gameObject.SetActive(false);
                return;
            }
            
            img.color = palette.GetColor(colorIndex);
            GetComponent<ColorWithUISelection>().RefreshColors();
        }

        public void SetToDiscovered()
        {
            IsDiscovered = true;
            content.gameObject.SetActive(true);
        }

        public void Select()
        {
            // In Display mode the EventSystem selection is left alone, and selection goes through
            // the manual selection instead.
            if (Panel.mode == MapPanel.Mode.Navigate)
            {
                UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);
            }
        }
        
        private void OnButtonClick()
        {
            if(IsDiscovered &&!disableDescription)
            {
                Popup.Spawn<GenericInfoPopup>().Setup(locationName.GetLocalizedString(), description.GetLocalizedString());
            }
        }

        [UsedImplicitly]
        public void OnSelect(UnityEngine.EventSystems.BaseEventData eventData)
        {
            // Example: a discovered node with disableDescription false raises the flag, while an
            // undiscovered node or one with descriptions disabled sets it to false.
            enableFlag.Value = IsDiscovered && !disableDescription;
        }

        [UsedImplicitly]
        public void OnDeselect(BaseEventData eventData)
        {
            enableFlag.Value = false;
        }

        private void OnEnableFlagChanged(bool a, bool value)
        {
            if (value)
            {
                displayInfoButton.Raise();
            }
            else
            {
                displayInfoButton.Lower();
            }
        }
    }
}
