/*
 * Base for menu nodes whose element is a prefab wrapped in a shared frame with a text label.
 * BuildElement spawns the frame into the panel, then spawns the label and the prefab chosen by id
 * from the graph's element set into that frame. It links their selection effects, finds a T in the
 * spawned prefab and hands it to SetupElement. The node also acts as an IDisplayableItem that
 * exposes its name and localization id, with no description or icon.
 */
using System;
using LanraRen.Common.Xnode;
using LanraRen.SteamIntegration;
using UnityEngine;
using UnityEngine.UI;
using XNode;
using Object = UnityEngine.Object;

namespace LanraRen.Common.UI
{
    public abstract class BasicActionMenuActionNode<T> : ActionMenuActionNode, IDisplayableItem where T : MonoBehaviour
    {
        [SerializeField]
        private bool showOnConsoles = true;

        [SerializeField]
        private bool showOnSteamDeck = true;
        
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the old field name.
        /// </summary>
        [UnityEngine.Serialization.FormerlySerializedAs("displayName")]
        public string unlocalizedName;
        
        [FromIdSet]
        public string id;
        
        [UnityEngine.Serialization.FormerlySerializedAs("descriptionLocalizationId")]
        public string localizationId;

        protected abstract string GetDefaultId();
        protected abstract void SetupElement(T instance, ActionMenu menu, RectTransform panel);

        protected override void Init()
        {
            // An empty id is filled with the subclass default, so a fresh node picks a prefab
            // without any setup.
            RefreshDefaultId();
        }
        
        private void RefreshDefaultId()
        {
            if (string.IsNullOrEmpty(id))
            {
                id = GetDefaultId();
            }
        }
        
        public override GameObject BuildElement(ActionMenu menu, RectTransform panel)
        {
            // When showOnSteamDeck is off and the game runs on a Steam Deck, the caller gets null
            // and no element is built.
            if (!showOnSteamDeck && SteamIntegrationManager.Instance.IsRunningOnSteamDeck)
            {
                return null;
            }
            
            var element = InstanitateElement(menu, panel);

            //adds the single element functionality
            var selectable = element.GetComponentInChildren<Selectable>();
            if (selectable != null)
            {
                // The first Selectable in the element gets a ScrollToMeWhenSelected component; an
                // element without one is left as it is.
                selectable.gameObject.AddComponent<ScrollToMeWhenSelected>();
            }

            // SetupElement receives null if the spawned prefab holds no T.
            SetupElement(element.GetComponentInChildren<T>(), menu, panel);
            
            return element;
        }
        
        private GameObject InstanitateElement(ActionMenu menu, RectTransform panel)
        {
            var graph = (ActionMenuContentGraph)this.graph;
            var set = graph.BaseNode.elementSet;
            
            GameObject spawnedFrame = UnityEngine.Object.Instantiate(set.basicFrame,panel);
            GameObject spawnedLabel = UnityEngine.Object.Instantiate(set.label,spawnedFrame.transform);
            spawnedLabel.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = unlocalizedName; 
            
            // The content prefab is looked up by id, so the id must be a key of the set's
            // elements.
            GameObject spawnedContent = UnityEngine.Object.Instantiate(set.elements[id],spawnedFrame.transform);

            var labelPropagator = spawnedLabel.GetComponent<SelectionEffectPropagator>();
            var framePropagator = spawnedFrame.GetComponent<SelectionEffectPropagator>();
            SelectionEffectPropagator sourcePropagator = null;

            // A source propagator on the content is found or created only when the label or the
            // frame has a propagator for it to feed.
            if (labelPropagator != null || framePropagator != null)
            {
                sourcePropagator = SelectionEffectPropagator.FindOrCreateSourcePropagator(spawnedContent);
            }

            if (labelPropagator != null)
            {
                SelectionEffectPropagator.ConnectPropagators(sourcePropagator, labelPropagator);
            }

            if (framePropagator != null)
            {
                SelectionEffectPropagator.ConnectPropagators(sourcePropagator, framePropagator);
            }
            

            var manualUIElement = spawnedFrame.GetComponentInChildren<ManualUIElement>();
            if (manualUIElement != null)
            {
                // A ManualUIElement under the frame is initialized with this node.
                manualUIElement.Init(this);                
            }
            
            // The content is returned rather than the frame, so the Selectable and T lookups in
            // BuildElement, and its caller, see only the prefab.
            return spawnedContent;
        }
        
        public string Name => unlocalizedName;
        public string[] Description => Array.Empty<string>();
        public string LocalizationId => localizationId;
        public Sprite Icon => null;
        public bool IsSelectable => true;

        public object GetData(string id)
        {
            return null;
        }

        public override void ValidateWith(ActionMenuElementSet elementSet)
        {
            base.ValidateWith(elementSet);
            
        }
    }
}
