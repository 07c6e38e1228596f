/*
 * Supplies an array of string ids.
 */
namespace LanraRen.Common.Xnode
{

    public interface IIdSetSource
    {
        string[] GetIds();
    }
}
