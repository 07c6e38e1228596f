/*
 * At Start, gives the up end upperFloor and the down end the floor below it, so upperFloor 2 gives
 * 2 and 1.
 */
using UnityEngine;

namespace LanraRen.Common.Floors2D
{
    public class Stairs : MonoBehaviour
    {
        public int upperFloor = 1;
        public int LowerFloor => upperFloor - 1;
        
        public StairsEnd up;
        public StairsEnd down;

        private void Start()
        {
            up.targetFloor = upperFloor;
            down.targetFloor = upperFloor - 1;
        }
    }
}
