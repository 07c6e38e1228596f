// Plain stand-in of the Unity engine API (engine modules): stand-in-only glue that ties the modules' per-frame work and static state to the core's frame loop.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class ModuleHooks
    {
        private static bool hooked;
        private static readonly List<Action> resetters = new List<Action>();

        // Registers a module's static-state reset (once per module, at type init).
        internal static void OnReset(Action reset) { lock (resetters) resetters.Add(reset); }

        // Subscribes the modules to the frame loop; called by anything that creates module state.
        internal static void Ensure()
        {
            if (hooked) return;
            hooked = true;
            Engine.FrameStarted += FrameStarted;
            Engine.UpdateFinished += UpdateFinished;
            Engine.Resetting += Resetting;
        }

        private static void FrameStarted()
        {
            Rigidbody2D.StepAll(Time.deltaTime);
        }

        private static void UpdateFinished()
        {
            Animator.UpdateAll(Time.deltaTime);
            TriggerContacts.Step();
        }

        private static void Resetting()
        {
            Engine.FrameStarted -= FrameStarted;
            Engine.UpdateFinished -= UpdateFinished;
            Engine.Resetting -= Resetting;
            hooked = false;
            Action[] all;
            lock (resetters) all = resetters.ToArray();
            foreach (var r in all) r();
        }
    }
}
