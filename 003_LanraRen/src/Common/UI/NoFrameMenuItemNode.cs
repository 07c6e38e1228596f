/*
 * Menu node that spawns its element prefab straight into the panel, with no frame or label. It can
 * also point the element's localized text at an entry of the GameStrings table.
 */
using LanraRen.Common.Xnode;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Tables;
using XNode;
using Object = UnityEngine.Object;

namespace LanraRen.Common.UI
{
    public class NoFrameMenuItemNode : ActionMenuActionNode
    {
        [SerializeField]
        private bool showOnConsoles = true;

        [FromIdSet]
        public string id;
        public string localizationId;

        protected override void Init()
        {
        }

        public override GameObject BuildElement(ActionMenu menu, RectTransform panel)
        {
            // On a console platform with showOnConsoles off, it returns null and no element is
            // built.
            if (!showOnConsoles && Application.isConsolePlatform)
            {
                return null;
            }
            
            // The prefab is looked up by id in the base node's element set, so the id must be one
            // of its keys.
            GameObject spawnedContent = Object.Instantiate(((ActionMenuContentGraph)graph).BaseNode.elementSet.elements[id], panel);
            
            var localizeStringEvent = spawnedContent.GetComponentInChildren<LocalizeStringEvent>();
            // The text is rebound only when the prefab has a LocalizeStringEvent and a
            // localization id is set; otherwise the prefab keeps its own string.
            if (localizeStringEvent != null && !string.IsNullOrEmpty(localizationId))
            {
                localizeStringEvent.StringReference = new LocalizedString((TableReference)"GameStrings", (TableEntryReference)localizationId);
            }
            
            return spawnedContent;
        }
    }
}
