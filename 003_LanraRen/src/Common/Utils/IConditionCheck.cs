/*
 * Boolean check contracts, with and without a target argument.
 */
namespace LanraRen.Common.Utils
{
    public interface IConditionCheck
    {
        bool Perform();
    }
    public interface IConditionCheck<in T>
    {
        bool Perform(T target);
    }
}
