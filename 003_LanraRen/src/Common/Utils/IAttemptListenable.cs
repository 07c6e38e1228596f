/*
 * Raises AttemptComplete with a bool result for an attempt.
 */
using System;

namespace LanraRen.Common.Utils
{
    public interface IAttemptListenable
    {
        event Action<bool> AttemptComplete;
    }
}
