/*
 * An action graph asset carries a stable id and its root node, plus empty marker classes used as
 * port value types between nodes. InputTrigger matches input events against a combo description
 * and consumes the matched input once the action fires.
 */
using System;
using LanraRen.Common.Ids;
using LanraRen.Common.Xnode;
using UnityEngine;
using UnityEngine.Serialization;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
[NodeGraph.RequireNode(typeof(PlayerActionRootNode))]
[CreateAssetMenu(menuName = "Bloodless/Player/ActionGraph")]
public class PlayerActionSetGraph : NodeGraph
{
	[SerializeField]
	private string _id;
	public PlayerActionRootNode info { get; private set; }

	public string Id => _id;

	private void OnEnable()
	{
		// The root node is set up on enable, so info is ready before PlayerActionsController reads
		// info.Options.
		info = this.SetupStartingNode<PlayerActionRootNode>();
	}
	
	private void OnValidate()
	{
		// The id is filled in through AssetId whenever the asset is validated.
		AssetId.TryGetAssetGUID(this, ref _id);
	}

	public class Connections
	{
		[Serializable]
		public class Action
		{
		}

		[Serializable]
		public class Result
		{
		}

		[Serializable]
		public class Trigger
		{
		}

		[Serializable]
		public class Condition
		{
		}

		[Serializable]
		public class Cost
		{
		}
		
		[Serializable]
		public class Property
		{
		}
		
		[Serializable]
		public class AttackBehaviour
		{
		}
	}
}

public class InputTrigger : IActionTrigger
{
	private ComboInputDescription inputTrigger;

	public InputTrigger(ComboInputDescription inputTrigger)
	{
		this.inputTrigger = inputTrigger;
	}

	public bool Check(ActionContext context)
	{
		var inputEvent = context.Event as InputTriggerEvent;
		return inputEvent != null && ComboInputHelpers.Matches(inputTrigger, inputEvent.input);
	}

	public void OnTriggered(ActionContext context)
	{
		// The cast relies on Check having just accepted an InputTriggerEvent for this same
		// context.
		var inputEvent = (InputTriggerEvent)context.Event;
		context.player.Body.inputRunner.ConsumeInput(inputEvent.input);
	}
}

public class InputTriggerNode : Node
{
	
}
}
