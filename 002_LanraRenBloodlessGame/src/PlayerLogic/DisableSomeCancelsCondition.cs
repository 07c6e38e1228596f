/*
 * Keeps the listed actions from being active when this condition is checked. Init builds a hash
 * set from disabledNodes, and Check fails only when the active action is in that set.
 */
using System;
using System.CodeDom;
using System.Collections.Generic;
using UnityEngine;

namespace LanraRen.BloodlessGame.PlayerLogic
{
	public class DisableSomeCancelsCondition : ConditionNodeBase, IActionCondition
	{
		public ConcreteActionNodeBase[] disabledNodes;
		private HashSet<ConcreteActionNodeBase> map;

		protected override void Init()
		{
			map = new HashSet<ConcreteActionNodeBase>(disabledNodes);
		}

		public override IActionCondition GenerateCondition()
		{
			return this;
		}

		bool IActionCondition.Check(ActionContext context)
		{
			// A missing or non-concrete active action casts to null and passes, unless the set
			// itself holds null.
			return !map.Contains(context.activeAction as ConcreteActionNodeBase);
		}

		void IActionCondition.OnActionTriggered(ActionContext context)
		{
		}
	}

}
