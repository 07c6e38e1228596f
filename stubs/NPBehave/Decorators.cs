// Working replacement of the NPBehave library: Root and the decorators (Condition with Stops, Succeeder, Observer, WaitForCondition, Random).
using System;

namespace NPBehave
{
    /// <summary>What an observing decorator does when its condition changes.</summary>
    public enum Stops
    {
        NONE,
        /// <summary>Stops itself (its subtree) when the condition turns false while it runs.</summary>
        SELF,
        /// <summary>While the composite it sits under runs a lower-priority child, aborts that child when the condition turns true.</summary>
        LOWER_PRIORITY,
        BOTH,
        /// <summary>SELF, and aborts lower-priority children then restarts at this node.</summary>
        IMMEDIATE_RESTART,
        /// <summary>LOWER_PRIORITY, then restarts at this node.</summary>
        LOWER_PRIORITY_IMMEDIATE_RESTART
    }

    /// <summary>The top of a tree: holds the blackboard and clock, and restarts its main node on the next tick each time it ends, until stopped.</summary>
    public class Root : Decorator
    {
        private readonly Node mainNode;
        private readonly Blackboard blackboard;
        private readonly Clock clock;

        public Root(Blackboard blackboard, Node mainNode) : this(blackboard, blackboard?.Clock ?? UnityContext.GetClock(), mainNode) { }

        public Root(Blackboard blackboard, Clock clock, Node mainNode) : base("Root", mainNode)
        {
            this.mainNode = mainNode;
            this.blackboard = blackboard ?? new Blackboard(clock);
            this.clock = clock;
            SetRoot(this);
        }

        public override Blackboard Blackboard => blackboard;
        public override Clock Clock => clock;

        protected override void DoStart() { mainNode.Start(); }

        protected override void DoStop()
        {
            if (mainNode.IsActive) mainNode.Stop();
            else if (mainNode.IsStopRequested) { }
            else
            {
                clock.RemoveTimer(mainNode.Start);
                Stopped(false);
            }
        }

        protected override void DoChildStopped(Node child, bool success)
        {
            if (IsStopRequested) Stopped(success);
            else clock.AddTimer(0f, 0, mainNode.Start);
        }
    }

    /// <summary>Base of decorators that watch a condition on every clock tick and act on it as their Stops mode says.</summary>
    public abstract class ObservingDecorator : Decorator
    {
        protected readonly Stops stopsOnChange;
        private bool isObserving;

        protected ObservingDecorator(string name, Stops stopsOnChange, Node decoratee) : base(name, decoratee)
        {
            this.stopsOnChange = stopsOnChange;
        }

        protected abstract bool IsConditionMet();

        protected override void DoStart()
        {
            if (stopsOnChange != Stops.NONE && !isObserving)
            {
                isObserving = true;
                Clock.AddUpdateObserver(Evaluate);
            }
            if (IsConditionMet()) Decoratee.Start();
            else
            {
                if (!StopsLowerPriority) StopObserving();
                Stopped(false);
            }
        }

        protected override void DoStop() { Decoratee.Stop(); }

        protected override void DoChildStopped(Node child, bool result)
        {
            if (!StopsLowerPriority) StopObserving();
            Stopped(result);
        }

        protected override void DoParentCompositeStopped(Composite composite) { StopObserving(); }

        private bool StopsSelf => stopsOnChange == Stops.SELF || stopsOnChange == Stops.BOTH || stopsOnChange == Stops.IMMEDIATE_RESTART;
        private bool StopsLowerPriority => stopsOnChange == Stops.LOWER_PRIORITY || stopsOnChange == Stops.BOTH
            || stopsOnChange == Stops.IMMEDIATE_RESTART || stopsOnChange == Stops.LOWER_PRIORITY_IMMEDIATE_RESTART;

        private void StopObserving()
        {
            if (!isObserving) return;
            isObserving = false;
            Clock.RemoveUpdateObserver(Evaluate);
        }

        private void Evaluate()
        {
            bool met = IsConditionMet();
            if (IsActive && !met)
            {
                if (StopsSelf) Stop();
            }
            else if (!IsActive && !IsStopRequested && met && StopsLowerPriority)
            {
                // Find the composite this decorator sits under, through any decorators in between.
                Container parent = ParentNode;
                Node child = this;
                while (parent != null && !(parent is Composite))
                {
                    child = parent;
                    parent = parent.ParentNode;
                }
                if (parent == null) return;
                bool restart = stopsOnChange == Stops.IMMEDIATE_RESTART || stopsOnChange == Stops.LOWER_PRIORITY_IMMEDIATE_RESTART;
                if (restart) StopObserving();
                ((Composite)parent).StopLowerPriorityChildrenForChild(child, restart);
            }
        }
    }

    /// <summary>Runs its child only while the condition holds (checked at start, and every tick as stops says).</summary>
    public class Condition : ObservingDecorator
    {
        private readonly Func<bool> condition;

        public Condition(Func<bool> condition, Stops stops, Node decoratee) : base("Condition", stops, decoratee) { this.condition = condition; }

        protected override bool IsConditionMet() => condition();
    }

    /// <summary>Runs its child and always succeeds.</summary>
    public class Succeeder : Decorator
    {
        public Succeeder(Node decoratee) : base("Succeeder", decoratee) { }
        protected override void DoStart() { Decoratee.Start(); }
        protected override void DoStop() { Decoratee.Stop(); }
        protected override void DoChildStopped(Node child, bool result) { Stopped(true); }
    }

    /// <summary>Calls onStart before its child starts and onStop(result) when the child has ended.</summary>
    public class Observer : Decorator
    {
        private readonly System.Action onStart;
        private readonly Action<bool> onStop;

        public Observer(System.Action onStart, Action<bool> onStop, Node decoratee) : base("Observer", decoratee)
        {
            this.onStart = onStart;
            this.onStop = onStop;
        }

        protected override void DoStart()
        {
            onStart?.Invoke();
            Decoratee.Start();
        }

        protected override void DoStop() { Decoratee.Stop(); }

        protected override void DoChildStopped(Node child, bool result)
        {
            onStop?.Invoke(result);
            Stopped(result);
        }
    }

    /// <summary>Waits (checking every tick) until the condition holds, then runs its child.</summary>
    public class WaitForCondition : Decorator
    {
        private readonly Func<bool> condition;

        public WaitForCondition(Func<bool> condition, Node decoratee) : base("WaitForCondition", decoratee) { this.condition = condition; }

        protected override void DoStart()
        {
            if (condition()) Decoratee.Start();
            else Clock.AddUpdateObserver(Check);
        }

        private void Check()
        {
            if (!condition()) return;
            Clock.RemoveUpdateObserver(Check);
            Decoratee.Start();
        }

        protected override void DoStop()
        {
            Clock.RemoveUpdateObserver(Check);
            if (Decoratee.IsActive) Decoratee.Stop();
            else Stopped(false);
        }

        protected override void DoChildStopped(Node child, bool result) { Stopped(result); }
    }

    /// <summary>The random decorator: the code only names it in using aliases.</summary>
    public class Random { }
}
