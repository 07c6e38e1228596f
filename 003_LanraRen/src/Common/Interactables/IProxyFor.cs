/*
 * Exposes the owner object that an implementer stands in for.
 */
namespace LanraRen.Common.Interactables
{
    public interface IProxyFor<T>
    {
        T Owner { get; }
    }
}
