// Working replacement of the NPBehave library: the behaviour-tree node bases (Node, Container, Task, Decorator, Composite).
namespace NPBehave
{
    public abstract class Node
    {
        public enum State { INACTIVE, ACTIVE, STOP_REQUESTED }

        protected State currentState = State.INACTIVE;
        private Root rootNode;
        private Container parentNode;
        private readonly string name;

        protected Node(string name) { this.name = name; }

        public State CurrentState => currentState;
        public Root RootNode => rootNode;
        public Container ParentNode => parentNode;
        public virtual Blackboard Blackboard => rootNode.Blackboard;
        public virtual Clock Clock => rootNode.Clock;
        public bool IsActive => currentState == State.ACTIVE;
        public bool IsStopRequested => currentState == State.STOP_REQUESTED;

        public virtual void SetRoot(Root root) { rootNode = root; }
        public void SetParent(Container parent) { parentNode = parent; }

        public void Start()
        {
            // Starting a node that is not inactive is silently ignored in this stub; NPBehave
            // asserts that only inactive nodes can be started.
            if (currentState != State.INACTIVE) return;
            currentState = State.ACTIVE;
            DoStart();
        }

        /// <summary>Asks an active node to stop; it reports through Stopped when it has.</summary>
        public void Stop()
        {
            // Stopping a node that is not active is silently ignored here; NPBehave asserts that
            // only active nodes can be stopped.
            if (currentState != State.ACTIVE) return;
            currentState = State.STOP_REQUESTED;
            DoStop();
        }

        protected virtual void DoStart() { }
        protected virtual void DoStop() { }

        /// <summary>Ends the node with a result and tells its parent.</summary>
        protected virtual void Stopped(bool success)
        {
            // A second Stopped call on an inactive node returns quietly here, where NPBehave
            // asserts against it.
            if (currentState == State.INACTIVE) return;
            currentState = State.INACTIVE;
            parentNode?.ChildStopped(this, success);
        }

        /// <summary>Called when the composite this node sits under (through decorators) has stopped.</summary>
        public virtual void ParentCompositeStopped(Composite composite) { DoParentCompositeStopped(composite); }
        protected virtual void DoParentCompositeStopped(Composite composite) { }

        public override string ToString() => name;
    }

    public abstract class Container : Node
    {
        protected Container(string name) : base(name) { }

        public void ChildStopped(Node child, bool succeeded) { DoChildStopped(child, succeeded); }
        protected abstract void DoChildStopped(Node child, bool succeeded);
    }

    public abstract class Task : Node
    {
        protected Task(string name) : base(name) { }
    }

    public abstract class Decorator : Container
    {
        protected Node Decoratee;

        protected Decorator(string name, Node decoratee) : base(name)
        {
            Decoratee = decoratee;
            Decoratee.SetParent(this);
        }

        public override void SetRoot(Root root)
        {
            base.SetRoot(root);
            Decoratee.SetRoot(root);
        }

        public override void ParentCompositeStopped(Composite composite)
        {
            base.ParentCompositeStopped(composite);
            Decoratee.ParentCompositeStopped(composite);
        }
    }

    public abstract class Composite : Container
    {
        protected Node[] Children;

        protected Composite(string name, Node[] children) : base(name)
        {
            Children = children;
            foreach (var child in Children) child.SetParent(this);
        }

        public override void SetRoot(Root root)
        {
            base.SetRoot(root);
            foreach (var child in Children) child.SetRoot(root);
        }

        protected override void Stopped(bool success)
        {
            foreach (var child in Children) child.ParentCompositeStopped(this);
            base.Stopped(success);
        }

        /// <summary>Stops the active children that come after abortForChild; with immediateRestart the composite then goes on from abortForChild.</summary>
        public abstract void StopLowerPriorityChildrenForChild(Node abortForChild, bool immediateRestart);
    }
}
