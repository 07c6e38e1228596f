/*
 * Base for per-scheme display sets that fill an InputInstructionElement, handing the element down
 * a chain of fallbackSet links until one set handles it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.BloodlessGame.Input
{
    public abstract class InputActionsDisplaySetBase: ScriptableObject
    {
        public InputActionsDisplaySetBase fallbackSet;
        
        protected abstract bool TryPerformSetup(InputInstructionElement element);

        public void Setup(InputInstructionElement element)
        {
            if (TryPerformSetup(element))
                return;

            if (fallbackSet == null)
            {
                // Reached when no set in the chain handles the element's action.
                throw new KeyNotFoundException($"No action found for {element}");
            }

            fallbackSet.Setup(element);
        }
    }
}
