// Working replacement of the JammerTools library (JammerTools.Commands.Command): composable asynchronous steps (sequence, parallel, waits, tweens) run on the engine's frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using JammerTools.Common;

namespace JammerTools.Commands
{
    public abstract class Command
    {
        private Action onComplete;

        public event Action<Command> Finished;

        public bool HasFinished { get; private set; }
        public bool IsRunning { get; private set; }

        public void Run() => Run(null);

        // Runs the command; onComplete is called once it finishes (at once for instant commands).
        // A command may run again after it finished; Run while running is ignored.
        public void Run(Action onComplete)
        {
            if (IsRunning)
            {
                UnityEngine.Debug.LogWarning($"Command {GetType().Name} is already running; Run ignored");
                return;
            }
            HasFinished = false;
            IsRunning = true;
            this.onComplete = onComplete;
            OnRun();
        }

        protected abstract void OnRun();

        // Ends the command (also when it was never run); later calls do nothing.
        protected void Finish()
        {
            if (HasFinished) return;
            IsRunning = false;
            HasFinished = true;
            var callback = onComplete;
            onComplete = null;
            Finished?.Invoke(this);
            callback?.Invoke();
        }

        public Command WithDelay(float seconds) => Sequence(WaitFor(seconds), this);
        public Command WithOneFrameDelay() => Sequence(FrameSkipCommand(), this);

        public static Command Sequence(params Command[] commands) => new SequenceCommand(commands);
        public static ParallelCommand Parallel(params Command[] commands) => new ParallelCommand(commands);
        public static TweenCommand FromTweenFunction(Func<Tween> tweenFunction) => new TweenCommand(tweenFunction);
        public static Command FromInstantAction(Action action) => new ActionCommand(done => { action?.Invoke(); done(); });
        // The action gets the callback that finishes the command.
        public static Command FromActionWithCallback(Action<Action> action) => new ActionCommand(action);
        // Scaled seconds.
        public static Command WaitFor(float seconds) => new ActionCommand(done => Wait.ForSecondsThenDo(seconds, done));
        // Checked at once, then once a frame.
        public static Command WaitCondition(Func<bool> condition) => new ActionCommand(done => Wait.UntilThenDo(condition, done));
        // Finishes on the next frame.
        public static Command FrameSkipCommand() => new ActionCommand(Wait.OneFrameThenDo);
        public static Command Empty() => new ActionCommand(done => done());

        private sealed class ActionCommand : Command
        {
            private readonly Action<Action> action;
            private int run;

            public ActionCommand(Action<Action> action) { this.action = action; }

            protected override void OnRun()
            {
                // A callback left over from an earlier run does not finish a later one.
                int thisRun = ++run;
                action(() => { if (thisRun == run) Finish(); });
            }
        }

        private sealed class SequenceCommand : Command
        {
            private readonly Command[] commands;
            private int next;

            public SequenceCommand(Command[] commands) { this.commands = commands ?? Array.Empty<Command>(); }

            protected override void OnRun()
            {
                next = 0;
                RunNext();
            }

            private void RunNext()
            {
                if (next >= commands.Length)
                {
                    Finish();
                    return;
                }
                var c = commands[next++];
                if (c == null) RunNext(); else c.Run(RunNext);
            }
        }
    }

    // Runs all its commands at once and finishes when the last one has.
    public class ParallelCommand : Command
    {
        private readonly Command[] commands;
        private int remaining;

        public ParallelCommand(params Command[] commands)
        {
            this.commands = (commands ?? Array.Empty<Command>()).Where(c => c != null).ToArray();
        }

        protected override void OnRun()
        {
            remaining = commands.Length;
            if (remaining == 0)
            {
                Finish();
                return;
            }
            foreach (var c in commands) c.Run(OnChildFinished);
        }

        private void OnChildFinished()
        {
            if (--remaining == 0) Finish();
        }
    }

    // Builds its tween when run and finishes once the tween is complete or no longer active (killed).
    public class TweenCommand : Command
    {
        private readonly Func<Tween> tweenFunction;
        private int run;

        public TweenCommand(Func<Tween> tweenFunction) { this.tweenFunction = tweenFunction; }

        protected override void OnRun()
        {
            int thisRun = ++run;
            var tween = tweenFunction?.Invoke();
            if (tween == null)
            {
                Finish();
                return;
            }
            // Polled once a frame so the tween's own OnComplete callback is left untouched.
            Wait.UntilThenDo(() => thisRun != run || !tween.IsActive() || tween.IsComplete(), () => { if (thisRun == run) Finish(); });
        }
    }
}
