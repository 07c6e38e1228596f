/*
 * Result nodes turn a chosen graph action into what the player does. State results build a new
 * player action state from the context: an attack, shooting attack, dash, sprint or item use.
 * Instant results run a side effect at once, such as inspecting or cycling tea and special slots.
 * Attack results build their state from the values returned by Copy() on the node's configured
 * attack and shooting settings.
 */
using System.Linq;
using LanraRen.BloodlessGame.EnemyLogic;
using LanraRen.Common.Ids;
using LanraRen.Common.Xnode;
using UnityEngine;
using XNode;

namespace LanraRen.BloodlessGame.PlayerLogic
{
using LanraRen.Common.Movement;

[Node.NodeWidth(300)]
public class AttackResultNode : PlayerStateResultBase
{
    public KiAttack attack;
    public bool aimAssistEnabled = true;
    [Output]
    public PlayerActionSetGraph.Connections.AttackBehaviour attackBehaviours;
	public override PlayerActionStateBase GenerateState(ActionContext context)
	{
		// Connected attack behaviour nodes are ordered by descending y position in the graph, so
		// moving nodes up in the editor puts them earlier.
		AttackBehaviourNode[] behaviours =
			this.GetOutputsEnumerable<AttackBehaviourNode>(nameof(attackBehaviours))
				.OrderByDescending(i => i.position.y)
				.ToArray();

		KiAttack attack = this.attack.Copy();
		Vector2 direction;
		// With aim assist, the helper computes the direction and is told to use the facing
		// direction when input is neutral. Without it, the raw direction input is used, even when
		// it is zero.
		if (aimAssistEnabled)
		{
			direction = AimAssitHelpers.CalculateAimAssistedDirection(context, AimAssitHelpers.NeutralBehaviour.UseFacingDirection);
		}
		else
		{
			direction = context.directionInput;
		}
		
		// Plain attacks pass null shooting configs, while ShootingAttackResultNode passes its
		// copied configs into the same state type.
		return new KiAttackState(direction, attack, behaviours, null);
	}
}
	
[Node.NodeWidth(300)]
public class ShootingAttackResultNode : PlayerStateResultBase
{
    public KiAttack attack;
    public bool aimAssistEnabled = true;
    public ShootingAttackConfigs shootingParameters;
    [Output]
    public PlayerActionSetGraph.Connections.AttackBehaviour attackBehaviours;
    public override PlayerActionStateBase GenerateState(ActionContext context)
    {
        AttackBehaviourNode[] behaviours =
            this.GetOutputsArray<AttackBehaviourNode>(nameof(attackBehaviours))
	            .OrderByDescending(i => i.position.y)
	            .ToArray();

        KiAttack attack = this.attack.Copy();
		ShootingAttackConfigs shootingConfigs = this.shootingParameters.Copy();
        Vector2 direction;
        if (aimAssistEnabled)
        {
	        direction = AimAssitHelpers.CalculateAimAssistedDirection(context, AimAssitHelpers.NeutralBehaviour.UseFacingDirection);
        }
        else
        {
	        direction = context.directionInput;
        }
        return new KiAttackState(direction, attack, behaviours, shootingConfigs);
    }
}

public class DashResultNode : PlayerStateResultBase
{
	public DashConfigs dash;
	public override PlayerActionStateBase GenerateState(ActionContext context)
	{
		// Dashes take the raw direction input with no aim assist.
		return new PlayerDashState(context.directionInput, dash);
	}
}

public class SprintResultNode : PlayerStateResultBase
{
	public override PlayerActionStateBase GenerateState(ActionContext context)
	{
		return new PlayerSprintState();
	}
}

public class InspectResultNode : InstantActionResultNode
{
	protected override void RunInstantAction(ActionContext context)
	{
		context.controlStateMachine.CurrentState.OnInspectTrigger();
	}
}

public class SwitchTeaResult : InstantActionResultNode
{
	public enum Mode
	{
		Up,
		Down,
		Target,
	}

	public Mode mode;
	public int target;
	protected override void RunInstantAction(ActionContext context)
	{
		var wardrobe = BloodlessGameStateManager.Instance.TeaWardrobe;
		switch (mode)
		{
			case Mode.Up:
				wardrobe.SetToNextSlot();
				break;
			case Mode.Down:
				wardrobe.SetToPreviousSlot();
				break;
			case Mode.Target:
				// A target is applied only when it is below the unlocked slot count. With 3
				// unlocked slots, target 2 is set and target 3 is ignored.
				if (wardrobe.UnlockedSlotsAmount > target)
				{
					wardrobe.SetSlot(target);
				}
				break;
		}
	}
}

public class SwitchSpecialResult : InstantActionResultNode
{
	public enum Mode
	{
		Up,
		Down,
	}

	public Mode mode;
	protected override void RunInstantAction(ActionContext context)
	{
		// Any mode other than Down selects the next special.
		if (mode == Mode.Down)
			BloodlessGameStateManager.Instance.SpecialsWardrobe.SelectPrevious();
		else
			BloodlessGameStateManager.Instance.SpecialsWardrobe.SelectNext();
	}
}

public class UseItemResultNode : PlayerStateResultBase
{
	public override PlayerActionStateBase GenerateState(ActionContext context)
	{
		return new UsingItemState();
	}
}
}
