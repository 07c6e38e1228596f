/*
 * Continuity action that opens, closes or breaks the assigned gate when fired.
 */
using System;
using LanraRen.Common.Dialogue;
using LanraRen.Common.Interactables;
using LanraRen.Basics;
using UnityEngine;
using Yarn;

namespace LanraRen.BloodlessGame
{
	public class OpenGateAction : ContinuityActionNode
	{
		public Mode mode;
		
		public Gate gate;
		
		protected override void Fire()
		{
			switch (mode)
			{
				case Mode.Open:
					// Open and Close check IsOpen first, so a gate already in the requested state
					// is left alone; Break runs unconditionally.
					if (!gate.IsOpen)
					{
						gate.Open(true, null);
					}
					break;
				case Mode.Close:
					if (gate.IsOpen)
					{
						gate.Close(true, null);
					}
					break;
				case Mode.Break:
					gate.SetToBroken(true);
					break;
				default:
					throw new ArgumentOutOfRangeException();
			}
		}

		public enum Mode
		{
			Open,
			Close,
			Break
		}
	}
}
