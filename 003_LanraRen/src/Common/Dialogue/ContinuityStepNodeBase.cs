/*
 * Base for chained step nodes, each with a condition that ContinuityPath checks. Setup runs the
 * action nodes linked on stopActions and cleanup runs those on continueActions, each set in
 * ascending position.y order. Init validates the node through the overridable VerifyNodeSetup and
 * flags failures. The editor tint appears once cleanup has fired or an error was flagged.
 */
using System;
using System.Linq;
using LanraRen.Common.Debugging;
using LanraRen.Common.Xnode;
using UnityEngine;
using UnityEngine.Serialization;
using XNode;
using static LanraRen.Common.Xnode.XNodeExtensions;

namespace LanraRen.Common.Dialogue
{
	public abstract class ContinuityStepNodeBase : Node
	{		
		[Input(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
		public ContinuityStepLink previousNode;

		[Output(connectionType = ConnectionType.Override, typeConstraint = TypeConstraint.Strict)]
		public ContinuityStepLink nextNode;
		
		/// <summary>
		/// FormerlySerializedAs lets graphs saved under the names setupActions and cleanupActions
		/// still load into these fields.
		/// </summary>
		[FormerlySerializedAs("setupActions")] [Output(connectionType = ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict)]
		public ContinuityActionLink stopActions;
		
		[FormerlySerializedAs("cleanupActions")] [Output(connectionType = ConnectionType.Multiple, typeConstraint = TypeConstraint.Strict)]
		public ContinuityActionLink continueActions;

		[NonSerialized]
		private bool firedCleanup;
		[NonSerialized]
		private bool colorOverride;

		/// <summary>
		/// Static, so one color value is shared by all step nodes. Init fills it from the hex
		/// string only while it still holds the default color.
		/// </summary>
		public static Color _nodeColor;

		public abstract bool VerifyCondition(ContinuityPath path);

		protected override void Init()
		{
			if (_nodeColor == default)
				ColorUtility.TryParseHtmlString("#5a7f63", out _nodeColor);

			if (false == VerifyNodeSetup())
			{
				TalsaVikDebugging.LogError("Initialization Error on " + name + " in Continuity Director", this);
				SetColorToError();
			}
			
			
			base.Init();
			firedCleanup = false;
		}

		protected virtual bool VerifyNodeSetup()
		{
			return true;
		}

		public void FireCleanup()
		{
			firedCleanup = true;
			foreach (var node in this.GetOutputsEnumerable<ContinuityActionNode>("continueActions").OrderBy(n => n.position.y))
			{
				node.FireAction();
			}
		}

		public void FireSetup()
		{
			foreach (var node in this.GetOutputsEnumerable<ContinuityActionNode>("stopActions").OrderBy(n => n.position.y))
			{
				node.FireAction();
			}
		}

		public Color? _GetEditorNodeTintOverride()
		{
			if(false == firedCleanup && false == colorOverride)
				return null;
			return _nodeColor;
		}

		protected void SetColorToError()
		{
			colorOverride = true;
			_nodeColor = ErrorNodeColor;
		}
	}
}
