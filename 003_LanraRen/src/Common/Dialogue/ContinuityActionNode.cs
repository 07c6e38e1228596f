/*
 * Base for graph nodes that perform one action when a continuity step calls FireAction, with
 * subclasses putting the work in Fire. The outcome is kept in a non-serialized status, which Init
 * resets to Idle and which drives the editor tint.
 */
using System;
using LanraRen.Common.Debugging;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;
using static LanraRen.Common.Xnode.XNodeExtensions;

namespace LanraRen.Common.Dialogue
{
	public abstract class ContinuityActionNode : Node
	{
		[NonSerialized]
		private Status status;
		
		public enum Status
		{
			Idle,
			Sucess,
			Error
		}

		[Input(typeConstraint = TypeConstraint.Strict)]
		public ContinuityActionLink step;
		
		protected abstract void Fire();

		protected override void Init()
		{
			status = Status.Idle;
			base.Init();
		}

		public void FireAction()
		{
			// An exception from Fire is logged and recorded as Error rather than passed on, so the
			// step firing its actions goes on to the rest.
			try
			{
				Fire();
				status = Status.Sucess;
			}
			catch (Exception e)
			{
				status = Status.Error;
				TalsaVikDebugging.LogError("Error Running Node" + name + ": " + e.Message, this);
			}
		}

		public Color? _GetEditorNodeTintOverride()
		{
			switch (status)
			{
				case Status.Idle:
					return null;
				case Status.Sucess:
					return SuccessNodeColor;
				case Status.Error:
					return ErrorNodeColor;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}
	}
}
