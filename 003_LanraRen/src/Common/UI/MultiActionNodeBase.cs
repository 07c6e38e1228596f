/*
 * Action node that fires every action node connected to its actions output, in array order.
 */
using LanraRen.Common.Xnode;

namespace LanraRen.Common.UI
{
    public class MultiActionNodeBase : ActionButtonActionNodeBase
    {
        public ActionMenuConnections.ToItem actions;

        private ActionButtonActionNodeBase[] children;

        protected override void Init()
        {
            // The connected nodes are gathered once in Init and reused by each Fire.
            children = this.GetOutputsArray<ActionButtonActionNodeBase>("actions");
        }

        public override void Fire()
        {
            foreach (var child in children)
            {
                child.Fire();
            }
        }
    }
}
