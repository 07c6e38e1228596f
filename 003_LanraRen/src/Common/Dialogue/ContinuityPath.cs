/*
 * Tracks progress along an ordered list of step nodes begun from a start node. Refresh checks
 * every step's condition and can only move the next-step index forward. A change of that tracked
 * index fires cleanup on the steps passed and setup on the step now waiting.
 */
using System.Linq;
using LanraRen.Basics;
using LanraRen.Basics.Utils;
using UnityEngine;
using UnityEngine.Serialization;
using XNode;

namespace LanraRen.Common.Dialogue
{
	public class ContinuityPath
	{
		private ContinuityStepNodeBase[] steps;
		
		public DialogueManager dialogueManager { get; private set; }
        public DialogueContinuityDirector owner { get; private set; }
        public DialogueContinuityStartNode pathNode { get; private set; }


		public ContinuityPath(DialogueContinuityDirector owner, DialogueContinuityStartNode start, ContinuityStepNodeBase[] steps)
		{
			this.owner = owner;
			this.pathNode = start;
			this.steps = steps;

			dialogueManager = MonoSingleton<DialogueManager>.Instance;
			
			nextStepIndexVar = new TrackedVariable<int>(-1, OnStepRefresh);
		}
        
        private TrackedVariable<int> nextStepIndexVar;

        private void OnStepRefresh(int previous, int nextStepIndex)
        {
	        // Cleanup runs once for each step passed since the previous index.
	        for (int i = Mathf.Max(previous, 0); i < nextStepIndex; i++)
		        steps[i].FireCleanup();

	        // Once every step is passed the index equals steps.Length and no setup runs.
	        if (nextStepIndex < steps.Length)
		        steps[nextStepIndex].FireSetup();
        }

		public void Refresh()
		{
			var prev = nextStepIndexVar.Value;
			nextStepIndexVar.Value = Mathf.Max(prev, GetNextStepId());
		}

		/// <summary>
		/// With step conditions reading [true, false, true, false], no skips returns 1 at the first
		/// failure, while allowSkips returns 3, one past the last passing step.
		/// </summary>
		private int GetNextStepId()
		{
			var lastValidNode = -1;
			for (int i = 0; i < steps.Length; i++)
			{
				if (steps[i].VerifyCondition(this))
				{
					lastValidNode = i;
					continue;
				}
				
				if (false == pathNode.allowSkips)
					return i;
				// Do Not Return early.
			}
			
			return lastValidNode + 1;
		}
	}
}
