/*
 * Menu node that binds a Toggle element to a FlagVariable: the toggle starts from IsUp, forces the
 * flag on each change and rereads it whenever the toggle is re-enabled.
 */
using LanraRen.Blackboards;
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace LanraRen.Common.UI
{
    public class FlagVariableToggleActionNode : BasicActionMenuActionNode<Toggle>
    {
        public FlagVariable var;

        protected override string GetDefaultId()
        {
            return "toggle";
        }

        protected override void SetupElement(Toggle instance, ActionMenu menu, RectTransform panel)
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
            instance.SetIsOnWithoutNotify(var.IsUp);
        }

        private void OnToggle(bool up)
        {
            var.ForceValueTo(up);
        }
    }
}
