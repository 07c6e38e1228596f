/*
 * A task that clears the interrupt, counter-hit and counter-protection flags on the blackboard and
 * then tells the enemy its action has finished.
 */
namespace LanraRen.BloodlessGame.EnemyLogic
{
    using NPBehave;

    public class FinishAction : Task
    {
        private EnemyImpl me;

        public FinishAction(EnemyImpl me) : base("FinishAction")
        {
            this.me = me;
        }

        protected override void DoStart()
        {
            Blackboard.Set("attack-interrupt", false);
            Blackboard.Set("counter-hit", false);
            Blackboard.Set("has-counter-protection", false);
            me.OnActionFinished();
        }

        /// <summary>
        /// `DoStart` itself never calls `Stopped`; the task reports success only when it is
        /// stopped.
        /// </summary>
        protected override void DoStop()
        {
            Stopped(true);
        }
    }
}
