/*
 * Debug label showing an IntegerVariable's value as a whole number.
 */
using LanraRen.Blackboards;

namespace LanraRen.BloodlessGame.Debugging
{
    public class IntegerVariableLabel : DebugLabel<IntegerVariable>
    {
        protected override string GetText() => target.Value.ToString("0");
    }
}
