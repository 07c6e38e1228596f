/*
 * Shows a localized inspect message while the player is inside this trigger and hides it on exit.
 * On entry the text is looked up in the GameStrings table for the selected locale, keyed by
 * localizationId. It can optionally have dialogue variables filled in, and it is shown anchored at
 * DialogueUtils.SelfOrMouth(transform).
 */
using LanraRen.Basics;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Interactables;
using UnityEngine;
using UnityEngine.Localization;
using UnityEngine.Localization.Settings;
using UnityEngine.Serialization;

namespace LanraRen.BloodlessGame.Content
{
    public class HoverInspectMessage : ObjectTrigger<PlayerCharacter>, ISpeaker
    {
        [SerializeField] Transform mouth;
        public Transform Mouth => mouth;

        public bool showInstantly = true;
        /// <summary>
        /// FormerlySerializedAs keeps values that were saved under the old field name.
        /// </summary>
        [FormerlySerializedAs("isChatbox")]
        [SerializeField] bool isChatBox = true;
        public bool applyYarnVariables;
        public string localizationId;

        public void SetMessage(string value)
        {
            throw new System.NotImplementedException("feature regression from localization, can't override inspect line");
        }

        protected override void OnTriggered(PlayerCharacter obj)
        {
            // The locale and table are looked up again on each entry, so a locale change takes
            // effect the next time the player enters.
            var localizationSettings = LocalizationSettings.Instance;
            var stringDatabase = localizationSettings.GetStringDatabase();
            var locale = localizationSettings.GetSelectedLocale();
            var table = stringDatabase.GetTable("GameStrings", locale);
            var text = table.GetEntry(localizationId).GetLocalizedString();
            if (applyYarnVariables)
                text = DialogueManager.Instance.ApplyVariablesToText(text);
            DialogueManager.Instance.ShowInspect(DialogueUtils.SelfOrMouth(transform), text, showInstantly, isChatBox);
        }

        protected override void OnExit(PlayerCharacter target)
        {
            // Passes the same anchor that OnTriggered used to show the message.
            DialogueManager.Instance.HideInspect(DialogueUtils.SelfOrMouth(transform));
        }

        void Start()
        {
        }

        public enum Mode
        {
            MessageField,
            YarnLine,
        }
    }
}
