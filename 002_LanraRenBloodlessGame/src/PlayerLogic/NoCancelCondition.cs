/*
 * Passes when no action is active, or when the active action is listed in exceptions; Init turns
 * that list into a hash set once. Any other active action fails. A non-concrete action casts to
 * null and fails unless the exceptions list contains null.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class NoCancelCondition : ConditionNodeBase, IActionCondition
	{
		public ConcreteActionNodeBase[] exceptions;
		private HashSet<ConcreteActionNodeBase> map;

		protected override void Init()
		{
			map = new HashSet<ConcreteActionNodeBase>(exceptions);
		}

		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		bool IActionCondition.Check(ActionContext context)
		{
			if (context.activeAction == null) return true;
			return map.Contains(context.activeAction as ConcreteActionNodeBase);
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}
	}

}
