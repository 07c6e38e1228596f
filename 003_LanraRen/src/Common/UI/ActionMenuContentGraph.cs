/*
 * Node-graph asset describing one action menu's content. On enable it finds or creates its single
 * base node through SetupStartingNode, and forwards tab and action queries to it. On validate it
 * caches the element set's keys, which GetIds returns for the IIdSetSource interface.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.Common.UI
{
    [NodeGraph.RequireNode(typeof(ActionMenuContentBaseNode))]
    [CreateAssetMenu(menuName = "Common/UI/Action Menu/Content")]
    public class ActionMenuContentGraph : NodeGraph, IIdSetSource
    {
        public ActionMenuContentBaseNode BaseNode { get; private set; }

        private string[] ids;

        public IEnumerable<ActionMenuActionNode> GetAllActions() => BaseNode.GetAllActions();
        public IEnumerable<ActionMenuTabNode> GetAllTabs() => BaseNode.GetAllTabs();

        void OnEnable()
        {
            BaseNode = this.SetupStartingNode<ActionMenuContentBaseNode>();
        }
        
        void OnValidate()
        {
            // OnValidate can run before OnEnable has assigned the base node, so nothing is cached
            // then.
            if (BaseNode == null) return;

            // With no element set assigned, ids becomes an empty array rather than staying unset.
            ids = (BaseNode.elementSet != null)
                ? BaseNode.elementSet.elements.Keys.ToArray()
                : new string[] { };
            
        }

        string[] IIdSetSource.GetIds() => ids;
    }
}
