/*
 * Exposes a character's 2D rigidbody, a settable look vector and a wind vector.
 */
using UnityEngine;
namespace LanraRen.Common.Movement
{
    public interface IMovingChar
    {
        Rigidbody2D Rigidbody { get; }

        Vector2 LookVector { get; set; }

        Vector2 GetWindVector();
    }
}
