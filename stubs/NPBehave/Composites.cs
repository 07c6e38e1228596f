// Working replacement of the NPBehave library: the composites Sequence, Selector and Parallel.
using System;

namespace NPBehave
{
    /// <summary>Base of Sequence and Selector: runs the children one after another in priority order.</summary>
    public abstract class OrderedComposite : Composite
    {
        protected int currentIndex = -1;
        private int pendingIndex = -1;
        private readonly bool continueOn;

        /// <summary>continueOn: the child result that makes the composite go on to the next child.</summary>
        protected OrderedComposite(string name, bool continueOn, Node[] children) : base(name, children) { this.continueOn = continueOn; }

        protected override void DoStart()
        {
            currentIndex = -1;
            pendingIndex = -1;
            ProcessChildren();
        }

        protected override void DoStop()
        {
            var current = currentIndex >= 0 && currentIndex < Children.Length ? Children[currentIndex] : null;
            if (current == null || current.CurrentState == State.INACTIVE) Stopped(false);
            else current.Stop();
        }

        protected override void DoChildStopped(Node child, bool result)
        {
            if (currentState == State.INACTIVE) return;
            if (pendingIndex >= 0)
            {
                // A higher-priority child aborted this one: restart from it, or end (failed) when no restart was asked.
                int next = pendingIndex;
                pendingIndex = -1;
                if (next >= Children.Length) { currentIndex = Children.Length; Stopped(false); return; }
                currentIndex = next - 1;
                ProcessChildren();
                return;
            }
            if (result == continueOn) ProcessChildren();
            else Stopped(result);
        }

        private void ProcessChildren()
        {
            if (++currentIndex < Children.Length)
            {
                if (IsStopRequested) Stopped(false);
                else Children[currentIndex].Start();
            }
            else Stopped(continueOn);
        }

        public override void StopLowerPriorityChildrenForChild(Node abortForChild, bool immediateRestart)
        {
            int index = Array.IndexOf(Children, abortForChild);
            if (index < 0) return;
            for (int i = index + 1; i < Children.Length; i++)
            {
                if (!Children[i].IsActive) continue;
                pendingIndex = immediateRestart ? index : Children.Length;
                Children[i].Stop();
                return;
            }
        }

        public override string ToString() => base.ToString() + "[" + currentIndex + "]";
    }

    /// <summary>Runs the children in order while they succeed; fails with the first that fails, succeeds when all did.</summary>
    public class Sequence : OrderedComposite
    {
        public Sequence(params Node[] children) : base("Sequence", true, children) { }
    }

    /// <summary>Runs the children in order until one succeeds; fails when all failed.</summary>
    public class Selector : OrderedComposite
    {
        public Selector(params Node[] children) : base("Selector", false, children) { }
    }

    /// <summary>Runs all children at once; ends as soon as the policies decide the result, stopping the children still running.</summary>
    public class Parallel : Composite
    {
        public enum Policy { ONE, ALL }

        private readonly Policy successPolicy;
        private readonly Policy failurePolicy;
        private int running, succeeded, failed;
        private bool starting, decided, decidedResult;

        public Parallel(Policy successPolicy, Policy failurePolicy, params Node[] children) : base("Parallel", children)
        {
            this.successPolicy = successPolicy;
            this.failurePolicy = failurePolicy;
        }

        protected override void DoStart()
        {
            running = succeeded = failed = 0;
            decided = false;
            starting = true;
            foreach (var child in Children)
            {
                if (decided) break;
                running++;
                child.Start();
            }
            starting = false;
            if (decided) Finish();
            else Decide();
        }

        protected override void DoStop()
        {
            if (!decided) { decided = true; decidedResult = false; }
            Finish();
        }

        protected override void DoChildStopped(Node child, bool result)
        {
            running--;
            if (result) succeeded++; else failed++;
            if (starting) { if (!decided) Decide(false); return; }
            if (!decided) Decide();
            else Finish();
        }

        private void Decide(bool finish = true)
        {
            bool allDone = running == 0 && !starting && succeeded + failed == Children.Length;
            if (failurePolicy == Policy.ONE && failed > 0) SetDecision(false);
            else if (successPolicy == Policy.ONE && succeeded > 0) SetDecision(true);
            else if (allDone) SetDecision(successPolicy == Policy.ALL && succeeded == Children.Length);
            if (decided && finish) Finish();
        }

        private void SetDecision(bool result)
        {
            decided = true;
            decidedResult = result;
        }

        /// <summary>Stops the children still running, and ends once none is.</summary>
        private void Finish()
        {
            foreach (var child in Children) if (child.IsActive) child.Stop();
            if (running == 0 && currentState != State.INACTIVE) Stopped(decidedResult);
        }

        public override void StopLowerPriorityChildrenForChild(Node abortForChild, bool immediateRestart) { }
    }
}
