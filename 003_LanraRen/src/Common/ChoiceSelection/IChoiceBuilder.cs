/*
 * Contract for producing the choice options offered for a callback context.
 */
using LanraRen.BakuEngine.Utils;
using System.Collections.Generic;

namespace LanraRen.Common.ChoiceSelection
{
    public interface IChoiceBuilder
    {
        IEnumerable<IChoiceOption> BuildOptions(CallbackContext context);
    }
}
