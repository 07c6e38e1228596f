/*
 * Player events are routed through the action graphs to pick and run actions. Each event becomes
 * an ActionContext stored in a field. The current action's next options are tried first, then
 * every graph's starting options by descending priority, filtered by the current action state. A
 * non-instant pick becomes CurrentAction and is appended to the active path. A stopwatch, cleared
 * while acting and restarted when the player is free, measures idle time for combo reset. Link and
 * concrete nodes call back into this controller and reuse the stored context, so those callbacks
 * depend on an event having set it.
 */
using System.Collections.Generic;
using System.Linq;
using NPBehave;
using LanraRen.BloodlessGame.Combat;
using LanraRen.BloodlessGame.UI;
using LanraRen.Common.Timers;
using UnityEngine;
using UnityEngine.InputSystem;

namespace LanraRen.BloodlessGame.PlayerLogic
{
public class PlayerActionsController
{
	private PlayerController player;
	private PlayerActionStateMachine actionStateMachine;
	private PlayerControlStateMachine controlStateMachine;
	private PlayerActionSetGraph[] actionGraphs;

	public Dictionary<string, object> blackboard { get; private set; }
	
	private PlayerActionNodeBase[] startingOptions;

	public float ComboValue { get; set; }

	public bool isPerformingAction => CurrentAction != null && actionFinishedTimer.ElapsedSeconds > 0f;

	public PlayerActionsController(PlayerController player, PlayerActionStateMachine actionStateMachine,
		PlayerControlStateMachine controlStateMachine,
		PlayerActionSetGraph[] actions)
	{
		this.player = player;
		this.actionStateMachine = actionStateMachine;
		this.controlStateMachine = controlStateMachine;
		actionGraphs = actions;
		blackboard = new Dictionary<string, object>();
		activePath = new List<PlayerActionNodeBase>();

		// Options from all graphs are merged and sorted once here, so each graph's info must
		// already be set up by its OnEnable.
		startingOptions = actionGraphs.SelectMany(a => a.info.Options)
		                              .OrderByDescending(g => g.Priority)
		                              .ToArray();

		actionFinishedTimer = Stopwatch.CreateStopped();
	}

	public PlayerActionNodeBase CurrentAction { get; private set; } = null;
	private Stopwatch actionFinishedTimer;
	private ActionContext context;
	private List<PlayerActionNodeBase> activePath;
	private List<PlayerActionNodeBase> lastpath;

	public void OnPlayerFree()
	{
		// Zero elapsed means SetAction or Reset cleared the timer, so each action's finish is
		// handled once. Later calls while free leave the timer running.
		if (actionFinishedTimer.ElapsedSeconds == 0f)
		{
			actionFinishedTimer.Restart();
			OnActionFinshed();
		}
	}

	private int specialsIndex;

	public bool CheckReset()
	{
		// With comboResetTime 0.5, a call 0.6 seconds after the player became free clears the
		// combo and the path.
		if (actionFinishedTimer.ElapsedSeconds > player.Configs.comboResetTime)
		{
			Debug.Log("Combo Reset");
			Reset();
			return true;
		}

		return false;
	}

	public void Reset()
	{
		actionFinishedTimer.ClearAndStop();
		ComboValue = 0;
		// The path is archived before SetAction(null) releases the current action's active count.
		OnPathFinished();
		SetAction(null);
	}

	private void OnPathFinished()
	{
		// The finished path is copied into lastpath before the active list is cleared and reused.
		lastpath = new List<PlayerActionNodeBase>(activePath);
		activePath.Clear();
		player.Body.idTrigger.FireTrigger("action-path-finished");
	}

	private void OnActionFinshed()
	{
		context = BuildContext(null, new ActionFinishedEvent());

		TryFindAndRunAction();
	}

	public void OnInput(ComboInput input)
	{
		context = BuildContext(input, new InputTriggerEvent()
		{
			input = input,
		});

		TryFindAndRunAction();
	}
	
	public void OnChargeRelease(InputCommand input, float charge)
	{
		context = BuildContext(null, new ReleaseChargeEvent(){input = input, charge = charge});
		TryFindAndRunAction();
	}

	public void OnDirectInput(InputAction.CallbackContext obj)
	{
		context = BuildContext(null, new DirectInputEvent()
		{
			context = obj,
		});

		TryFindAndRunAction();
	}

	/// <summary>
	/// Combo inputs carry their own direction. Other events use the player's live direction input.
	/// </summary>
	private ActionContext BuildContext(ComboInput input, ActionTriggerEvent ev) => new ActionContext
	{
		directionInput = input != null ? input.direction: player.DirectionInput,
		actionsController = this,
		Event = ev,
		player = player,
		actionStateMachine = actionStateMachine,
		controlStateMachine = controlStateMachine,
	};

	private void TryFindAndRunAction()
	{
		var result = TryFindAction();
		var action = result.Item1;
		var cancel = result.Item2;
		if (action != null)
		{
			// Cancelling into a starting option closes the current path, unless the new action is
			// instant. This lets instant actions, such as slot switches, run mid-combo without
			// breaking it.
			if (cancel && !action.IsInstant(context))
			{
				Debug.Log("Finished action via cancel");
				OnPathFinished();
			}
			OnActionTriggered(action);
		}
	}

	private (PlayerActionNodeBase, bool) TryFindAction()
	{
		if (CurrentAction != null)
		{
			foreach (var nextAction in CurrentAction.NextOptions)
			{
				// Follow-ups are checked in order and skip the action state's IsActionAllowed
				// filter. The first that passes continues the path and is not a cancel.
				if (nextAction.Check(context, isLink: false))
				{
					return (nextAction, false);
				}
			}
		}

		foreach (PlayerActionNodeBase start in startingOptions)
		{
			if (start.Check(context, isLink: false) && 
			    actionStateMachine.CurrentState.IsActionAllowed(start, context) )
			{
				if (CurrentAction != null)
				{
					Debug.Log($"Canceled into {start.GetPrettyName()}", CurrentAction);
				}
				// A starting option counts as a cancel only when a path is already in progress.
				return (start, activePath.Count > 0);
			}
			
		}

		return (null, false);
	}

	private void OnActionTriggered(PlayerActionNodeBase action)
	{
		// OnTriggered runs first, for example consuming the input. SetAction follows for
		// non-instant actions, so Run sees the new CurrentAction.
		action.OnTriggered(context);
		if (!action.IsInstant(context))
		{
			SetAction(action);
		}
		action.Run(context);
	}

	private void SetAction(PlayerActionNodeBase action)
	{
		if (CurrentAction != null)
		{
			// _ActiveCount is decremented when a node stops being current and incremented when it
			// becomes current, keeping the count balanced across switches.
			CurrentAction._ActiveCount--;
		}

		CurrentAction = action;
		if (action != null)
		{
			activePath.Add(action);
			// Clearing the timer lets the next OnPlayerFree register this action's finish.
			actionFinishedTimer.ClearAndStop();
		}

		if (CurrentAction != null)
		{
			CurrentAction._ActiveCount++;
		}
	}

	public void OnLinkNodeRun(PlayerLinkNodeBase linkNode)
	{
		// fromLink is set on the shared context and stays set for the rest of this event's
		// processing, then the link target runs like a chosen action.
		context.fromLink = true;
		
		OnActionTriggered(linkNode.GetLinkTarget(context));
	}

	public void OnConcreteNodeRun(ConcreteActionNodeBase node)
	{
		node.GetResult().Run(context);
	}

	public bool IsActionEnabled(ConcreteActionNodeBase target)
	{
		// Only nodes from the graphs given at construction count as enabled.
		return actionGraphs.Contains(target.graph);
	}

	public void OnPlayerKnockback()
	{
		// Knockback clears the combo and path just as a timeout does.
		Reset();
	}
}
}
