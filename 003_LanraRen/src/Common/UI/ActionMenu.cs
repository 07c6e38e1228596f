/*
 * Builds the action menu's tab pages once, on Awake. It gathers content graphs from extraContent,
 * followed by content when that field is set. If addAllTab is on, it adds an "ALL" tab first,
 * holding every action from every graph. It then adds one tab per tab node, following graph order
 * and each graph's own tab order. Each tab instantiates tabContentPrefab, and each action builds
 * its element inside that page. The finished tab list goes to tabPanel, when one is assigned.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using XNode;


namespace LanraRen.Common.UI
{
    public class ActionMenu : MonoBehaviour
    {
        public ActionMenuContentGraph content;
        public ActionMenuContentGraph[] extraContent;
        
        public bool addAllTab = true;
        
        public TabPanel tabPanel;
        public RectTransform tabContentPrefab;
        public RectTransform tabContentParent;

        /// <summary>
        /// content is appended after extraContent, so its tabs and actions come last; with content
        /// null, only extraContent is used.
        /// </summary>
        private IEnumerable<ActionMenuContentGraph> AllContent
        {
            get
            {
                return content == null ? extraContent : extraContent.Append(content);
            }
        }


        private List<TabPanel.Tab> tabs;

        
        void Awake()
        {
            SpawnContent();
        }

        private void SpawnContent()
        {
            // Reset on each spawn so SpawnTab can append tabs in creation order, which is the
            // order tabPanel receives.
            tabs     = new List<TabPanel.Tab>();
            var tabNodes = AllContent.SelectMany(c => c.GetAllTabs());

            if (addAllTab)
            {
                SpawnTab("ALL", AllContent.SelectMany(c => c.GetAllActions()).ToArray());
            }

            foreach (var tabNode in tabNodes)
            {
                SpawnTab(tabNode);
            }
            
            if (tabPanel != null) tabPanel.Setup(tabs.ToArray());
        }

        private void SpawnTab(ActionMenuTabNode tabNode)
        {
            SpawnTab(tabNode.displayName, tabNode.GetAllActions());
        }
        
        private void SpawnTab(string title, IEnumerable<ActionMenuActionNode> actions)
        {
            //spawnPrefab
            var tab = new TabPanel.Tab();
            tab.title = title;
            tabs.Add(tab);
            
            tab.content = SpawnTabContentPrefab();

            // Elements go under an ActionMenuContent inside the spawned prefab if one exists, else
            // under the prefab root; the cast requires that object to have a RectTransform.
            var parent = tab.content.GetComponentInChildren<ActionMenuContent>()?.transform ?? tab.content.transform;
            
            foreach (var action in actions)
            {
                action.BuildElement(this, (RectTransform)parent);
            }
        }

        private RectTransform SpawnTabContentPrefab() => Instantiate(tabContentPrefab, tabContentParent);
        
        
    }
}
