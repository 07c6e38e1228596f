/*
 * Produces an array of 2D positions from a center and a direction.
 */
using UnityEngine;

namespace LanraRen.Common.Utils
{
    public interface IPositionPattern
    {
        Vector2[] GetPositions(Vector2 center, Vector2 direction);
    }
}
