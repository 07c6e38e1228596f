/*
 * Root node of an action-menu graph. Its "tabs" output yields the connected tab nodes sorted by
 * ascending editor y position. GetAllActions flattens each tab's actions in that tab order.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.Common.UI
{
    public class ActionMenuContentBaseNode : Node
    {
        [Output] public ActionMenuConnections.ToTab tabs;

        public ActionMenuElementSet elementSet; //used to draw stuff in editor

        public IEnumerable<ActionMenuActionNode> GetAllActions() => GetAllTabs().SelectMany(t => t.GetAllActions());
        
        public IEnumerable<ActionMenuTabNode> GetAllTabs() => this.GetOutputsArray<ActionMenuTabNode>("tabs").OrderBy(t => t.position.y);
    }
}
