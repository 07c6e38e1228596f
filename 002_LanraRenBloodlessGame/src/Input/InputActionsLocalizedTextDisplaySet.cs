/*
 * Shows an input action as text resolved from a LocalizedString; an action not in strings returns
 * false so the fallback set is tried.
 */
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.Localization;

namespace LanraRen.BloodlessGame.Input
{
    [CreateAssetMenu(menuName = "Bloodless/Input/Input Display - Localized Text Set")]
    public class InputActionsLocalizedTextDisplaySet : InputActionsDisplaySetBase
    {
        public GenericDictionary<InputActionReference, LocalizedString> strings;

        protected override bool TryPerformSetup(InputInstructionElement element)
        {
            if (!strings.TryGetValue(element.InputActionRef, out var locString)) 
                return false;
            
            // Resolved once, synchronously, per Setup call; the shown text follows a locale change
            // only when the element is set up again.
            element.SetupAction(locString.GetLocalizedString());
            return true;

        }
    }
}
