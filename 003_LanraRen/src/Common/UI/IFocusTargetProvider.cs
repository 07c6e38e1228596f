/*
 * One contract supplies a GameObject to focus; the other reports focus state.
 */
using UnityEngine;

namespace LanraRen.Common.UI
{
    public interface IFocusTargetProvider
    {
        GameObject GetFocusSelection();
    }

    public interface IFocusTarget
    {
        bool IsFocused { get; }
    }
}
