using LanraRen.Blackboards;
using UnityEngine;

namespace LanraRen.BakuEngine.Utils
{
    /// <summary>
    /// What a ContextCallbackTrigger acts on: the object that fired it (source), the one that
    /// caused it (target) and the source's blackboard, where triggers leave results such as
    /// "completed".
    /// </summary>
    public class CallbackContext
    {
        public const string CompletedKey = "completed";

        public readonly GameObject source;
        public readonly GameObject target;

        /// <summary>
        /// The given blackboard, else the one of the source's BlackboardComponent, else a blackboard
        /// of this context only.
        /// </summary>
        public Blackboard SourceBlackboard { get; }

        public CallbackContext(GameObject source, GameObject target, Blackboard sourceBlackboard)
        {
            this.source = source;
            this.target = target;

            if (sourceBlackboard == null && source != null)
            {
                var component = source.GetComponent<BlackboardComponent>();
                if (component != null)
                    sourceBlackboard = component.blackboard;
            }

            SourceBlackboard = sourceBlackboard ?? new Blackboard();
        }

        /// <summary>
        /// Tells the source the interaction is done, through "completed" on its blackboard.
        /// </summary>
        public void MarkCompleted()
        {
            SourceBlackboard[CompletedKey] = true;
        }
    }
}
