/*
 * Eight compass directions, clockwise from North at zero to Northwest at seven.
 */
namespace LanraRen.Common.Walls
{
    public enum WallDirection
    {
        North, Northeast, East, Southeast, South, Southwest, West, Northwest
    }
}
