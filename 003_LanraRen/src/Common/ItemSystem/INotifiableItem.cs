/*
 * Contract exposing a single icon sprite.
 */
using UnityEngine;

namespace LanraRen.Common.ItemSystem
{
    public interface INotifiableItem
    {
        Sprite icon { get; }
    }
}
