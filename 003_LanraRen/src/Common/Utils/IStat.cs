/*
 * A float stat that can apply itself as modifiers to a base value and signals refreshes.
 */
using System;

namespace LanraRen.Common.Utils
{
    public interface IStat
    {
        event Action Refreshed;

        float Value { get; }
        float ApplyAsModifiers(float baseValue);
    }
}
