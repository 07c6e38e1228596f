/*
 * Graph node for one menu tab: displayName titles the tab, and its "items" output lists that tab's
 * actions.
 */
using System.Collections.Generic;
using System.Linq;
using LanraRen.Common.Xnode;
using XNode;

namespace LanraRen.Common.UI
{
    public class ActionMenuTabNode : Node
    {
        public enum OrderMode { xPos, yPos }
        
        [Input] public ActionMenuConnections.ToTab parent;

        [Output] public ActionMenuConnections.ToItem items;

        public OrderMode orderMode = OrderMode.yPos;

        public string displayName;

        /// <summary>
        /// Sorts connected action nodes by editor position on the chosen axis; e.g. with xPos,
        /// items at x = 300, 100 and 200 come back as 100, 200, 300.
        /// </summary>
        public IEnumerable<ActionMenuActionNode> GetAllActions()
            => this.GetOutputsArray<ActionMenuActionNode>("items")
            .OrderBy(i => orderMode switch
            {
                OrderMode.xPos => i.position.x,
                OrderMode.yPos => i.position.y,
                _ => throw new System.ArgumentOutOfRangeException()
            });
    }
}
