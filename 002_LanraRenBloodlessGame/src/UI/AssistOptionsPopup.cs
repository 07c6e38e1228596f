using LanraRen.Basics;
using LanraRen.BloodlessGame.Options;
using LanraRen.Common.UI;

namespace LanraRen.BloodlessGame.UI
{
    /// <summary>
    /// Assist options screen. Like the main options popup, it loads the saved values into its menu
    /// when enabled and saves them on close.
    /// </summary>
    public class AssistOptionsPopup : Popup
    {
        private ActionMenuContentGraph content => GetComponent<ActionMenu>().content;

        private void OnEnable()
        {
            MonoSingleton<OptionsManager>.Instance.LoadOptions(content);
        }

        protected override void OnClose()
        {
            MonoSingleton<OptionsManager>.Instance.SaveOptions(content);
        }
    }
}
