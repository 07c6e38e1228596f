// Working replacement of the NPBehave library: the tasks Action and Wait.
namespace NPBehave
{
    /// <summary>Runs a callback and succeeds at once.</summary>
    public class Action : Task
    {
        private readonly System.Action action;

        public Action(System.Action action) : base("Action") { this.action = action; }

        protected override void DoStart()
        {
            action?.Invoke();
            Stopped(true);
        }

        protected override void DoStop() { Stopped(false); }
    }

    /// <summary>Succeeds after the given seconds of the tree's clock; fails when stopped before.</summary>
    public class Wait : Task
    {
        private readonly float seconds;

        public Wait(float seconds) : base("Wait") { this.seconds = seconds < 0f ? 0f : seconds; }

        protected override void DoStart() { Clock.AddTimer(seconds, 0, OnTimer); }

        protected override void DoStop()
        {
            Clock.RemoveTimer(OnTimer);
            Stopped(false);
        }

        private void OnTimer()
        {
            Clock.RemoveTimer(OnTimer);
            Stopped(true);
        }
    }
}
