/*
 * Supplies a target GameObject through a read-only property.
 */
using UnityEngine;

namespace LanraRen.Common.Utils
{
    public interface IGameObjectSource
    {
        GameObject Target { get;}
    }
}
