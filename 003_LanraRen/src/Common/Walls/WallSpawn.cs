using System;

namespace LanraRen.Common.Walls
{
    /// <summary>
    /// USE to store information about the current state of the element
    /// (can be used by PooledWallSpawner)
    /// </summary>
    [Serializable]
    public class WallSpawn
    {
        public WallDirection facingDir;
        public WallDirection offsetDir;
        public WallDirection offsetName;
        public bool isTurn = false;

        public WallSpawn()
        {
        }

        /// <summary>
        /// offsetName starts equal to offset. The turn helpers keep the two in step when they
        /// change offsetDir.
        /// </summary>
        public WallSpawn(WallDirection facing, WallDirection offset)
        {
            facingDir  = facing;
            offsetDir  = offset;
            offsetName = offset;
        }

        public override string ToString()
        {
            return (isTurn ? "Turn" : "Continue") + " " + offsetName.GetPrettyName();
        }
    }
}
