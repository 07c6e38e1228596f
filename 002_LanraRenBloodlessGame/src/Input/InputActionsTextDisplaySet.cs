/*
 * Shows an input action as fixed, unlocalized text from strings; an action not in the table
 * returns false so the base class moves on to fallbackSet.
 */
using LanraRen.Common.Utils;
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.BloodlessGame.Input
{
    [CreateAssetMenu(menuName = "Bloodless/Input/Input Display - Text Set")]
    public class InputActionsTextDisplaySet : InputActionsDisplaySetBase
    {
        public GenericDictionary<InputActionReference, string> strings;

        protected override bool TryPerformSetup(InputInstructionElement element)
        {
            if (!strings.TryGetValue(element.InputActionRef, out var text)) 
                return false;
            
            element.SetupAction(text);
            return true;

        }
    }
}
