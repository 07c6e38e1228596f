/*
 * Base for action-menu nodes whose element is a Button: every built button calls the subclass's
 * Fire when clicked.
 */
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public abstract class ActionButtonActionNodeBase : BasicActionMenuActionNode<Button>
    {
        public abstract void Fire();

        protected override string GetDefaultId() => "button";

        protected override void SetupElement(Button instance, ActionMenu menu, UnityEngine.RectTransform panel)
        {
            instance.onClick.AddListener(Fire);
        }
    }
}
