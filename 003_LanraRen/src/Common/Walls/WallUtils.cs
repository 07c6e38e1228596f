using System;
using LanraRen.Common.Utils;
using UnityEngine;

namespace LanraRen.Common.Walls
{
    public static class WallUtils
    {
        /// <summary>
        /// Direction arithmetic wraps modulo 8, so the enum values must be 0 to 7 in clockwise
        /// order.
        /// </summary>
        public const int MaxDir = 8;

        /// <summary>
        /// Gets the sprite position and related offsets based on the data in a spawn
        /// </summary>
        public static Vector3 GetSpawnPosition(this WallElement me, WallSpawn target)
        {
            var selfPos = me.transform.position;
            return selfPos + me.GetSpawnOffset(target);
        }

        /// <summary>
        /// establishes and lists all the options a neighbors can have in comparison to the base
        /// used for starting other walls.
        /// If innerOnly is set, it won't give the "overdone" options and thus, purely give the "inner" paths.
        /// Example: given a base that has MORE walls to the east and west to it from both ends; Inner option will
        /// only yield a turn for either of those sides while Outer would add a wall on both sides.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<WallSpawn> NeighborOptions(this WallElement me, bool innerOnly) => NeighborOptions(me.direction, innerOnly);
        
        /// <summary>
        /// Inner mode gives 4 options: two straights and two inner turns. Outer mode adds the two
        /// outer turns, for 6.
        /// </summary>
        public static System.Collections.Generic.IEnumerable<WallSpawn> NeighborOptions(this WallDirection me, bool innerOnly)
        {
            if (innerOnly)
            {
                return new WallSpawn[]{
                    me.GetNextInnerTurnSpawn(),
                    me.GetNextStraightSpawn(),
                    me.GetPreviousStraightSpawn(),
                    me.GetPreviousInnerTurnSpawn()
                };
            }
            
            return new WallSpawn[]{
                me.GetNextInnerTurnSpawn(),
                me.GetNextOuterTurnSpawn(),
                me.GetNextStraightSpawn(),
                me.GetPreviousStraightSpawn(),
                me.GetPreviousInnerTurnSpawn(),
                me.GetPreviousOuterTurnSpawn()
            }; 
        }

        /// <summary>
        /// Steps clockwise and wraps. For example, 7 with offset 2 gives (7+2)%8 = 1.
        /// </summary>
        public static WallDirection GetNext(this WallDirection curr, int offset = 1)
        {
            return (WallDirection)(((int)curr + offset) % MaxDir);
        }

        /// <summary>
        /// Adding MaxDir keeps the result non-negative for offsets up to 8. For example, 1 with
        /// offset 3 gives (1-3+8)%8 = 6.
        /// </summary>
        public static WallDirection GetPrevious(this WallDirection curr, int offset = 1)
        {
            return (WallDirection)((((int)curr - offset) + MaxDir) % MaxDir);
        }

        /// <summary>
        /// Keeps the facing and offsets two steps ahead, which is a right angle to the facing.
        /// </summary>
        public static WallSpawn GetNextStraightSpawn(this WallDirection curr)
        {
            return new WallSpawn(curr, GetNext(GetNext(curr, 1)));
        }

        public static WallSpawn GetPreviousStraightSpawn(this WallDirection curr)
        {
            return new WallSpawn(curr, GetPrevious(GetPrevious(curr, 1)));
        }

        /// <summary>
        /// Turns the facing one step. The offset is 3 steps ahead when curr is diagonal and 2 steps
        /// ahead otherwise.
        /// </summary>
        public static WallSpawn GetNextInnerTurnSpawn(this WallDirection curr)
        {
            var wallSpawn = new WallSpawn(GetNext(curr), GetNext(curr, 3)) 
                { isTurn = true };
            if (!curr.IsDiagonal())
            {
                wallSpawn.offsetDir = GetPrevious(wallSpawn.offsetDir);
                wallSpawn.offsetName = wallSpawn.offsetDir;
            }

            return wallSpawn;
        }

        /// <summary>
        /// This mirrors GetNextInnerTurnSpawn in the counter-clockwise direction.
        /// </summary>
        public static WallSpawn GetPreviousInnerTurnSpawn(this WallDirection curr)
        {
            var wallSpawn = new WallSpawn(GetPrevious(curr), GetPrevious(curr, 3)) 
                { isTurn = true };
            if (!curr.IsDiagonal())
            {
                wallSpawn.offsetDir = GetNext(wallSpawn.offsetDir);
                wallSpawn.offsetName = wallSpawn.offsetDir;
            }

            return wallSpawn;
        }

        /// <summary>
        /// The offset is 2 steps ahead when curr is diagonal and 1 step ahead otherwise. isTurn is
        /// set on both branches.
        /// </summary>
        public static WallSpawn GetNextOuterTurnSpawn(this WallDirection curr)
        {
            var wallSpawn = curr.IsDiagonal() ? new WallSpawn(GetPrevious(curr), GetNext(curr, 2)) : new WallSpawn(GetPrevious(curr), GetNext(curr)) { isTurn = true};
            
            wallSpawn.isTurn = true;
            return wallSpawn;
        }

        public static WallSpawn GetPreviousOuterTurnSpawn(this WallDirection curr)
        {
            var wallSpawn = curr.IsDiagonal() ? new WallSpawn(GetNext(curr), GetPrevious(curr, 2)) : new WallSpawn(GetNext(curr), GetPrevious(curr)) { isTurn = true};
            
            wallSpawn.isTurn = true;
            return wallSpawn;
        }

        public static bool IsDiagonal(this WallDirection direction)
        {
            return direction switch
            {
                WallDirection.Northeast    => true,
                WallDirection.Southeast    => true,
                WallDirection.Northwest    => true,
                WallDirection.Southwest    => true,
                _                          => false
            };
        }

        public static bool IsLateral(this WallDirection direction) => direction == WallDirection.East || direction == WallDirection.West;

        /// <summary>
        /// gets the needed offset between one existing wall sprite and one that will spawn.
        /// </summary>
        public static Vector3 GetSpawnOffset(this WallElement me, WallSpawn target)
        {
            var unit = Vector2.zero;
            if (me.direction.IsFrontFacing() && !target.facingDir.IsFrontFacing())
            {
                // the element is going down to a facing aligned element
                unit = me.preset.heightOffset * Vector2.up;
            }
            else if (!me.direction.IsFrontFacing() && target.facingDir.IsFrontFacing())
            {
                // the element is going up from a facing aligned element
                unit = me.preset.heightOffset * Vector2.down;
            }
            
            // Diagonal base offsets are not normalised, so they reach one baseOffset along each
            // axis. For example, with 0.75 the result is (0.75, 0.75).
            return target.offsetDir.GetBaseSpawnOffset() * (me.preset.baseOffset) + unit;
        }
    
        public static bool IsFrontFacing(this WallDirection direction) =>
            direction == WallDirection.Southeast
            ||
            direction == WallDirection.South
            ||
            direction == WallDirection.Southwest;
        
        public static Vector2 GetBaseSpawnOffset(this WallDirection direction)
        {
            // Gets the sprite  position and related offsets based on the direction.
            return direction switch
            {
                WallDirection.North     => Vector2.up,
                WallDirection.Northeast => (Vector2.up + Vector2.right),
                WallDirection.East      => Vector2.right,
                WallDirection.Southeast => (Vector2.down + Vector2.right),
                WallDirection.South     => Vector2.down,
                WallDirection.Southwest => (Vector2.down + Vector2.left),
                WallDirection.West      => Vector2.left,
                WallDirection.Northwest => (Vector2.left + Vector2.up),
                _                       => throw new ArgumentOutOfRangeException()
            };
        }

        /// <summary>
        /// Gives the arrow label used by WallSpawn.ToString.
        /// </summary>
        public static string GetPrettyName(this WallDirection direction)
        {
            return direction switch
            {
                WallDirection.North     => "↑",
                WallDirection.Northeast => "↖",
                WallDirection.East      => "→",
                WallDirection.Southeast => "↘",
                WallDirection.South     => "↓",
                WallDirection.Southwest => "↙",
                WallDirection.West      => "←",
                WallDirection.Northwest => "↗",
                _                       => throw new ArgumentOutOfRangeException()
            };
        }
    }
}
