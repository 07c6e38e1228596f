/*
 * A pass-through decorator that only gives a subtree a name: it starts and stops its single child
 * and reports the child's result unchanged.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using NPBehave;

    public class NameDecorator : Decorator
    {
        public NameDecorator(string name, Node decoratee) : base(name, decoratee)
        {
        }

        protected override void DoStart()
        {
            Decoratee.Start();
        }

        protected override void DoStop()
        {
            Decoratee.Stop();
        }

        protected override void DoChildStopped(Node child, bool succeeded)
        {
            Stopped(succeeded);
        }
    }
}
