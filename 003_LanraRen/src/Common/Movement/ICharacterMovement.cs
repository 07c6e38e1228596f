/*
 * Movement settings contract: force, friction and braking flags, direction setting and friction
 * settings; IFlockingTarget separately exposes a position.
 */
using UnityEngine;
namespace LanraRen.Common.Movement
{
    public interface ICharacterMovement
    {
        float moveForce { get; }
        bool useSpeedCapFriction { get; }
        bool useBraking { get; }
        bool setDirection { get; }

        CharacterMovement.FrictionSettings frictionSettings { get; }
    }

    public interface IFlockingTarget
    {
        Vector3 position { get; }

    }
}
