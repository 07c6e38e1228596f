/*
 * Keeps a stack of focus targets in a list and treats the last one as focused. Push moves a target
 * to the top and Pop removes it wherever it is. Both record the direction in a fresh context and
 * then recompute the top, which the tracked variable passes to OnTargetChanged. That handler tells
 * the old target it lost focus, then tells the new one it gained it, and sets the configured flag
 * to whether any target is focused.
 */
using System.Collections.Generic;
using LanraRen.Basics;
using LanraRen.Basics.Utils;

namespace LanraRen.Common.UI
{
    public class FocusManager : ConfigurableSingleton<FocusManager, FocusConfigs>
    {
        /// <summary>
        /// Push or Pop sets this just before the target is recomputed, so the change handler can
        /// read the direction.
        /// </summary>
        private FocusChangeContextImpl currChangeContext;
        private TrackedVariable<FocusTarget> target;
        private List<FocusTarget> targets = new List<FocusTarget>();

        public FocusTarget CurrentTarget => target.Value;

        protected override Mode InstanceMode => Mode.SceneSingleton;

        protected override void OnAwake()
        {
            target = new TrackedVariable<FocusTarget>(null, OnTargetChanged);
        }

        private void OnTargetChanged(FocusTarget previousValue, FocusTarget newValue)
        {
            currChangeContext.From = previousValue;
            currChangeContext.To = newValue;
            if (previousValue != null)
            {
                previousValue.OnUnfocused(currChangeContext);
            }

            if (newValue != null)
            {
                newValue.OnFocused(currChangeContext);
            }
            
            config.HasFocusTarget.ForceValueTo(newValue != null);
        }

        public void Push(FocusTarget target)
        {
            currChangeContext = new FocusChangeContextImpl();
            currChangeContext.GoingUp = false;
            
            // Removing first keeps each target listed only once; pushing a target that is already
            // listed moves it to the top.
            targets.Remove(target);
            targets.Add(target);
            RefreshTarget();
        }

        public void Pop(FocusTarget target)
        {
            currChangeContext = new FocusChangeContextImpl();
            currChangeContext.GoingUp = true;
            
            targets.Remove(target);
            RefreshTarget();
        }
        
        private void RefreshTarget()
        {
            if (targets.Count == 0)
            {
                target.Value = null;
                return;
            }
            
            target.Value = targets[targets.Count - 1];
        }
    }
}
