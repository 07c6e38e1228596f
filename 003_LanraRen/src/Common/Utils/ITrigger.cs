/*
 * Fire contracts, with or without a context argument.
 */
namespace LanraRen.Common.Utils
{
    public interface ITrigger
    {
        void Fire();
    }

    public interface ITrigger<in T>
    {
        void Fire(T context);
    }
}
