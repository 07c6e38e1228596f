using System;
using System.Collections;
using JammerTools.Commands;
using UnityEngine;

namespace LanraRen.Common.CommandGraphs
{
    /// <summary>
    /// A command node whose command runs a coroutine on the context and finishes when it ends.
    /// </summary>
    public abstract class CoroutineCommandNodeBase : CommandNodeBase
    {
        protected override Command BuildCommand(MonoBehaviour context)
        {
            return Command.FromActionWithCallback(done => context.StartCoroutine(RunThenFinish(context, done)));
        }

        private IEnumerator RunThenFinish(MonoBehaviour context, Action done)
        {
            yield return BuildCoroutine(context);
            done();
        }

        protected abstract IEnumerator BuildCoroutine(MonoBehaviour context);
    }
}
