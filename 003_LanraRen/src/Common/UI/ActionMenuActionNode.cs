/*
 * Base graph node for an action menu entry that builds its element inside a panel and can be
 * checked against an element set.
 */
using UnityEngine;
using XNode;

namespace LanraRen.Common.UI
{
    public abstract class ActionMenuActionNode : Node
    {
        [Input] public ActionMenuConnections.ToItem parent;
        public abstract GameObject BuildElement(ActionMenu menu, RectTransform panel);

        public virtual void ValidateWith(ActionMenuElementSet elementSet)
        {
            
        }
    }
}
