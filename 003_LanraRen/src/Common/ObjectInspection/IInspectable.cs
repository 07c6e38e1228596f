/*
 * Contract for objects an ObjectInspector can target: availability, inspect position, targeting
 * notifications, and Inspect given a finished callback.
 */
using System;
using UnityEngine;

namespace LanraRen.Common.ObjectInspection
{
    public interface IInspectable
    {
        bool CanBeInspected { get; }
        Vector3 InspectPosition { get; }

        void Inspect(Action finished);

        void OnNotTargetedBy(ObjectInspector objectInspector);

        void OnTargetedBy(ObjectInspector objectInspector);
    }
}
