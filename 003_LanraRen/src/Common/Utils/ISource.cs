/*
 * Generic read-only provider of a single value.
 */
namespace LanraRen.Common.Utils
{
    public interface ISource<T>
    {
        T value { get; }
    }
}
