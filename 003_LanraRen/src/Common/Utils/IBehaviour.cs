/*
 * Behaviour initialized with a target; contravariant, so IBehaviour<object> works as
 * IBehaviour<string>.
 */
namespace LanraRen.Common.Utils
{
    public interface IBehaviour<in T>
    {
        void Init(T target);
    }
}
