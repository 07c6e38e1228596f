/*
 * A displayable choice option applied with a callback context and a callback action.
 */
using LanraRen.BakuEngine.Utils;
using LanraRen.Common.UI;
using System;

namespace LanraRen.Common.ChoiceSelection
{
    public interface IChoiceOption : IDisplayableItem
    {
        void Apply(CallbackContext context, System.Action callback);
    }
}
