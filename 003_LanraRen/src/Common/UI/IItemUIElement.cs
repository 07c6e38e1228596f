/*
 * A UI element exposing its localized item and its GameObject.
 */
using UnityEngine;

namespace LanraRen.Common.UI
{
    public interface IItemUIElement
    {
        LocalizedDisplayableItem LocalizedItem { get;  }
        GameObject gameObject { get; }
    }
}
