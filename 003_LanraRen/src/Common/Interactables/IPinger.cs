/*
 * Raises an event that passes the pinging instance itself to listeners.
 */
using System;

namespace LanraRen.Common.Interactables
{
    public interface IPinger
    {
        event Action<IPinger> pinged;
    }
}
