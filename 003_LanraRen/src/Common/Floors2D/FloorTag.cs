/*
 * Empty marker base that StairsWalker's triggers detect as stairs ends and bump areas.
 */
using UnityEngine;

namespace LanraRen.Common.Floors2D
{
    public class FloorTag : MonoBehaviour
    {
    }
}
