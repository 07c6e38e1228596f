using UnityEngine;

namespace LanraRen.Common.Floors2D
{
    // Dumb tag component. Do not put any meaningful logic here.
    public class StairsEnd : FloorTag
    {
        // Will be inherited from the top (parent) Stairs component.
        public int targetFloor;
    }
}
