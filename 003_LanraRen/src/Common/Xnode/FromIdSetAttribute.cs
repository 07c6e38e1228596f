/*
 * Empty PropertyAttribute used as a marker on serialized fields; holds no data.
 */
using UnityEngine;

namespace LanraRen.Common.Xnode
{
    public class FromIdSetAttribute : PropertyAttribute
    {
    }
}
