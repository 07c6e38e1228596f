/*
 * Exposes an item; covariant, so IContext<string> is usable as IContext<object>.
 */
namespace LanraRen.Common.Xnode
{
    public interface IContext<out T>
    {
        T item { get; }
    }
}
