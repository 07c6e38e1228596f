/*
 * Menu node that binds a Toggle element to a BoolVariable: the toggle starts from the variable,
 * writes to it on each change and rereads it whenever the toggle is re-enabled.
 */
using LanraRen.Blackboards;
using LanraRen.Common.Utils;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class BoolVariableToggleActionNode : BasicActionMenuActionNode<Toggle>
    {
        public BoolVariable var;

        protected override string GetDefaultId()
        {
            return "toggle";
        }

        protected override void SetupElement(Toggle instance, ActionMenu menu, UnityEngine.RectTransform panel)
        {
            RefreshInstance(instance);

            instance.onValueChanged.AddListener(OnToggle);
            // Resyncing on enable shows changes made elsewhere while the menu was hidden;
            // SetIsOnWithoutNotify keeps that refresh from writing back through OnToggle.
            instance.gameObject.AddComponent<OnEnableTrigger>().result.AddListener(() =>
            {
                RefreshInstance(instance);
            });
        }

        private void RefreshInstance(Toggle instance)
        {
            instance.SetIsOnWithoutNotify(var.Value);
        }

        private void OnToggle(bool up)
        {
            var.Value = up;
        }
    }
}
