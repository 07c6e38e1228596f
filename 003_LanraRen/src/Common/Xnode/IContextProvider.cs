/*
 * Context providers: one object-typed and read-only, one typed with get and set.
 */
namespace LanraRen.Common.Xnode
{
    public interface IContextProvider
    {
        object Context { get; }
    }

    public interface IContextProvider<T>
    {
        T Context { get; set; }
    }
}
